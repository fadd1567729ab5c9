// Stand-in for the Unity engine, which can't be had here: objects, components, transforms, messages and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;
        public string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives only the name, whereas Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>
        /// Only a GameObject can be copied here, and a component throws at the cast, while Unity
        /// copies the component's GameObject and returns the matching component of the copy.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Clone((GameObject)original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone((GameObject)original, position, rotation);
        }
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.toDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab, kept;
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AttachNew(typeof(Transform));
            Engine.scene.Add(this);
        }
        // A copy's object: Instantiate gives it its components and puts it in the scene.
        internal GameObject(string name, bool register)
        {
            this.name = name;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        internal bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Only sets the flag: unlike Unity, no Awake or OnEnable is sent at once, and Awake and
        /// Start come in the next frame's start pass; OnEnable and OnDisable are never sent in this
        /// stub.
        /// </summary>
        public void SetActive(bool value) { active = value; }
        public bool CompareTag(string t) { return tag == t; }

        internal Component AttachNew(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            Engine.SerializerDefaults(c);
            components.Add(c);
            return c;
        }

        internal Component AddComponent(Type t)
        {
            Component c = AttachNew(t);
            if (!prefab) Engine.Wake(c);
            return c;
        }
        public Component AddComponent(string className) { return AddComponent(Engine.TypeByName(className)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal IEnumerable<Component> Live(Type t)
        {
            return components.Where(c => !c.destroyed && t.IsInstanceOfType(c));
        }
        internal Component GetComponent(Type t) { return Live(t).FirstOrDefault(); }
        public Component GetComponent(string className)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == className);
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        internal T[] GetComponents<T>() where T : Component { return Live(typeof(T)).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
        }
        public T GetComponentInChildren<T>() where T : Component
        {
            return Tree().Where(g => g.activeInHierarchy || prefab).SelectMany(g => g.Live(typeof(T))).Cast<T>().FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Includes components on inactive objects, whereas Unity's GetComponentsInChildren
            // leaves them out unless includeInactive is true.
            return Tree().SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        internal NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public static GameObject Find(string name)
        {
            // Compares the whole name only, so a path such as "Parent/Child" finds nothing here,
            // unlike Unity, which follows such paths through the hierarchy.
            return Engine.scene.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.scene.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public new string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.tag == t; }
        public Component GetComponent(string className) { return owner.GetComponent(className); }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public Renderer renderer { get { return owner.renderer; } }
        public AudioSource audio { get { return owner.audio; } }
        public Animation animation { get { return owner.animation; } }
        public Camera camera { get { return owner.camera; } }
        public Collider collider { get { return owner.collider; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public ParticleSystem particleSystem { get { return owner.GetComponent<ParticleSystem>(); } }
        public NetworkView networkView { get { return owner.networkView; } }

        // Engine-side work each frame (animations, sound, particles).
        internal virtual void Tick(float dt) { }
        // After Instantiate copied the fields: give the copy its own state.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, whereas setting Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = value != null ? value.lossyScale : Vector3.one;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }
        static float Div(float a, float b) { return Math.Abs(b) < 1e-6f ? a : a / b; }
        internal void SetParentLocal(Transform p)
        {
            parentT = p;
            p.children.Add(this);
        }
        internal Transform root { get { return parentT == null ? this : parentT.root; } }

        internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? inParent : parentT.TransformPoint(inParent);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform GetChild(int i) { return children[i]; }
        public int GetChildCount() { return children.Count; }
        public Transform FindChild(string n) { return children.FirstOrDefault(c => !c.owner.destroyed && c.name == n); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 point) { LookAt(point, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 point, Vector3 worldUp)
        {
            if (point != position) rotation = Quaternion.LookRotation(point - position, worldUp);
        }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        // Turns about the axis through its centre; the angle is in radians.
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
    }

    public static class Time
    {
        /// <summary>
        /// Only Engine.Step advances these, by 1/60 s times timeScale each frame whatever the real
        /// time, unlike Unity, where deltaTime follows the clock.
        /// </summary>
        public static float deltaTime, time, fixedTime;
        public static float timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static float levelStart;
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject) Engine.Prefab((GameObject)asset);
            assets[path] = asset;
        }
        public static Object Load(string path)
        {
            Object o;
            return assets.TryGetValue(path, out o) ? o : null;
        }
        internal static void Clear() { assets.Clear(); }
        internal static string PathOf(Object asset) { return assets.First(p => p.Value == asset).Key; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName { get { return Engine.level >= 0 ? Engine.levels[Engine.level].Key : ""; } }
        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void LoadLevel(string name) { Engine.RequestLevel(Engine.levels.FindIndex(l => l.Key == name)); }
        public static void Quit() { Engine.quit = true; }
        // No renderer here: the file is a blank image of the screen's size.
        public static void CaptureScreenshot(string filename) { Engine.WriteBlankPng(filename, Screen.width, Screen.height); }
    }

    /// <summary>The host's side: levels, the frame loop, prefabs.</summary>
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static int level = -1;
        static int pendingLevel = -1;
        static bool building, inStep;
        static List<Component> asleep = new List<Component>();
        public static bool quit;

        public static void AddLevel(string name, Action build)
        {
            int i = levels.FindIndex(l => l.Key == name);
            if (i >= 0) levels[i] = new KeyValuePair<string, Action>(name, build);
            else levels.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Tree()) { g.prefab = true; scene.Remove(g); }
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject g in scene.ToList()) DestroyNow(g);
            scene.Clear(); toDestroy.Clear(); asleep.Clear();
            Resources.Clear();
            level = pendingLevel = -1;
            quit = building = inStep = false;
            Time.time = Time.fixedTime = Time.deltaTime = Time.levelStart = 0;
            Time.timeScale = 1;
            Input.Reset();
            GUI.Reset();
            Screen.Reset();
            Physics.contacts.Clear();
            Network.Reset();
        }

        internal static void RequestLevel(int index)
        {
            if (inStep) pendingLevel = index; else LoadLevel(index);
        }

        static void LoadLevel(int index)
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.transform.root.gameObject.kept).ToList())
                DestroyNow(g);
            scene.RemoveAll(g => g.destroyed);
            level = index;
            Time.levelStart = Time.time;
            building = true;
            levels[index].Value();
            building = false;
            foreach (Component c in asleep.ToList()) if (!c.owner.prefab) Wake(c);
            asleep.Clear();
            Network.NumberSceneViews();
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || c.owner.prefab) return;
            if (building) { asleep.Add(c); return; }
            // An inactive object wakes when it first starts.
            if (!c.owner.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static MethodInfo Method(Type t, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(t, out byName)) methods[t] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (byName.TryGetValue(name, out m)) return m;
            for (Type s = t; m == null && s != null && s != typeof(MonoBehaviour); s = s.BaseType)
                m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return byName[name] = m;
        }

        /// <summary>Calls a message method by reflection, as the engine does; an exception is logged, not thrown.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, args.Take(m.GetParameters().Length).ToArray()); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException); }
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.enabled && b.started) Send(b, name, args);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return scene.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.destroyed && b.enabled && b.started && b.owner.activeInHierarchy) Send(b, message);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !b.enabled || b.destroyed) continue;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>One frame of 1/60 s (times timeScale).</summary>
        public static void Step()
        {
            inStep = true;
            Network.Frame();
            float dt = Time.timeScale / 60f;
            float frameTime = Time.time + dt;
            StartPending();
            while (Time.fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = frameTime;
            Time.deltaTime = dt;
            StartPending();
            foreach (GameObject g in scene.Where(g => !g.destroyed && g.activeInHierarchy).ToList())
                foreach (Component c in g.components.ToList()) if (!c.destroyed) c.Tick(dt);
            Call("Update");
            Call("LateUpdate");
            GUI.BeginPass();
            Call("OnGUI");
            GUI.EndPass();
            Input.EndFrame();
            while (toDestroy.Count > 0)
            {
                List<Object> list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            scene.RemoveAll(g => g.destroyed);
            inStep = false;
            if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadLevel(l); }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (GameObject g in go.Tree().ToList())
                {
                    foreach (MonoBehaviour c in g.components.OfType<MonoBehaviour>().ToList())
                        if (c.awoken) Send(c, "OnDestroy");
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = (Component)o;
            if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Send(comp, "OnDestroy");
            comp.destroyed = true;
            comp.owner.components.Remove(comp);
        }

        internal static void SerializerDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type TypeByName(string name)
        {
            Type t;
            if (!types.TryGetValue(name, out t))
                types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return t;
        }

        /// <summary>Instantiate: a copy of the hierarchy, fields copied as the serializer does, references into it remapped.</summary>
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from == null || from is Transform) continue;
                CopyFields(from, (Component)pair.Value, map);
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (GameObject g in copy.Tree())
                foreach (Component c in g.components.ToList()) Wake(c);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            go.SetActive(src.activeSelf);
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            map[src] = go;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            scene.Add(go);
            foreach (Transform child in src.transform.children)
            {
                if (child.owner.destroyed) continue;
                CloneTree(child.gameObject, map).transform.SetParentLocal(t);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && !f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            to.Cloned();
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array arr = v as Array;
            if (arr != null)
            {
                Array n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(Remap(arr.GetValue(i), map), i);
                return n;
            }
            IList list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        internal static void WriteBlankPng(string file, int w, int h)
        {
            System.IO.MemoryStream rows = new System.IO.MemoryStream();
            using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(rows, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < h; y++) z.Write(new byte[1 + w * 3], 0, 1 + w * 3);
            using (System.IO.FileStream f = System.IO.File.Create(file))
            {
                f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
                Chunk(f, "IHDR", ihdr);
                Chunk(f, "IDAT", rows.ToArray());
                Chunk(f, "IEND", new byte[0]);
            }
        }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            BE(tail, 0, (int)~crc);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
        }
    }
}
