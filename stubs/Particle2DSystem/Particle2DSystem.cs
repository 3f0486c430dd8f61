// Stand-in for the Particle2DSystem plug-in (a 2D particle renderer, not available here): plain state,
// no particles are drawn. With playOnAwake it starts playing each time its object becomes active.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool playOnAwake = true;
    public bool loop = true;
    public float duration = 5f;

    [System.NonSerialized] bool m_Playing, m_Paused;

    public bool isPlaying { get { return m_Playing && !m_Paused; } }
    public bool isPaused { get { return m_Paused; } }
    public bool isStopped { get { return !m_Playing; } }

    void OnEnable() { if (playOnAwake) Play(); }

    public void Play() { m_Playing = true; m_Paused = false; }
    public void Pause() { if (m_Playing) m_Paused = true; }
    public void Stop() { m_Playing = false; m_Paused = false; }
    public void Clear() { }
}
