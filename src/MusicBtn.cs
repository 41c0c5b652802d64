using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The sprite shown stands for the music state; clicks only swap the sprite, and AudioController is
/// not touched here.
/// </summary>
public class MusicBtn : MonoBehaviour
{
    Button myB;

    //If Music On, it Shows This Image
    public Sprite MusicOn;
    //If Music Off, This Image
    public Sprite MusicOff;

    void Start()
    {
        myB = GetComponent<Button>();

        if (AudioController.musicOn)
        {
            myB.image.sprite = MusicOn;
        }
        else
        {
            myB.image.sprite = MusicOff;
        }

        myB.onClick.AddListener(ButtonOnClick);
    }

    /// <summary>
    /// Refreshes the sprite each time the button is shown; Start may not have run yet, so the
    /// button is fetched here if needed.
    /// </summary>
    void OnEnable()
    {
        if (myB == null)
        {
            myB = GetComponent<Button>();
        }

        if (AudioController.musicOn)
        {
            myB.image.sprite = MusicOn;
        }
        else
        {
            myB.image.sprite = MusicOff;
        }
    }

    void ButtonOnClick()
    {
        if (myB.image.sprite == MusicOff)
        {
            myB.image.sprite = MusicOn;
        }
        else
        {
            myB.image.sprite = MusicOff;
        }
    }

    public void ChangeManual(bool set)
    {
        if (set)
        {
            myB.image.sprite = MusicOn;
        }
        else
        {
            myB.image.sprite = MusicOff;
        }
    }
}
