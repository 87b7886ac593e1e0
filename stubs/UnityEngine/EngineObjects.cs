// Stand-in for the Unity engine: the player's object bookkeeping - lifecycle (Awake/OnEnable/OnDisable/OnDestroy), AddComponent, Destroy, Instantiate, lookup
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> s_tickers = new List<Component>();
        internal static readonly List<Camera> s_cameras = new List<Camera>();
        internal static readonly List<Collider> s_colliders = new List<Collider>();
        internal static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        internal static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();

        private struct PendingDestroy
        {
            public Object Target;
            public float Due; // < 0: end of this frame
        }

        private static readonly List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();

        // ---- registry ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null)) s_behaviours.Add(mb);
            if (c is ParticleEmitter || c is ParticleSystem || c is Animation) s_tickers.Add(c);
            Camera cam = c as Camera;
            if (!ReferenceEquals(cam, null)) s_cameras.Add(cam);
            Collider col = c as Collider;
            if (!ReferenceEquals(col, null)) s_colliders.Add(col);
            if (c is Rigidbody) s_bodies.Add((Rigidbody)c);
        }

        internal static void Compact()
        {
            s_gameObjects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_tickers.RemoveAll(c => c.m_destroyed);
            s_cameras.RemoveAll(c => c.m_destroyed);
            s_colliders.RemoveAll(c => c.m_destroyed);
            s_bodies.RemoveAll(c => c.m_destroyed);
        }

        /// <summary>Scene objects (not prefabs, not destroyed) in creation order, active or not.</summary>
        internal static GameObject[] SceneObjects()
        {
            List<GameObject> list = new List<GameObject>(s_gameObjects.Count);
            foreach (GameObject go in s_gameObjects)
                if (!go.m_destroyed && !go.m_isPrefab) list.Add(go);
            return list.ToArray();
        }

        internal static void CollectTree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_gameObject);
            foreach (Transform c in t.m_children) CollectTree(c, list);
        }

        internal static void SetPrefabFlag(Transform t, bool flag)
        {
            t.m_gameObject.m_isPrefab = flag;
            foreach (Transform c in t.m_children) SetPrefabFlag(c, flag);
        }

        // ---- lifecycle ----

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (s_building || mb.m_destroyed) return;
            GameObject go = mb.m_gameObject;
            bool live = go.IsLive;
            if (live && !mb.m_awakened)
            {
                mb.m_awakened = true;
                Messages.Call(mb, "Awake");
                if (mb.m_destroyed) return;
                live = go.IsLive;
            }
            bool shouldBeEnabled = live && mb.m_enabled && mb.m_awakened;
            if (shouldBeEnabled && !mb.m_enabledState)
            {
                mb.m_enabledState = true;
                if (!mb.m_started && !mb.m_startQueued)
                {
                    mb.m_startQueued = true;
                    s_startQueue.Add(mb);
                }
                Messages.Call(mb, "OnEnable");
            }
            else if (!shouldBeEnabled && mb.m_enabledState)
            {
                mb.m_enabledState = false;
                Messages.Call(mb, "OnDisable");
            }
            if (!go.IsLive) Coroutines.StopAll(mb);
        }

        internal static void SyncTree(GameObject root)
        {
            if (s_building) return;
            List<GameObject> gos = new List<GameObject>();
            CollectTree(root.m_transform, gos);
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null)) Sync(mb);
                }
            }
        }

        // ---- AddComponent ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) throw new ArgumentNullException("componentType");
            if (!typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent asking for invalid type " + type.FullName);
            if (type == typeof(Transform)) return go.m_transform;
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            else if (type == typeof(Renderer)) type = typeof(MeshRenderer);
            if (type.IsAbstract)
            {
                Debug.LogError("AddComponent of abstract type " + type.Name + " is not possible");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null || !typeof(Component).IsAssignableFrom(req)) continue;
                    if (ReferenceEquals(go.GetComponent(req), null)) AddComponent(go, req);
                }
            }
            // DisallowMultipleComponent is not checked, so a second such component is added. Unity
            // refuses it and logs an error.
            Component c = CreateComponent(type);
            Attach(go, c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null)) Sync(mb);
            return c;
        }

        private static Component CreateComponent(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (Component)RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException e)
            {
                LogException(e);
                return (Component)RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            RegisterComponent(c);
        }

        // ---- Destroy ----

        internal static void RequestDestroy(Object obj, float delay)
        {
            s_pendingDestroys.Add(new PendingDestroy { Target = obj, Due = delay > 0f ? s_time + delay : -1f });
        }

        private static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_pendingDestroys.Count - 1; i >= 0; i--)
                {
                    PendingDestroy p = s_pendingDestroys[i];
                    if (p.Due < 0f || s_time >= p.Due)
                    {
                        due.Add(p.Target);
                        s_pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0) break;
                due.Reverse();
                foreach (Object o in due) DestroyNow(o);
            }
            Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null))
            {
                DestroyGameObjectNow(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if (!ReferenceEquals(c, null))
            {
                DestroyComponentNow(c);
                return;
            }
            obj.m_destroyed = true;
        }

        internal static void DestroyGameObjectNow(GameObject root)
        {
            if (root.m_destroyed || root.m_dying) return;
            List<GameObject> gos = new List<GameObject>();
            CollectTree(root.m_transform, gos);
            foreach (GameObject go in gos) go.m_dying = true;
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null) || mb.m_destroyed || !mb.m_enabledState) continue;
                    mb.m_enabledState = false;
                    Messages.Call(mb, "OnDisable");
                }
            }
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null) || mb.m_destroyed || !mb.m_awakened) continue;
                    Messages.Call(mb, "OnDestroy");
                }
            }
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null))
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
            }
            Transform parent = root.m_transform.m_parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Remove(root.m_transform);
                root.m_transform.m_parent = null;
            }
        }

        private static void DestroyComponentNow(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                if (mb.m_enabledState)
                {
                    mb.m_enabledState = false;
                    Messages.Call(mb, "OnDisable");
                }
                if (mb.m_destroyed) return;
                if (mb.m_awakened) Messages.Call(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.m_destroyed = true;
            if (!ReferenceEquals(c.m_gameObject, null)) c.m_gameObject.m_components.Remove(c);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (ReferenceEquals(srcGo, null) && !ReferenceEquals(srcComp, null)) srcGo = srcComp.m_gameObject;
            if (ReferenceEquals(srcGo, null))
            {
                Object copy = original.CloneAsset();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Transform srcT = srcGo.m_transform;
            GameObject clone = CloneTree(srcT, null, map, pairs);
            clone.m_name = srcGo.m_name + "(Clone)";

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
                pair.Value.AfterClone();
            }

            Transform ct = clone.m_transform;
            ct.m_localPosition = place ? position : srcT.position;
            ct.m_localRotation = place ? rotation : srcT.rotation;
            ct.m_localScale = srcT.m_localScale;

            SyncTree(clone);
            return (Object)map[original];
        }

        private static GameObject CloneTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject s = src.m_gameObject;
            GameObject g = new GameObject(s.m_name);
            g.tag = s.tag;
            g.layer = s.layer;
            g.m_activeSelf = s.m_activeSelf;
            Transform t = g.m_transform;
            t.m_localPosition = src.m_localPosition;
            t.m_localRotation = src.m_localRotation;
            t.m_localScale = src.m_localScale;
            if (!ReferenceEquals(parent, null))
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            map[s] = g;
            map[src] = t;
            foreach (Component c in s.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = CreateComponent(c.GetType());
                Attach(g, copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_children) CloneTree(child, t, map, pairs);
            return g;
        }

        private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type type = src.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == s_engineAssembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && !IsSerializedField(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
                }
            }
            Behaviour sb = src as Behaviour;
            if (!ReferenceEquals(sb, null)) ((Behaviour)dst).m_enabled = sb.m_enabled;
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsStatic) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type type = value.GetType();
            // A struct is copied as it stands, so a list or array inside a [Serializable] struct
            // is shared by the original and the copy. Unity serializes the struct's fields, so its
            // copy gets its own list.
            if (type.IsValueType || value is string || depth > 8) return value;
            Array arr = value as Array;
            if (arr != null)
            {
                // A multidimensional array is shared by the copy. Unity does not serialize such
                // arrays, so its clone keeps whatever value the constructor gave.
                if (arr.Rank != 1) return value;
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in src) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && !(value is IEnumerable))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (Exception)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(type);
                }
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerializedField(f)) continue;
                        f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            // Any other reference is shared by the copy, such as a dictionary or an instance of a
            // class without [Serializable]. Unity does not serialize these, so its clone keeps the
            // value its constructor or field initializer gave.
            return value;
        }

        // ---- lookup ----

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
            bool wantComponents = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
            foreach (GameObject go in s_gameObjects)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (wantGameObjects) found.Add(go);
                if (!wantComponents) continue;
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in s_gameObjects)
                    if (!go.m_destroyed && go.m_name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = name.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in s_gameObjects)
            {
                if (go.m_destroyed || go.m_name != first || !go.activeInHierarchy) continue;
                if (rootOnly && !ReferenceEquals(go.m_transform.m_parent, null)) continue;
                Transform t = rest.Length > 0 ? go.m_transform.Find(rest) : go.m_transform;
                if (!ReferenceEquals(t, null) && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
            }
            return null;
        }

        // ---- SendMessage ----

        internal static void SendMessageTo(GameObject go, string methodName, object value)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb.m_destroyed) continue;
                Messages.Send(mb, methodName, value);
            }
        }

        // ---- mouse messages (OnMouseDown etc.) ----

        internal static class MouseEvents
        {
            private static GameObject s_hover;
            private static GameObject s_pressed;

            internal static void Clear()
            {
                s_hover = null;
                s_pressed = null;
            }

            internal static void Process()
            {
                GameObject hit = null;
                // Only Camera.main is ray-cast. Unity checks every enabled camera, so objects seen
                // only through another camera get no mouse messages in this stub.
                Camera cam = Camera.main;
                if (!Object.IsNull(cam))
                {
                    Ray ray = cam.ScreenPointToRay(MousePosition);
                    RaycastHit info;
                    if (Physics.Raycast(ray, out info, cam.farClipPlane)) hit = info.collider.m_gameObject;
                }
                if (!ReferenceEquals(hit, s_hover))
                {
                    if (!Object.IsNull(s_hover)) Send(s_hover, "OnMouseExit");
                    s_hover = hit;
                    if (!ReferenceEquals(hit, null)) Send(hit, "OnMouseEnter");
                }
                if (!ReferenceEquals(hit, null)) Send(hit, "OnMouseOver");
                bool down = s_curButtons[0] && !s_prevButtons[0];
                bool up = !s_curButtons[0] && s_prevButtons[0];
                if (down)
                {
                    s_pressed = hit;
                    if (!ReferenceEquals(hit, null)) Send(hit, "OnMouseDown");
                }
                else if (s_curButtons[0] && !Object.IsNull(s_pressed))
                {
                    Send(s_pressed, "OnMouseDrag");
                }
                if (up)
                {
                    if (!Object.IsNull(s_pressed))
                    {
                        Send(s_pressed, "OnMouseUp");
                        if (ReferenceEquals(s_pressed, hit)) Send(s_pressed, "OnMouseUpAsButton");
                    }
                    s_pressed = null;
                }
            }

            private static void Send(GameObject go, string message)
            {
                if (go.m_destroyed || !go.IsLive) return;
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null) || mb.m_destroyed || !mb.m_enabledState) continue;
                    Messages.Call(mb, message);
                }
            }
        }
    }
}
