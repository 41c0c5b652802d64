/*
 * Plays penguin sounds by comparing PenguinState's grounded flag and state with the values saved
 * at the end of the previous Update. One-shots for landing, leaving the ground and tripping go
 * through AudioController, while the death and slide loops share this object's single looping
 * AudioSource.
 */
using UnityEngine;

public class PenguinAudioController : MonoBehaviour {

    public AudioClip groundHit;
    public AudioClip slide;
    public AudioClip jump;
    public AudioClip trip;
    public AudioClip death;
    public AudioClip swim;

    AudioSource audioSource;

    PenguinState penguinState;
    PenguinState.State pastState;
    /// <summary>
    /// Starts true, so an airborne first frame plays the jump sound.
    /// </summary>
    bool pastGrounded = true;

    void Start() {
        penguinState = GetComponent<PenguinState>();
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
    }

    void Update() {
        if (pastGrounded != penguinState.grounded) {
            if (penguinState.grounded) {
                AudioController.PlayOneShot(groundHit, 1f);
            } else {
                AudioController.PlayOneShot(jump);
            }
        }

        if (pastState != penguinState.myState) {
            if (penguinState.myState == PenguinState.State.DEAD) {
                // Entering DEAD halves AudioController's volume; leaving DEAD restores it to 1.
                AudioController.ChangeVolume(.5f);
                PlaySoundOnLoop(death);
            } else if (pastState == PenguinState.State.DEAD) {
                StopIfPlaying(death);
                AudioController.ChangeVolume(1f);
            }

            if (pastState == PenguinState.State.SLIDE) {
                StopIfPlaying(slide);
            }
        }

        // Called every frame while sliding on the ground; PlaySoundOnLoop restarts only when the
        // clip differs or has stopped.
        if (penguinState.myState == PenguinState.State.SLIDE && penguinState.grounded == true) {
            PlaySoundOnLoop(slide);
        }

        pastState = penguinState.myState;
        pastGrounded = penguinState.grounded;
    }

    void PlaySoundOnLoop(AudioClip clip) {
        // With music off, whatever the looping source is playing is stopped.
        if (!AudioController.musicOn) {
            StopIfPlaying(null);
            return;
        }

        if (audioSource.clip != clip || audioSource.isPlaying != true) {
            audioSource.clip = clip;
            audioSource.volume = 0.4f;
            audioSource.Play();
        }
    }

    void StopIfPlaying(AudioClip clip) {
        // A null clip stops any playback; otherwise only the named clip is stopped, so stopping
        // one loop leaves a different clip playing.
        if (clip == null && audioSource.isPlaying == true) {
            audioSource.Stop();
        } else if (audioSource.clip == clip) {
            audioSource.Stop();
        }
    }

    public void PlayTrip() {
        AudioController.PlayOneShot(trip, 1.0f);
    }
}
