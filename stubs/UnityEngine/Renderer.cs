// Stand-in for Unity's UnityEngine.Renderer: holds its materials; visible when a camera's view holds its bounds' centre.
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        Material m_SharedMaterial = new Material((Shader)null);
        Material[] m_Extra = new Material[0];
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

        public Material[] sharedMaterials
        {
            get
            {
                Material[] all = new Material[m_Extra.Length + 1];
                all[0] = m_SharedMaterial;
                m_Extra.CopyTo(all, 1);
                return all;
            }
            set
            {
                m_SharedMaterial = value.Length > 0 ? value[0] : null;
                m_Extra = new Material[System.Math.Max(0, value.Length - 1)];
                if (value.Length > 1) System.Array.Copy(value, 1, m_Extra, 0, m_Extra.Length);
                m_Instanced = false;
            }
        }

        public Material[] materials
        {
            get
            {
                Material first = material;
                for (int i = 0; i < m_Extra.Length; i++)
                    if (m_Extra[i] != null) m_Extra[i] = new Material(m_Extra[i]);
                Material[] all = sharedMaterials;
                all[0] = first;
                return all;
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }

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
