// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not available here):
// forwarding to the GameObject, enabled with OnEnable/OnDisable, coroutines and Invoke timers.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        // lifecycle state kept by Lifecycle
        internal bool awoken, running, started, startQueued, destroyCalled;
        internal virtual bool LifecycleEnabled { get { return true; } }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.transform : null; } }
        /// <summary>
        /// Unity's tag can also be assigned through the component and checked with CompareTag; here
        /// it is only read.
        /// </summary>
        public string tag { get { return go.tag; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(false); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal override bool LifecycleEnabled { get { return enabledFlag; } }
        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; if (!destroyed && go != null) Lifecycle.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMessage(GetType(), methodName, value, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)Lifecycle.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (routine == null) return null;
            return Coroutines.Start(this, routine);
        }

        /// <summary>
        /// Unity's MonoBehaviour also has InvokeRepeating, CancelInvoke, IsInvoking, StopCoroutine
        /// and StopAllCoroutines; this class has none of them.
        /// </summary>
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
    }
}
