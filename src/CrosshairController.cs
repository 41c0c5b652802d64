/*
 * Shows or hides the crosshair button and its extra images, and routes clicks to a cannon's
 * FireMissile. EnableAll adds one listener per call and DisableAll removes every listener.
 * CheckActive is true only when both the image and the button are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrosshairController : MonoBehaviour {

    Button myButton;
    Image myImage;
    public GameObject[] images;

	// Use this for initialization
	void Start () {
        myButton = GetComponent<Button>();
        myImage = GetComponent<Image>();
	}

    public void EnableAll(GameObject cannon)
    {
        for (int i = 0; i < images.Length; i++)
            images[i].SetActive(true);
        myImage.enabled = myButton.enabled = true;
        // Needs the given object to carry a CannonSequence; each call adds another listener to
        // onClick.
        myButton.onClick.AddListener(cannon.GetComponent<CannonSequence>().FireMissile);
    }

    public void DisableAll()
    {
        for (int i = 0; i < images.Length; i++)
            images[i].SetActive(false);
        myImage.enabled = myButton.enabled =  false;
        myButton.onClick.RemoveAllListeners();
    }

    public bool CheckActive()
    {
        return myImage.enabled && myButton.enabled;
    }
}
