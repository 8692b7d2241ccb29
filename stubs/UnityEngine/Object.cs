// Stand-in for Unity's UnityEngine.Object: identity, Unity's null semantics, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;

        int m_InstanceID = ++nextInstanceId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceID; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null), rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull) return true;
            if (rhsNull) return lhs.destroyed;
            if (lhsNull) return rhs.destroyed;
            return lhs.m_InstanceID == rhs.m_InstanceID;
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null) return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal virtual Object CloneAsset()
        {
            Object clone = (Object)MemberwiseClone();
            clone.m_InstanceID = ++nextInstanceId;
            clone.name = name + "(Clone)";
            return clone;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            // Marks the root even when target is a child; Unity leaves a non-root GameObject alone
            // and only logs a warning.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            if (go == null && original is Component) go = ((Component)original).gameObject;
            if (go == null) return original.CloneAsset();
            return Instantiate(original, go.transform.position, go.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (comp != null) go = comp.gameObject;
            if (go == null) return original.CloneAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = EngineLoop.CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            EngineLoop.PlaceInScene(clone, false);
            return comp != null ? map[comp] : clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
    }
}
