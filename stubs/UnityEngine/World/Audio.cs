// Stand-in for UnityEngine's AudioSource and AudioClip (Unity is not available here): no sound,
// only play state; a non-looping clip with a length counts as playing until that much game time has passed.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>Host ctor: a clip of that name lasting length seconds (0 = over at once).</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startTime;     // Time.time the clip (after its delay) starts

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        // Unity: an enabled source with playOnAwake plays its clip; disabling stops it
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { playing = true; paused = false; startTime = Time.time + Math.Max(0f, delay); }
        public void Stop() { playing = false; paused = false; }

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
    }
}
