// Stand-in for Unity's UnityEngine.Renderer: holds its material; visible when a camera's view holds its bounds' centre.
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        Material m_SharedMaterial = new Material((Shader)null);
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!m_Instanced && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_Instanced = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_Instanced = true; }
        }

        /// <summary>
        /// Unity bounds enclose the rendered geometry; here a lossyScale-sized box at the position.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 c = bounds.center;
                foreach (Camera cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                    Vector3 v = cam.WorldToViewportPoint(c);
                    if (v.z > cam.nearClipPlane && v.z < cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                }
                return false;
            }
        }
    }
}
