/*
 * Each frame reads the player's oxygen, fills the Image by its share of 100 and shows the raw
 * value as text; for example, 45 oxygen gives a fill of 0.45.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OxygenBar : MonoBehaviour
{
    PenguinActions penguin;
    TextMeshProUGUI text;

    const float MAX = 100;

    Image myImage;

    void Start()
    {
        penguin = GameObject.FindGameObjectWithTag("Player").GetComponent<PenguinActions>();
        text = GetComponentInChildren<TextMeshProUGUI>();
        myImage = GetComponent<Image>();
    }

    void Update()
    {
        myImage.fillAmount = penguin.GetOxygen() / MAX;
        text.text = penguin.GetOxygen().ToString();
    }
}
