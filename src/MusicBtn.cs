/*
 * Keeps a button's sprite in step with the music setting: Start and OnEnable pick the sprite from
 * AudioController.musicOn, a click swaps between the two sprites, and ChangeManual lets other code
 * force either one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MusicBtn : MonoBehaviour
{
    Button button;

    //If Music On, it Shows This Image
    public Sprite MusicOn;
    //If Music Off, This Image
    public Sprite MusicOff;

    void Start()
    {
        button = GetComponent<Button>();

        if (AudioController.musicOn)
        {
            button.image.sprite = MusicOn;
        }
        else
        {
            button.image.sprite = MusicOff;
        }

        button.onClick.AddListener(ButtonOnClick);
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, so the Button may not be cached yet and
    /// is fetched here.
    /// </summary>
    void OnEnable()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        if (AudioController.musicOn)
        {
            button.image.sprite = MusicOn;
        }
        else
        {
            button.image.sprite = MusicOff;
        }
    }

    /// <summary>
    /// Decides by comparing the current sprite, so any sprite other than MusicOff counts as on;
    /// this method does not read or change AudioController.musicOn.
    /// </summary>
    void ButtonOnClick()
    {
        if (button.image.sprite == MusicOff)
        {
            button.image.sprite = MusicOn;
        }
        else
        {
            button.image.sprite = MusicOff;
        }
    }

    public void ChangeManual(bool set)
    {
        if (set)
        {
            button.image.sprite = MusicOn;
        }
        else
        {
            button.image.sprite = MusicOff;
        }
    }
}
