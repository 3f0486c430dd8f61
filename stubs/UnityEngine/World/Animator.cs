// Stand-in for UnityEngine's Animator, RuntimeAnimatorController, AnimationClip, AnimationEvent and friends
// (Unity is not available here): no poses, only clip time; the playing clip's events fire as time passes them
// (SendMessage(functionName, event) on the animator's object), every cycle of a looping clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2, PingPong = 4 }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
        public bool isFiredByAnimator { get; internal set; }

        public AnimationEvent() { }
        internal AnimationEvent CopyFired(AnimatorStateInfo state, AnimatorClipInfo clip)
        {
            var e = (AnimationEvent)MemberwiseClone();
            e.animatorStateInfo = state; e.animatorClipInfo = clip; e.isFiredByAnimator = true;
            return e;
        }
    }

    public class AnimationClip : Object
    {
        AnimationEvent[] eventList = new AnimationEvent[0];
        bool loop;
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get { return loop || wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        public AnimationClip() { }
        /// <summary>Host ctor: a clip of that name and length, looping or not, with its events.</summary>
        public AnimationClip(string name, float length, bool loop, params AnimationEvent[] events)
        {
            this.name = name; this.length = length; this.loop = loop;
            if (events != null) eventList = (AnimationEvent[])events.Clone();
        }

        /// <summary>A copy of the events, in time order; setting replaces them.</summary>
        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])eventList.Clone(); }
            set { var l = new List<AnimationEvent>(value ?? new AnimationEvent[0]); l.Sort((a, b) => a.time.CompareTo(b.time)); eventList = l.ToArray(); }
        }
        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) return;
            var l = new List<AnimationEvent>(eventList);
            int i = l.Count;
            while (i > 0 && l[i - 1].time > evt.time) i--;
            l.Insert(i, evt);
            eventList = l.ToArray();
        }
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] clips = new AnimationClip[0];
        /// <summary>The state an animator enters when it starts (Unity's default state): the first clip's name unless
        /// the host changes it; null or "" = an empty state that plays nothing until Play/CrossFade.</summary>
        public string defaultState { get; set; }

        public RuntimeAnimatorController() { }
        /// <summary>Host ctor: a controller with one state per clip, named after the clip.</summary>
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            this.clips = clips == null ? new AnimationClip[0] : (AnimationClip[])clips.Clone();
            defaultState = this.clips.Length > 0 && this.clips[0] != null ? this.clips[0].name : null;
        }
        public AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } }
        internal AnimationClip Find(string state)
        {
            foreach (var c in clips) if (c != null && c.name == state) return c;
            return null;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip clipValue;
        internal float weightValue;
        public AnimationClip clip { get { return clipValue; } }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time, clipLength;
        internal bool looping;
        public bool IsName(string name) { return stateName != null && stateName == name; }
    }

    /// <summary>Plays one clip at a time (one layer). On (re)activation it enters the controller's default state.</summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        // play state is not copied by Instantiate: a clone starts over in the default state
        [NonSerialized] string state;          // current state name (null = none)
        [NonSerialized] AnimationClip clip;    // its clip
        [NonSerialized] float time;            // seconds into the current cycle
        [NonSerialized] bool fresh;            // events at time 0 still to fire
        [NonSerialized] bool wasRunning;       // active and enabled at the last tick (or Play since)
        [NonSerialized] int version;           // bumped on every state change, so an event handler's Play wins
        public float speed = 1f;
        public bool keepAnimatorControllerStateOnDisable;

        public Animator() { World.Hook(); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; state = null; clip = null; wasRunning = false; version++; }
        }

        /// <summary>Unity's rule: with the default normalizedTime, playing the state that is already current does not restart it.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && state == stateName && state != null) return;
            Enter(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        /// <summary>No blending here: switches to the state at once (from its start unless normalizedTime is given).</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Enter(stateName, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
        }

        void Enter(string stateName, float normalizedTime)
        {
            AnimationClip c = controller != null ? controller.Find(stateName) : null;
            if (c == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            state = stateName; clip = c; version++;
            time = c.length * normalizedTime;
            fresh = time <= 0f;
            if (isActiveAndEnabled) wasRunning = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = state, time = time, clipLength = clip != null ? clip.length : 0f, looping = clip != null && clip.isLooping };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clipValue = clip, weightValue = 1f } };
        }

        internal static void AnimateAll(float dt)
        {
            foreach (var a in World.SceneComponents<Animator>(false)) a.Tick(dt);
        }

        void Tick(float dt)
        {
            bool running = isActiveAndEnabled && controller != null;
            if (!running) { if (!keepAnimatorControllerStateOnDisable) wasRunning = false; return; }
            if (!wasRunning)
            {
                wasRunning = true;
                if (!keepAnimatorControllerStateOnDisable || state == null)
                {
                    state = null; clip = null; version++;
                    if (!string.IsNullOrEmpty(controller.defaultState)) Enter(controller.defaultState, 0f);
                }
            }
            if (clip == null || speed <= 0f) return;
            Advance(dt * speed);
        }

        void Advance(float delta)
        {
            int v = version;
            AnimationClip c = clip;
            float len = c.length;
            float from = time, to = time + delta;
            if (c.isLooping && len > 0f)
            {
                // one pass per cycle; events at 0 fire at each new cycle
                while (true)
                {
                    float end = Math.Min(to, len);
                    if (!Fire(c, from, end, fresh, v)) return;
                    fresh = false;
                    if (to < len) { time = to; return; }
                    to -= len; from = 0f; fresh = true; time = 0f;
                    if (to <= 0f) { return; }
                }
            }
            float stop = Math.Min(to, len);
            time = stop;
            if (from >= len && !fresh) return;   // a finished clip stays at its end
            Fire(c, from, stop, fresh, v);
            if (version == v) fresh = false;
        }

        // fires the events in (from, to] (and at from when includeFrom); false if a handler changed the state
        bool Fire(AnimationClip c, float from, float to, bool includeFrom, int v)
        {
            foreach (var e in c.events)
            {
                bool due = e.time > from && e.time <= to || includeFrom && e.time == from;
                if (!due) continue;
                if (!IsAlive(this) || !IsAlive(gameObject)) return false;
                var info = new AnimatorStateInfo { stateName = state, time = e.time, clipLength = c.length, looping = c.isLooping };
                var fired = e.CopyFired(info, new AnimatorClipInfo { clipValue = c, weightValue = 1f });
                gameObject.SendMessage(e.functionName, fired, SendMessageOptions.DontRequireReceiver);
                if (version != v) return false;
            }
            return true;
        }
    }
}
