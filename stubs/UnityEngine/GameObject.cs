// Stand-in for the Unity engine: GameObject (components, activity, tags, lookup, messages)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isPrefab;
        internal bool m_dontDestroyOnLoad;
        internal bool m_dying;
        private string m_tag = "Untagged";

        public GameObject(string name)
        {
            m_name = name ?? "";
            Engine.RegisterGameObject(this);
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_tag; }
            // Any non-empty string is accepted here as a tag, while Unity rejects a tag that is
            // not defined in the project's tag list.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return m_tag == tag; }

        // ---- activity ----

        /// <summary>Active here and in every parent, and part of a scene (not a prefab asset).</summary>
        public bool activeInHierarchy { get { return !m_isPrefab && ActiveChain; } }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        /// <summary>Taking part in the player loop: not destroyed, not a prefab, active in the hierarchy.</summary>
        internal bool IsLive { get { return !m_destroyed && !m_dying && !m_isPrefab && ActiveChain; } }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.SyncTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlagRecursively(m_transform, state);
            Engine.SyncTree(this);
        }

        private static void SetFlagRecursively(Transform t, bool state)
        {
            t.m_gameObject.m_activeSelf = state;
            foreach (Transform c in t.m_children) SetFlagRecursively(c, state);
        }

        // ---- component shortcuts ----

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // ---- components ----

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in m_components)
            {
                T t = c as T;
                if (!ReferenceEquals(t, null)) return t;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                T t = c as T;
                if (!ReferenceEquals(t, null)) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            return FindInChildren(m_transform, type);
        }

        private static Component FindInChildren(Transform t, Type type)
        {
            GameObject go = t.m_gameObject;
            if (!go.ActiveChain) return null;
            Component c = go.GetComponent(type);
            if (!ReferenceEquals(c, null)) return c;
            foreach (Transform child in t.m_children)
            {
                c = FindInChildren(child, type);
                if (!ReferenceEquals(c, null)) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> list = new List<Component>();
            CollectInChildren(m_transform, typeof(T), includeInactive, list);
            T[] arr = new T[list.Count];
            for (int i = 0; i < arr.Length; i++) arr[i] = (T)list[i];
            return arr;
        }

        internal static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            GameObject go = t.m_gameObject;
            if (!includeInactive && !go.ActiveChain) return;
            foreach (Component c in go.m_components)
                if (type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in t.m_children) CollectInChildren(child, type, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        // ---- messages ----

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>
        /// The options argument is ignored here, while in Unity a message that no object receives
        /// is an error under SendMessageOptions.RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessageTo(this, methodName, value);
        }

        // ---- lookup ----

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, while Unity throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1
    }
}
