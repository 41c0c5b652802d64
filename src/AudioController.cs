/*
 * Plays looping background music and short effects through one shared AudioSource. Start restores
 * the saved music setting, creating it as on when absent, and mutes everything if it is off; the
 * toggle flips and saves it. Changing tracks fades the current clip out in a coroutine, swaps the
 * clip, then plays again after a fixed delay. The static helpers use the shared source, so Start
 * must run first.
 */
using UnityEngine;
using System.Collections;

public class AudioController : MonoBehaviour {

    public static bool musicOn = true;
    public AudioClip MenuBackground;
    public AudioClip GameBackground;
    public AudioClip CaveBackground;
    /// <summary>
    /// Static so the static helpers can reach it; it stays null until Start assigns it.
    /// </summary>
    static AudioSource audioSource;
    public const float EFFECT_VOLUME = 0.2f;
    const float WAIT_TIME = 0.5f;
    AudioClip fadeToClip;
    float fadeDuration = 1.5f;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = MenuBackground;
        audioSource.Play();


        //Check if this data category exists
        if (!StoredData.GetExists(StoredData.dataTypes.MUSIC))
        {
            StoredData.SaveData(StoredData.dataTypes.MUSIC, true);
        }
        musicOn = StoredData.GetBool(StoredData.dataTypes.MUSIC);
        if (!musicOn)
        {
            // Brings the button in line with the saved off state; skipped if no MusicBtn is in the
            // scene.
            MusicBtn musicBtn = FindObjectOfType<MusicBtn>();
            AudioListener.volume = 0.0f;
            audioSource.Pause();
            if (musicBtn)
                musicBtn.ChangeManual(false);
        }
    }

    public void TurnMusicOnOff()
    {
        if (musicOn)
        {
            // Muting the listener silences effects as well as the background track.
            AudioListener.volume = 0.0f;
            audioSource.Pause();
        }
        else
        {
            AudioListener.volume = 1.0f;
            audioSource.Play();
        }
        musicOn = !musicOn;
        //Save this setting
        StoredData.SaveData(StoredData.dataTypes.MUSIC, musicOn);
    }

    void ChangeToMusic(AudioClip clip)
    {
        StartCoroutine("FadeOut");
        fadeToClip = clip;
        // With the first fade of 1.5 s plus the 0.5 s wait, Resume runs after 2 s, and after 1.5 s
        // on later changes; Invoke counts scaled time, unlike the fade.
        Invoke("Resume", fadeDuration + WAIT_TIME);
    }

    void Resume()
    {
        // When music is off, the new clip stays loaded and the toggle starts it later.
        if(musicOn)
            audioSource.Play();
    }

    public void ChangeToGameMusic()
    {
        ChangeToMusic(GameBackground);
    }

    public void ChangeToMenuMusic()
    {
        ChangeToMusic(MenuBackground);
    }

    public void ChangeToCaveMusic()
    {
        ChangeToMusic(CaveBackground);
    }

    public static void ChangeVolume(float vol)
    {
        audioSource.volume = vol;
    }

    IEnumerator FadeOut()
    {
        while (audioSource.volume > 0.0f)
        {
            // Unscaled time keeps the fade running while the game is paused; with fadeDuration 1.5 a full
            // fade takes about 1.5 seconds.
            float change = GameController.SmoothUnscaledDeltaTime() / fadeDuration;
            audioSource.volume = Mathf.Clamp01(audioSource.volume - change);
            yield return new WaitForEndOfFrame();
        }

        // Swapping the clip here stops playback, so Resume restarts it; volume is reset to full,
        // and later fades use the shorter duration.
        audioSource.clip = fadeToClip;
        audioSource.volume = 1.0f;
        fadeDuration = 1f;
    }

    public static void PlayOneShot(AudioClip clip)
    {
        if (!clip)
            return;
        // Effects obey the same music setting, so they are dropped while it is off.
        if (!musicOn)
            return;
        audioSource.PlayOneShot(clip, EFFECT_VOLUME);
    }

    public static void PlayOneShot(AudioClip clip, float volume)
    {
        if (!clip)
            return;
        if (!musicOn)
            return;
        audioSource.PlayOneShot(clip, volume);
    }
}
