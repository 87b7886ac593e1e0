// Stand-in for the Unity engine: MonoBehaviour (script messages, coroutines, Invoke) and the yield instructions
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Script base class whose coroutine and Invoke calls go to the Engine's coroutine, message and
    /// invoke services. A string-named coroutine whose method gives no enumerator logs an error and
    /// returns a Coroutine that is already marked finished. Coroutine holds the owner, the routine
    /// and the wait state that the engine resumes it by.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awakened;
        internal bool m_enabledState;   // OnEnable has run and OnDisable not since
        internal bool m_started;
        internal bool m_startQueued;

        public bool useGUILayout { get; set; } = true;

        internal override void OnEnabledChanged() { Engine.Sync(this); }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Engine.Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Engine.Messages.InvokeForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return new Coroutine { m_finished = true };
            }
            return Engine.Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.Coroutines.StopByName(this, methodName); }
        public void StopAllCoroutines() { Engine.Coroutines.StopAll(this); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { Engine.Invokes.Add(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.Invokes.Cancel(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_finished;
        internal Engine.WaitKind m_wait;
        internal int m_readyFrame;
        internal float m_resumeTime;
        internal WWW m_www;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
