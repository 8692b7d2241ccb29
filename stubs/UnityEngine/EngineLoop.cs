// Stand-in for the Unity player loop: the scene's objects, the lifecycle messages, coroutines, messages from the phone, Destroy, and the host/test API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Destruction
        {
            public Object target;
            public float time;
        }

        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Destruction> destroys = new List<Destruction>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static bool inEndOfFrame;
        static float fixedAccumulator;

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ScenesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Scenes");

        public static void Reset()
        {
            foreach (GameObject root in Roots()) DestroyNow(root);
            objects.Clear();
            coroutines.Clear();
            nextFrame.Clear();
            destroys.Clear();
            startQueue.Clear();
            fixedAccumulator = 0f;
            inEndOfFrame = false;
            SceneLoader.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Random.seed = 0;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            LightmapSettings.lightmaps = new LightmapData[0];
        }

        public static void Step(float dt)
        {
            Input.BeginFrame();
            SceneLoader.RunPending();
            Time.Advance(dt);
            Resources.AdvanceRequests();
            SceneLoader.AdvanceAsync();
            RunNextFrame();
            RunStarts();
            RunFixedUpdates();
            RunMessage("Update");
            RunCoroutines(false);
            RunMessage("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            RunDestroys();
            SceneLoader.RunPending();
            objects.RemoveAll(o => o.destroyed);
        }

        public static void Run(float seconds)
        {
            float elapsed = 0f;
            while (elapsed + 1E-04f < seconds)
            {
                Step(1f / 30f);
                elapsed += 1f / 30f;
            }
        }

        public static IList<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && go.transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        public static GameObject FindByPath(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject root in Roots())
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static GameObject[] SceneObjects() { return objects.FindAll(o => !o.destroyed).ToArray(); }

        // ---- lifecycle ----

        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
            if (!c.destroyed && c.IsEnabledForEngine && c.m_GameObject.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enableCalled || c.destroyed) return;
            c.enableCalled = true;
            if (!c.started) startQueue.Add(c);
            Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Call(c, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken) Awaken(c);
                else if (c.IsEnabledForEngine) Enable(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
            }
            foreach (Transform child in go.transform.children.ToArray()) DeactivateTree(child.m_GameObject);
        }

        // Puts a hierarchy built outside the scene (a clone or a scene list) into it and runs Awake/OnEnable.
        internal static void PlaceInScene(GameObject root, bool allAwakesFirst)
        {
            PlaceInScene(new GameObject[] { root }, allAwakesFirst);
        }

        internal static void PlaceInScene(IList<GameObject> roots, bool allAwakesFirst)
        {
            foreach (GameObject root in roots) MarkInScene(root);
            if (!allAwakesFirst)
            {
                foreach (GameObject root in roots)
                    if (root.activeInHierarchy) ActivateTree(root);
                return;
            }
            List<Component> all = new List<Component>();
            foreach (GameObject root in roots) CollectActive(root, all);
            foreach (Component c in all)
            {
                if (c.awoken || c.destroyed || !c.m_GameObject.activeInHierarchy) continue;
                c.awoken = true;
                Call(c, "Awake");
            }
            foreach (Component c in all)
                if (!c.destroyed && c.IsEnabledForEngine && c.m_GameObject.activeInHierarchy) Enable(c);
        }

        static void MarkInScene(GameObject go)
        {
            Register(go);
            foreach (Transform child in go.transform.children) MarkInScene(child.m_GameObject);
        }

        static void CollectActive(GameObject go, List<Component> all)
        {
            if (!go.m_ActiveSelf) return;
            all.AddRange(go.components);
            foreach (Transform child in go.transform.children) CollectActive(child.m_GameObject, all);
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && startQueue.Count > 0; guard++)
            {
                Component[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || c.started || !c.enableCalled || DestroyDue(c)) continue;
                    c.started = true;
                    object r = Call(c, "Start");
                    if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
                }
            }
        }

        // As in Unity, a component whose Destroy is already due (e.g. one destroyed in Awake) is never started.
        static bool DestroyDue(Component c)
        {
            foreach (Destruction d in destroys)
                if (d.time <= Time.time && (d.target == (object)c || d.target == (object)c.gameObject)) return true;
            return false;
        }

        static void RunFixedUpdates()
        {
            if (Time.timeScale <= 0f) return;
            fixedAccumulator += Mathf.Min(Time.deltaTime, Time.maximumDeltaTime);
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunMessage("FixedUpdate");
                foreach (Coroutine c in coroutines.ToArray())
                    if (c.fixedUpdate && !c.finished && Time.frameCount >= c.readyFrame && OwnerAlive(c)) Advance(c);
                Time.inFixedStep = false;
            }
        }

        static void RunMessage(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.started || !c.enableCalled || c.destroyed) continue;
                    MethodInfo m = FindMethod(c.GetType(), message, 0);
                    if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                MethodInfo other = null;
                foreach (MethodInfo m in t.GetMethods(AllInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { found = m; break; }
                    if (n <= 1 && other == null) other = m;
                }
                if (found == null) found = other;
            }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(Component c, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (value != null && !pt.IsInstanceOfType(value))
                {
                    Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": wrong argument type");
                    return null;
                }
                args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        static object Call(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Invoke(c, m, null);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), methodName, value != null ? 1 : 0);
                if (m == null || m.GetParameters().Length > 1) continue;
                received = true;
                object r = Invoke(c, m, value);
                if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, methodName);
            }
            return received;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, value != null ? 1 : 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            return Invoke(mb, m, value) as IEnumerator;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (Object.IsNull(owner) || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.routine = routine;
            c.owner = owner;
            c.methodName = methodName;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitFor = null;
            c.waitOp = null;
            c.endOfFrame = false;
            c.fixedUpdate = false;
            c.resumeTime = -1f;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.finished)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.readyFrame = Time.frameCount + 1;
            if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
            else if (y is WaitForEndOfFrame)
            {
                c.endOfFrame = true;
                c.readyFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (y is WaitForFixedUpdate) c.fixedUpdate = true;
            else if (y is Coroutine)
            {
                if (!((Coroutine)y).finished) c.waitFor = (Coroutine)y;
            }
            else if (y is IEnumerator)
            {
                Coroutine child = StartCoroutine(c.owner, (IEnumerator)y, null);
                if (child != null && !child.finished) c.waitFor = child;
            }
            else if (y != null && IsDoneProperty(y.GetType()) != null) c.waitOp = y;
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
        }

        static bool OwnerAlive(Coroutine c) { return !Object.IsNull(c.owner) && c.owner.m_GameObject.activeInHierarchy; }

        /// <summary>
        /// Any yielded object with a public bool isDone property is waited on until isDone is true.
        /// Unity waits this way only for its own AsyncOperation types and resumes after one frame
        /// for other objects.
        /// </summary>
        static PropertyInfo IsDoneProperty(Type t)
        {
            PropertyInfo p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
            return p != null && p.PropertyType == typeof(bool) ? p : null;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished) continue;
                if (!OwnerAlive(c))
                {
                    Finish(c);
                    continue;
                }
                if (c.endOfFrame != endOfFrame || c.fixedUpdate) continue;
                if (Time.frameCount < c.readyFrame) continue;
                if (c.resumeTime >= 0f && Time.time < c.resumeTime) continue;
                if (c.waitFor != null && !c.waitFor.finished) continue;
                if (c.waitOp != null && !(bool)IsDoneProperty(c.waitOp.GetType()).GetValue(c.waitOp)) continue;
                Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) Finish(c);
        }

        // ---- messages from the phone ----

        // Runs action at the start of the next frame, as Unity delivers a message that the phone's Java code sends.
        internal static void NextFrame(Action action) { nextFrame.Add(action); }

        static void RunNextFrame()
        {
            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in due) action();
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            Destruction d = new Destruction();
            d.target = obj;
            d.time = Time.time + t;
            destroys.Add(d);
        }

        static void RunDestroys()
        {
            foreach (Destruction d in destroys.ToArray())
            {
                if (d.time > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.children.Remove(go.transform);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Disable(comp);
                DestroyComponent(comp);
                comp.m_GameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.m_GameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Call(c, "OnDestroy");
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) StopCoroutines(mb, r => true);
            c.destroyed = true;
        }

        // ---- components and placeholders ----

        internal static Component AddComponent(GameObject go, Type type, bool fillLinks)
        {
            if (Object.IsNull(go)) return null;
            if (type == typeof(Transform)) return go.transform;
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.FindComponent(req.m_Type0) != null) continue;
                Type add = PlaceholderType(req.m_Type0);
                if (add != null) AddComponent(go, add, fillLinks);
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
            c.m_GameObject = go;
            go.components.Add(c);
            if (fillLinks && go.placeholder) FillSerializedLinks(c);
            if (go.inScene && go.activeInHierarchy) Awaken(c);
            return c;
        }

        // The concrete type a placeholder adds when asked for type, or null.
        internal static Type PlaceholderType(Type type)
        {
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Transform)) return null;
            return type;
        }

        internal static Component AddPlaceholderComponent(GameObject go, Type type)
        {
            Type add = PlaceholderType(type);
            return add != null ? AddComponent(go, add, true) : null;
        }

        internal static Transform CreatePlaceholderChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, false);
            go.placeholder = true;
            go.layer = parent.gameObject.layer;
            go.transform.m_Parent = parent;
            parent.children.Add(go.transform);
            if (parent.gameObject.inScene)
            {
                Register(go);
                if (go.activeInHierarchy) ActivateTree(go);
            }
            return go.transform;
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields;
            if (serializedFields.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) fields.Add(f);
            serializedFields[type] = fields;
            return fields;
        }

        /// <summary>
        /// Unity leaves an unassigned serialized reference null. On a placeholder object, this stub
        /// fills each null field: an asset field gets the blank asset from Resources, and a
        /// GameObject, Transform or component field gets a child named after the field, which it
        /// creates if missing.
        /// </summary>
        internal static void FillSerializedLinks(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                Type ft = f.FieldType;
                bool isGo = ft == typeof(GameObject), isTr = ft == typeof(Transform);
                // An asset (clip, texture, material...): the blank one Resources gives for a missing path, named after the field.
                if (!isGo && typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft))
                {
                    if (Object.IsNull(f.GetValue(c) as Object)) f.SetValue(c, Resources.Placeholder(f.Name, ft));
                    continue;
                }
                Type add = isGo || isTr ? null : PlaceholderType(ft);
                if (!isGo && !isTr && add == null) continue;
                if (!Object.IsNull(f.GetValue(c) as Object)) continue;
                Transform child = c.transform.FindDirect(f.Name) ?? CreatePlaceholderChild(c.transform, f.Name);
                object value;
                if (isGo) value = child.gameObject;
                else if (isTr) value = child;
                else value = child.gameObject.FindComponent(ft) ?? AddComponent(child.gameObject, add, false);
                f.SetValue(c, value);
            }
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found) && found != null) return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(name);
                if (found != null) break;
            }
            if (found == null)
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Type[] all;
                    try { all = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { all = e.Types; }
                    foreach (Type t in all)
                        if (t != null && t.Name == name && (found == null || typeof(Component).IsAssignableFrom(t))) found = t;
                }
            types[name] = found;
            return found;
        }

        // ---- Instantiate ----

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject clone = CloneNode(original, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            return clone;
        }

        static GameObject CloneNode(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name, false);
            go.tag = original.tag;
            go.layer = original.layer;
            go.m_ActiveSelf = original.m_ActiveSelf;
            go.placeholder = original.placeholder;
            go.written = original.written;
            Transform src = original.transform, dst = go.transform;
            dst.localPosition = src.localPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
            map[original] = go;
            map[src] = dst;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.children)
            {
                if (child.destroyed) continue;
                GameObject childClone = CloneNode(child.gameObject, map);
                childClone.transform.m_Parent = dst;
                dst.children.Add(childClone.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (!stub && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    object v = CloneValue(f.GetValue(src), stub, map, 0);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
        }

        static object CloneValue(object v, bool stub, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone. Unity's serializer instead gives a null field
            // of a Serializable class a new instance when it clones.
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string)) return v;
            if (v is Delegate || depth > 6) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return stub ? v : Skip;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), stub, map, depth + 1);
                    if (e == Skip && !stub) return Skip;
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                {
                    object ce = CloneValue(e, stub, map, depth + 1);
                    if (ce == Skip && !stub) return Skip;
                    copy.Add(ce == Skip ? null : ce);
                }
                return copy;
            }
            if (stub && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)v;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                {
                    object ce = CloneValue(e.Value, stub, map, depth + 1);
                    copy[e.Key] = ce == Skip ? null : ce;
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                try { copy = Activator.CreateInstance(t, true); } catch (Exception) { }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(AllInstance))
                    {
                        object fv = CloneValue(f.GetValue(v), stub, map, depth + 1);
                        if (fv != Skip) f.SetValue(copy, fv);
                    }
                return copy;
            }
            return stub ? v : Skip;
        }
    }
}
