// Stand-in for the Unity engine: Component and Behaviour (the parts attached to a GameObject)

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
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }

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
