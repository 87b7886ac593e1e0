// Stand-in for the Unity engine: Object, the base of every engine object (null semantics, Destroy, Instantiate, FindObjectsOfType)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base engine object whose ==, != and bool conversion treat a destroyed object the same as
    /// null. Its hash code is an instance id taken from a static counter that starts at 1. Destroy,
    /// Instantiate and the Find calls forward to Engine. FindObjectsOfType returns an array of the
    /// requested element type when that type derives from Object, and a plain Object array
    /// otherwise.
    /// </summary>
    public class Object
    {
        private static int s_nextInstanceId = 1;

        internal string m_name = "";
        internal bool m_destroyed;
        private readonly int m_instanceId;

        public Object()
        {
            m_instanceId = s_nextInstanceId++;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn && yn) return true;
            if (xn || yn) return false;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null)) return IsNull(this);
            Object o = other as Object;
            if (ReferenceEquals(o, null)) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_instanceId; }

        /// <summary>Makes a copy for Instantiate of a plain asset (material, texture ...).</summary>
        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            typeof(Object).GetField("m_instanceId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(o, s_nextInstanceId++);
            o.m_destroyed = false;
            return o;
        }

        // ---- destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.RequestDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (ReferenceEquals(go, null) && !ReferenceEquals(c, null)) go = c.gameObject;
            if (ReferenceEquals(go, null)) return;
            go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        // ---- finding ----

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindObjects(type);
            Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return FindObjectsOfType(type);
        }
    }
}
