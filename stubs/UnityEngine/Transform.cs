// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        // ---- local ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        // ---- world ----

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Scales are multiplied per axis, and the parents' rotations are ignored; Unity's
            // lossyScale takes rotated parents into account, so the two differ under a rotated
            // parent with non-uniform scale.
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        // ---- conversions ----

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
            return ReferenceEquals(m_parent, null) ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = ReferenceEquals(m_parent, null) ? position : m_parent.InverseTransformPoint(position);
            v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return DivideScale(v, m_localScale);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        internal static Vector3 DivideScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        // ---- movement ----

        public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }

        public void Rotate(Vector3 eulerAngles) { localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        private void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, m_parent)) return;
            for (Transform t = parent; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own children.");
                    return;
                }
            }
            bool wasLive = m_gameObject.IsLive;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (!ReferenceEquals(m_parent, null)) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Add(this);
                if (parent.m_gameObject.m_isPrefab != m_gameObject.m_isPrefab)
                    Engine.SetPrefabFlag(this, parent.m_gameObject.m_isPrefab);
            }
            position = wp;
            rotation = wr;
            localScale = ReferenceEquals(parent, null) ? ws : DivideScale(ws, parent.lossyScale);
            if (wasLive != m_gameObject.IsLive) Engine.SyncTree(m_gameObject);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }

        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.m_children)
                {
                    if (c.m_gameObject.m_name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (ReferenceEquals(found, null)) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        /// <summary>Enumerates the children as they are when the enumeration starts.</summary>
        public IEnumerator GetEnumerator()
        {
            // Unity's enumerator reads the live child list by index, so children added or removed
            // during a loop are seen there but not here.
            return m_children.ToArray().GetEnumerator();
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
