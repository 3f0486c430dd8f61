using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays audio clips loaded from Resources by path: one looping background channel, looping music
/// tracks and one-shot effects, each on its own AudioSource. The object is made on first use and
/// kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour {

    private static AudioManager m_instance;

    public static AudioManager Instance {
        get {
            if (m_instance == null) {
                GameObject go = new GameObject("[AudioManager]");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private AudioSource m_bgSource;
    private string m_bgPath = string.Empty;

    /// <summary>
    /// Music tracks by path. Tracks not kept across scenes live on a scene object, so they end
    /// with the scene.
    /// </summary>
    private readonly Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();

    private class Effect {
        public string path;
        public AudioSource source;
        public float startTime;

        /// <summary>
        /// A clip of unknown length (0) counts as over once it has started.
        /// </summary>
        public bool idle {
            get {
                if (source == null || !source.isPlaying) {
                    return true;
                }
                return source.clip != null && source.clip.length <= 0f && Time.time >= startTime;
            }
        }
    }
    private readonly List<Effect> m_effects = new List<Effect>();

    void Awake() {
        if (m_instance != null && m_instance != this) {
            Destroy(this);
            return;
        }
        m_instance = this;
    }

    void OnDestroy() {
        if (m_instance == this) {
            m_instance = null;
        }
    }

    private AudioClip LoadClip(string path) {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null) {
            Debug.LogWarning("AudioManager: no clip at " + path);
        }
        return clip;
    }

    #region background
    /// <summary>
    /// Loops the clip on the background channel; asking for the track already playing keeps it
    /// going without a restart.
    /// </summary>
    public void PlayBgMusic(string path) {
        if (m_bgSource == null) {
            m_bgSource = gameObject.AddComponent<AudioSource>();
            m_bgSource.playOnAwake = false;
        }
        if (m_bgPath == path && m_bgSource.isPlaying) {
            return;
        }
        AudioClip clip = LoadClip(path);
        m_bgSource.Stop();
        m_bgPath = path;
        if (clip == null) {
            return;
        }
        m_bgSource.clip = clip;
        m_bgSource.loop = true;
        m_bgSource.volume = 1f;
        m_bgSource.Play();
    }

    public void StopBgMusic() {
        if (m_bgSource != null) {
            m_bgSource.Stop();
        }
        m_bgPath = string.Empty;
    }
    #endregion

    #region music
    /// <summary>
    /// Plays a track by path on its own source, restarting it if it already plays. Unless
    /// dontDestroy is set, the track stops when the scene changes.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool isLoop = true, bool dontDestroy = false) {
        StopMusicByPath(path);
        AudioClip clip = LoadClip(path);
        if (clip == null) {
            return;
        }
        GameObject go = new GameObject("[Music] " + path);
        if (dontDestroy) {
            go.transform.SetParent(transform, false);
        }
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = clip;
        source.loop = isLoop;
        source.volume = volume;
        source.Play();
        m_music[path] = source;
    }

    public void StopMusicByPath(string path) {
        AudioSource source;
        if (m_music.TryGetValue(path, out source)) {
            m_music.Remove(path);
            if (source != null) {
                source.Stop();
                Destroy(source.gameObject);
            }
        }
    }
    #endregion

    #region effects
    /// <summary>
    /// Plays the clip once after delay seconds, on an idle effect source or a new one.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f) {
        AudioClip clip = LoadClip(path);
        if (clip == null) {
            return;
        }
        Effect effect = null;
        foreach (Effect e in m_effects) {
            if (e.source != null && e.idle) {
                effect = e;
                break;
            }
        }
        if (effect == null) {
            effect = new Effect();
            effect.source = gameObject.AddComponent<AudioSource>();
            effect.source.playOnAwake = false;
            m_effects.Add(effect);
        }
        effect.path = path;
        effect.source.clip = clip;
        effect.source.loop = false;
        effect.source.volume = volume;
        effect.startTime = Time.time + Mathf.Max(0f, delay);
        effect.source.PlayDelayed(Mathf.Max(0f, delay));
    }

    /// <summary>
    /// Stops every effect playing or waiting to play from this path.
    /// </summary>
    public void StopSoundEffect(string path) {
        foreach (Effect e in m_effects) {
            if (e.path == path && e.source != null) {
                e.source.Stop();
                e.path = null;
            }
        }
    }
    #endregion
}
