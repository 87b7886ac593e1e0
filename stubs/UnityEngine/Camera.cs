// Stand-in for the Unity engine: Camera (perspective/orthographic projection from its transform, screen/viewport/world conversions)
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float m_aspect = -1f;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public float far { get { return farClipPlane; } set { farClipPlane = value; } }

        /// <summary>Width over height; the screen's unless set.</summary>
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Math.Max(1, Screen.height); }
            set { m_aspect = value; }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set
            {
                rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
            }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.s_cameras)
                    if (!c.m_destroyed && c.m_enabled && c.m_gameObject.IsLive && c.m_gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        // ---- conversions: camera-local space has x right, y up, z forward ----

        private Vector3 ToLocal(Vector3 world)
        {
            Transform t = transform;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 ToWorld(Vector3 local)
        {
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        private float HalfHeightAt(float distance)
        {
            if (orthographic) return orthographicSize;
            return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            float hh = HalfHeightAt(l.z);
            float hw = hh * aspect;
            if (Math.Abs(hh) < 1e-12f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / hw * 0.5f, 0.5f + l.y / hh * 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float d = position.z;
            float hh = HalfHeightAt(d);
            float hw = hh * aspect;
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, d));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(origin, transform.forward);
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
