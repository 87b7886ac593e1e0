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

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_name = name ?? "";
            Engine.RegisterGameObject(this);
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null)
                foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public string tag
        {
            get { return m_tag; }
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return m_tag == tag; }

        // ---- activity ----

        public bool activeSelf { get { return m_activeSelf; } }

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

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type) return c;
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

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) list.Add(c);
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

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(m_transform, type, includeInactive, list);
            return list.ToArray();
        }

        internal static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            GameObject go = t.m_gameObject;
            if (!includeInactive && !go.ActiveChain) return;
            foreach (Component c in go.m_components)
                if (type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in t.m_children) CollectInChildren(child, type, includeInactive, list);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                T c = t.m_gameObject.GetComponent<T>();
                if (!ReferenceEquals(c, null)) return c;
            }
            return null;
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

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Engine.SendMessageTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                received |= Engine.SendMessageTo(t.m_gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            List<GameObject> all = new List<GameObject>();
            Engine.CollectTree(m_transform, all);
            bool received = false;
            foreach (GameObject go in all) received |= Engine.SendMessageTo(go, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- lookup ----

        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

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

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
