// Stand-in for Unity's UnityEngine.GameObject: components, activation, lookups, messages; placeholder objects add what is looked up.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where a missing component is simply not found, GetComponent and
    /// GetComponentInChildren on a placeholder object that was not built from a prefab file have
    /// EngineLoop add the looked-up component and return it. GetComponentsInChildren without
    /// includeInactive still collects from objects outside the scene, whatever their active state.
    /// GetComponentInParent and GetComponentsInParent never check activity, while Unity skips
    /// inactive objects by default. The layer setter keeps any number, where Unity refuses layers
    /// outside 0 to 31.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool inScene;
        internal bool placeholder;
        // Built from a .prefab file, which lists all of its components: a lookup of another answers null, as in Unity.
        internal bool written;
        internal bool keepOnLoad;
        Transform m_Transform;
        int m_Layer;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (register) EngineLoop.Register(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActivationChanged(this, was);
        }

        public void SetActiveRecursively(bool state)
        {
            bool was = activeInHierarchy;
            SetActiveTree(this, state);
            EngineLoop.ActivationChanged(this, was);
        }

        static void SetActiveTree(GameObject go, bool state)
        {
            go.m_ActiveSelf = state;
            foreach (Transform child in go.m_Transform.children) SetActiveTree(child.m_GameObject, state);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && placeholder && !written) c = EngineLoop.AddPlaceholderComponent(this, type);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            if (all.Length > 0) return all[0];
            return placeholder && !written ? EngineLoop.AddPlaceholderComponent(this, type) : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy && go.inScene) return;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            foreach (Transform child in go.m_Transform.children) CollectInChildren(child.m_GameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<Component> found = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                foreach (Component c in t.m_GameObject.components)
                    if (c is T && !c.destroyed) found.Add(c);
            return Cast<T>(found.ToArray());
        }

        static T[] Cast<T>(Component[] all)
        {
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
            return result;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType, true); }

        public Component AddComponent(string className)
        {
            Type t = EngineLoop.FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: script '" + className + "' not found");
                return null;
            }
            return AddComponent(t);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && go.m_Transform.m_Parent != null) continue;
                Transform t = go.m_Transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
