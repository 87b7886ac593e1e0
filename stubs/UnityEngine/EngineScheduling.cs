// Stand-in for the Unity engine: the player's script scheduling - messages by reflection, coroutines, Invoke
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Coroutine,
            WWW
        }

        /// <summary>Script messages found by name through reflection: private ones too, the most derived class wins.</summary>
        internal static class Messages
        {
            private static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

            /// <summary>A method of that name taking no argument or one; withArgument prefers the one-argument form.</summary>
            internal static MethodInfo Find(Type type, string name, bool withArgument)
            {
                (Type, string, bool) key = (type, name, withArgument);
                MethodInfo found;
                if (s_cache.TryGetValue(key, out found)) return found;
                found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo none = null, one = null;
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && none == null) none = m;
                        else if (n == 1 && one == null) one = m;
                    }
                    found = withArgument ? (one ?? none) : (none ?? one);
                    if (found != null) break;
                }
                s_cache[key] = found;
                return found;
            }

            internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
            {
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    args = new object[] { arg };
                }
                try
                {
                    return m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    LogException(e.InnerException ?? e);
                }
                catch (ArgumentException e)
                {
                    Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": " + e.Message);
                }
                return null;
            }

            internal static void Call(MonoBehaviour mb, string name)
            {
                MethodInfo m = Find(mb.GetType(), name, false);
                if (m != null) Invoke(mb, m, null);
            }

            internal static object CallWithResult(MonoBehaviour mb, string name)
            {
                MethodInfo m = Find(mb.GetType(), name, false);
                return m == null ? null : Invoke(mb, m, null);
            }

            internal static void Send(MonoBehaviour mb, string name, object arg)
            {
                MethodInfo m = Find(mb.GetType(), name, arg != null);
                if (m != null) Invoke(mb, m, arg);
            }

            internal static IEnumerator InvokeForEnumerator(MonoBehaviour mb, string name, object arg)
            {
                MethodInfo m = Find(mb.GetType(), name, arg != null);
                if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
                return Invoke(mb, m, arg) as IEnumerator;
            }
        }

        /// <summary>Coroutines: stepped in the frame phase their yield asks for.</summary>
        internal static class Coroutines
        {
            private static readonly List<Coroutine> s_list = new List<Coroutine>();

            internal static void Clear()
            {
                foreach (Coroutine co in s_list)
                {
                    co.m_finished = true;
                }
                s_list.Clear();
            }

            private static bool Alive(Coroutine co)
            {
                MonoBehaviour o = co.m_owner;
                return !ReferenceEquals(o, null) && !o.m_destroyed && o.m_gameObject.IsLive;
            }

            internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
            {
                Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
                if (owner.m_destroyed || !owner.m_gameObject.IsLive)
                {
                    Print("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                    co.m_finished = true;
                    return co;
                }
                s_list.Add(co);
                Step(co);
                return co;
            }

            private static void Step(Coroutine co)
            {
                if (co.m_finished) return;
                if (!Alive(co))
                {
                    Kill(co);
                    return;
                }
                bool more;
                try
                {
                    more = co.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    more = false;
                }
                if (co.m_finished) return;
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object y = co.m_routine.Current;
                co.m_readyFrame = s_frameCount;
                co.m_www = null;
                if (y == null)
                {
                    co.m_wait = WaitKind.NextFrame;
                }
                else if (y is WaitForSeconds)
                {
                    co.m_wait = WaitKind.Seconds;
                    co.m_resumeTime = s_time + ((WaitForSeconds)y).m_seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.m_wait = WaitKind.FixedUpdate;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_wait = WaitKind.EndOfFrame;
                    // Still this frame if its end has not come yet.
                    if (s_phase != Phase.Idle && s_phase < Phase.EndOfFrame) co.m_readyFrame = s_frameCount - 1;
                }
                else if (y is Coroutine)
                {
                    WaitFor(co, (Coroutine)y);
                }
                else if (y is WWW)
                {
                    co.m_wait = WaitKind.WWW;
                    co.m_www = (WWW)y;
                }
                else if (y is IEnumerator)
                {
                    Coroutine child = Start(co.m_owner, (IEnumerator)y, null);
                    WaitFor(co, child);
                }
                else
                {
                    co.m_wait = WaitKind.NextFrame;
                }
            }

            private static void WaitFor(Coroutine co, Coroutine target)
            {
                if (target.m_finished || ReferenceEquals(target, co))
                {
                    co.m_wait = WaitKind.NextFrame;
                    return;
                }
                co.m_wait = WaitKind.Coroutine;
                target.m_waiters.Add(co);
            }

            private static void Finish(Coroutine co)
            {
                co.m_finished = true;
                Coroutine[] waiters = co.m_waiters.ToArray();
                co.m_waiters.Clear();
                foreach (Coroutine w in waiters)
                    if (!w.m_finished && w.m_wait == WaitKind.Coroutine) Step(w);
            }

            private static void Kill(Coroutine co)
            {
                co.m_finished = true;
            }

            internal static void RunPhase(Phase phase)
            {
                foreach (Coroutine co in s_list.ToArray())
                {
                    if (co.m_finished) continue;
                    if (!Alive(co))
                    {
                        Kill(co);
                        continue;
                    }
                    if (co.m_readyFrame >= s_frameCount) continue;
                    bool ready;
                    switch (co.m_wait)
                    {
                        case WaitKind.NextFrame:
                            ready = phase == Phase.Coroutines;
                            break;
                        case WaitKind.Seconds:
                            ready = phase == Phase.Coroutines && s_time >= co.m_resumeTime;
                            break;
                        case WaitKind.WWW:
                            ready = phase == Phase.Coroutines && (co.m_www == null || co.m_www.isDone);
                            break;
                        case WaitKind.FixedUpdate:
                            ready = phase == Phase.FixedUpdate;
                            break;
                        case WaitKind.EndOfFrame:
                            ready = phase == Phase.EndOfFrame;
                            break;
                        default:
                            ready = false;
                            break;
                    }
                    if (ready) Step(co);
                }
                s_list.RemoveAll(c => c.m_finished);
            }

            internal static void StopAll(MonoBehaviour owner)
            {
                foreach (Coroutine co in s_list)
                    if (ReferenceEquals(co.m_owner, owner)) Kill(co);
            }

            internal static void StopByName(MonoBehaviour owner, string methodName)
            {
                foreach (Coroutine co in s_list)
                    if (ReferenceEquals(co.m_owner, owner) && co.m_methodName != null && co.m_methodName == methodName) Kill(co);
            }
        }

        /// <summary>MonoBehaviour.Invoke, run after Update in game time.</summary>
        internal static class Invokes
        {
            private sealed class Entry
            {
                public MonoBehaviour Owner;
                public string Method;
                public float Time;
                public bool Cancelled;
            }

            private static readonly List<Entry> s_list = new List<Entry>();

            internal static void Clear() { s_list.Clear(); }

            internal static void Add(MonoBehaviour owner, string method, float delay)
            {
                s_list.Add(new Entry { Owner = owner, Method = method, Time = s_time + Math.Max(0f, delay) });
            }

            internal static void Cancel(MonoBehaviour owner, string method)
            {
                foreach (Entry e in s_list)
                    if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
                s_list.RemoveAll(e => e.Cancelled);
            }

            internal static void Run()
            {
                foreach (Entry e in s_list.ToArray())
                {
                    if (e.Cancelled) continue;
                    if (e.Owner.m_destroyed)
                    {
                        e.Cancelled = true;
                        continue;
                    }
                    if (s_time < e.Time) continue;
                    e.Cancelled = true;
                    // Unity logs an error when Invoke names a method it cannot call, but here a
                    // missing name is skipped silently. Messages.Call can also pick a
                    // one-parameter method and pass it a default value, where Unity's Invoke only
                    // calls parameterless methods.
                    if (e.Owner.m_gameObject.IsLive) Messages.Call(e.Owner, e.Method);
                }
                s_list.RemoveAll(e => e.Cancelled);
            }
        }
    }
}
