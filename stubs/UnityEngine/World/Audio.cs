// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity is not available here): no sound,
// only play state; a non-looping clip with a length counts as playing until that much game time has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>Host ctor: a clip of that name lasting length seconds (0 = over at once).</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; internal set; }
        public int channels { get { return 2; } }
        public int frequency { get { return 44100; } }
        public int samples { get { return (int)(length * frequency); } }
        public bool LoadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startTime;     // Time.time the clip (after its delay) starts
        [NonSerialized] float pausedAt;      // play position when paused

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }

        /// <summary>Every PlayOneShot call, for a test to look at: (clip, volumeScale).</summary>
        [NonSerialized] public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

        // Unity: an enabled source with playOnAwake plays its clip; disabling stops it
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay) { playing = true; paused = false; startTime = Time.time + Math.Max(0f, delay); }
        public void PlayScheduled(double time) { PlayDelayed(0f); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (isPlaying) { pausedAt = time; paused = true; } }
        public void UnPause() { if (paused) { paused = false; startTime = Time.time - pausedAt; } }

        /// <summary>True after Play until Stop (or, for a non-looping clip with a length, until it has run out).</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || !isActiveAndEnabled) return false;
                if (!loop && clip != null && clip.length > 0f && Time.time - startTime >= clip.length / Math.Max(0.01f, Math.Abs(pitch))) { playing = false; return false; }
                return true;
            }
        }
        /// <summary>Play position in seconds.</summary>
        public float time
        {
            get
            {
                if (paused) return pausedAt;
                if (!playing) return 0f;
                float t = Math.Max(0f, Time.time - startTime);
                float len = clip != null ? clip.length : 0f;
                return len > 0f ? (loop ? t % len : Math.Min(t, len)) : 0f;
            }
            set { startTime = Time.time - value; if (paused) pausedAt = value; }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
