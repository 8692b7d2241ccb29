// Stand-in for Unity's UnityEngine.Camera: a perspective (or orthographic) projection on the Screen size.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float m_Aspect = -1f;

        public float fov
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }

        public float aspect
        {
            get { Rect p = pixelRect; return m_Aspect > 0f ? m_Aspect : p.height > 0f ? p.width / p.height : 1f; }
            set { m_Aspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
            }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        // The camera rendering now; outside rendering, the main camera.
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> all = new List<Camera>();
                foreach (GameObject go in EngineLoop.SceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components)
                        if (c is Camera && ((Camera)c).enabled && !c.destroyed) all.Add((Camera)c);
                }
                all.Sort((a, b) => a.depth.CompareTo(b.depth));
                return all.ToArray();
            }
        }

        // View-space point (camera looks down +z) to normalized device x, y in [-1, 1].
        Vector2 Project(Vector3 v)
        {
            if (orthographic) return new Vector2(v.x / (orthographicSize * aspect), v.y / orthographicSize);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(v.z) < 1E-06f ? 1E-06f : v.z;
            return new Vector2(v.x / (z * t * aspect), v.y / (z * t));
        }

        Vector3 Unproject(Vector2 ndc, float z)
        {
            if (orthographic) return new Vector3(ndc.x * orthographicSize * aspect, ndc.y * orthographicSize, z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(ndc.x * z * t * aspect, ndc.y * z * t, z);
        }

        Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        Vector3 ToWorld(Vector3 view) { return transform.position + transform.rotation * view; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            Vector2 n = Project(v);
            return new Vector3((n.x + 1f) * 0.5f, (n.y + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ToWorld(Unproject(new Vector2(position.x * 2f - 1f, position.y * 2f - 1f), position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 vp = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + vp.x * p.width, p.y + vp.y * p.height, vp.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
