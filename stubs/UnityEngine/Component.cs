// Stand-in for the Unity engine: Component and Behaviour (the parts attached to a GameObject)
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        internal override string GetName() { return ReferenceEquals(m_gameObject, null) ? m_name : m_gameObject.m_name; }
        internal override void SetName(string value)
        {
            if (ReferenceEquals(m_gameObject, null)) m_name = value;
            else m_gameObject.m_name = value;
        }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.m_transform; } }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
        public Collider collider { get { return m_gameObject.collider; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public Light light { get { return m_gameObject.light; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public AudioSource audio { get { return m_gameObject.audio; } }
        public GUIText guiText { get { return m_gameObject.guiText; } }
        public GUITexture guiTexture { get { return m_gameObject.guiTexture; } }
        public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }
        public ParticleSystem particleSystem { get { return m_gameObject.particleSystem; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return m_gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() where T : Component { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { m_gameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { m_gameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }

        /// <summary>Called once a frame for live engine components that simulate state (particles, animation).</summary>
        internal virtual void EngineTick(float dt) { }

        /// <summary>Resets runtime state after Instantiate copied the fields.</summary>
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                OnEnabledChanged();
            }
        }

        internal virtual void OnEnabledChanged() { }
    }
}
