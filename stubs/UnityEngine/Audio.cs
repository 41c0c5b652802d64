// Stand-in of Unity's audio for running the game's scripts headless: clips with a length, sources that keep
// Unity's playing state on scaled time, and the listener's volume; no sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (frequency <= 0) throw new ArgumentException("frequency must be positive", nameof(frequency));
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour, IEngineTick
    {
        const int OneShotsKept = 16;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool playing;
        bool paused;
        float position;
        List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            playing = true;
            paused = false;
            position = 0f;
        }

        public void Pause() { if (playing) paused = true; }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            // volumeScale is ignored here and only the latest 16 clips are kept in a list; Unity
            // plays each one-shot over the source's own clip, at the source's volume scaled by
            // volumeScale.
            oneShots.Add(clip);
            if (oneShots.Count > OneShotsKept) oneShots.RemoveAt(0);
        }

        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() { Stop(); }

        internal override void AfterClone()
        {
            playing = paused = false;
            position = 0f;
            oneShots = new List<AudioClip>();
        }

        void IEngineTick.EngineTick(float deltaTime)
        {
            if (!isPlaying || !enabled) return;
            float length = clip == null ? 0f : clip.length;
            position += deltaTime * Math.Abs(pitch);
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
