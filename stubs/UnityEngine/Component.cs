// Stand-in for Unity's UnityEngine.Component.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        internal virtual bool IsEnabledForEngine { get { return true; } }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool active
        {
            get { return m_GameObject.active; }
            set { m_GameObject.active = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public Animation animation { get { return m_GameObject.animation; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public Light light { get { return m_GameObject.light; } }
        public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
    }
}
