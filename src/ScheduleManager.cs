using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs actions later, once or repeatedly, on game time. Ticks from a hidden object kept across
/// scenes; if that object is destroyed, the next Schedule makes a new one with nothing pending.
/// </summary>
public class ScheduleManager : MonoBehaviour {

    /// <summary>
    /// Lets a float sum of frame times reach a target such as 0.5 s despite rounding.
    /// </summary>
    private const float EPSILON = 0.0001f;

    private class Entry {
        public UnityAction action;
        public bool repeat;
        public float interval;
        public float wait;
        public float elapsed;
        public bool removed;
    }

    private static ScheduleManager m_instance;
    private readonly List<Entry> m_entries = new List<Entry>();

    private static ScheduleManager Instance {
        get {
            if (m_instance == null) {
                GameObject go = new GameObject("[ScheduleManager]");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<ScheduleManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// The first run comes after delay seconds, or after interval seconds when delay is 0 (the next
    /// frame when both are 0). With repeat it then runs every interval seconds (every frame for 0)
    /// until unscheduled. Scheduling the same action again adds another independent run.
    /// </summary>
    public static void Schedule(UnityAction action, float delay = 0f, bool repeat = false, float interval = 0f) {
        if (action == null) {
            return;
        }
        Entry entry = new Entry();
        entry.action = action;
        entry.repeat = repeat;
        entry.interval = Mathf.Max(0f, interval);
        entry.wait = delay > 0f ? delay : entry.interval;
        entry.elapsed = 0f;
        Instance.m_entries.Add(entry);
    }

    /// <summary>
    /// Drops every pending run of this action, including one that is running right now.
    /// </summary>
    public static void UnSchedule(UnityAction action) {
        if (action == null || m_instance == null) {
            return;
        }
        List<Entry> entries = m_instance.m_entries;
        for (int i = entries.Count - 1; i >= 0; i--) {
            if (entries[i].action == action) {
                entries[i].removed = true;
                entries.RemoveAt(i);
            }
        }
    }

    public static void UnScheduleAll() {
        if (m_instance == null) {
            return;
        }
        foreach (Entry entry in m_instance.m_entries) {
            entry.removed = true;
        }
        m_instance.m_entries.Clear();
    }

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
        m_entries.Clear();
    }

    void Update() {
        if (m_entries.Count == 0) {
            return;
        }
        float dt = Time.deltaTime;
        // Runs added while ticking wait for the next frame; runs removed meanwhile are skipped.
        Entry[] snapshot = m_entries.ToArray();
        foreach (Entry entry in snapshot) {
            if (entry.removed) {
                continue;
            }
            entry.elapsed += dt;
            if (entry.elapsed + EPSILON < entry.wait) {
                continue;
            }
            if (entry.repeat) {
                entry.elapsed -= entry.wait;
                entry.wait = entry.interval;
                if (entry.elapsed < 0f || entry.elapsed >= entry.wait) {
                    entry.elapsed = 0f;
                }
            }
            else {
                entry.removed = true;
                m_entries.Remove(entry);
            }
            entry.action();
        }
    }
}
