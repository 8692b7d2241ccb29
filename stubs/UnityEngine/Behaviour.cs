// Stand-in for Unity's UnityEngine.Behaviour: enabled drives OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        internal override bool IsEnabledForEngine { get { return m_Enabled; } }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (destroyed || m_GameObject == null || !m_GameObject.inScene || !awoken || !m_GameObject.activeInHierarchy) return;
                if (value) EngineLoop.Enable(this); else EngineLoop.Disable(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
