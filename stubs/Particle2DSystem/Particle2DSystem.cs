// Stand-in for the Particle2DSystem plug-in (a 2D particle renderer, not available here): plain state,
// no particles are drawn. With playOnAwake it starts playing each time its object becomes active.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool playOnAwake = true;

    [System.NonSerialized] bool m_Playing;

    public bool isPlaying { get { return m_Playing; } }

    void OnEnable() { if (playOnAwake) Play(); }

    public void Play() { m_Playing = true; }
    public void Stop() { m_Playing = false; }
}
