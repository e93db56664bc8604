// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts, with engine messages and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Base of game scripts. The engine calls Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy
    /// by name (the most derived method, public or not) and runs coroutines started here.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Awake has been sent.</summary>
        [NonSerialized] internal bool m_Awoken;
        /// <summary>OnEnable has been sent and OnDisable not yet.</summary>
        [NonSerialized] internal bool m_EnableSent;
        /// <summary>Start has been sent.</summary>
        [NonSerialized] internal bool m_Started;

        public bool useGUILayout { get; set; }

        /// <summary>Starts a coroutine; it runs at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }

        /// <summary>Starts the coroutine method of this script with the given name.</summary>
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.InvokeForCoroutine(this, methodName, value);
            if (routine == null) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        /// <summary>Old name of StartCoroutine(IEnumerator).</summary>
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        /// <summary>Stops every coroutine of this script started by this method name.</summary>
        public void StopCoroutine(string methodName) { Coroutines.StopByName(this, methodName); }

        public void StopCoroutine(IEnumerator routine) { Coroutines.StopByRoutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }

        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        /// <summary>Logs to the console (Debug.Log).</summary>
        public static void print(object message) { Debug.Log(message); }
    }
}
