// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain C# with Unity's names, holding only what the game's scripts call. The frame
// loop that drives the life cycle is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Destroys at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, Time.time + t);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Clone(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
            // Clone has already run Awake and OnEnable when position and rotation are set here, so
            // those calls see the original's local pose; Unity applies the pose before Awake.
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null) return found;
                }
            return null;
        }

        /// <summary>
        /// Clones a GameObject tree with its components (scripts as CopyScript says): references that
        /// point inside the tree are re-pointed at the copies, lists and arrays of objects are copied,
        /// anything else is shared.
        /// </summary>
        static Object Clone(Object original)
        {
            GameObject root = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            // An original that is neither a GameObject nor a Component is copied field by field
            // and never joins the scene, so its reference fields stay shared with the original.
            // Unity instead makes such a copy through serialization.
            if (root == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, map);
            foreach (Object o in map.Values)
                if (o is Component) Repoint(o, map);
            copy.transform.SetParent(null, false);
            EngineHost.AddToScene(copy);
            copy.Activated();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name unchanged, whereas Unity appends "(Clone)" to an
            // instantiated object's name.
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = c is Transform ? copy.transform : c is MonoBehaviour ? CopyScript((MonoBehaviour)c) : (Component)c.MemberwiseClone();
                if (c is Transform) ((Transform)cc).CopyPose((Transform)c);
                else { cc.gameObjectValue = copy; cc.ResetClone(); copy.components.Add(cc); }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// A script's copy is made as Unity deserializes it: a new instance, whose field initialisers
        /// run, takes the fields Unity serializes (public or [SerializeField], of a serializable type);
        /// the others keep their initial values, so no copy shares the original's private state.
        /// </summary>
        static MonoBehaviour CopyScript(MonoBehaviour source)
        {
            var copy = (MonoBehaviour)Activator.CreateInstance(source.GetType());
            copy.enabled = source.enabled;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : IsList(f.FieldType) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    bool serializable = type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsSerializable && type.Assembly != typeof(object).Assembly;
                    // Any struct passes as serializable here, while Unity needs custom structs to
                    // be [Serializable]. Reference-typed fields are assigned by reference, whereas
                    // Unity gives the copy its own deserialized instances of them.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && serializable) f.SetValue(copy, f.GetValue(source));
                }
            return copy;
        }

        static bool IsList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

        static void Repoint(Object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value is Object)
                    {
                        Object mapped;
                        if (map.TryGetValue((Object)value, out mapped)) f.SetValue(target, mapped);
                    }
                    else if (value is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            Object mapped, item = (Object)array.GetValue(i);
                            if (!ReferenceEquals(item, null) && map.TryGetValue(item, out mapped)) array.SetValue(mapped, i);
                        }
                        f.SetValue(target, array);
                    }
                    else if (value is IList && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in (IList)value)
                        {
                            Object mapped;
                            list.Add(item is Object && map.TryGetValue((Object)item, out mapped) ? mapped : item);
                        }
                        f.SetValue(target, list);
                    }
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        readonly Transform transformValue;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            transformValue = new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            if (addToScene) EngineHost.AddToScene(this);
        }

        public Transform transform { get { return transformValue; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && !isAsset && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) Activated();
            else if (was && !activeInHierarchy) Deactivated();
        }

        /// <summary>Awake (first time) and OnEnable for every behaviour now active in this tree.</summary>
        internal void Activated()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is Behaviour) ((Behaviour)c).Activate();
            foreach (Transform child in transformValue.children.ToArray())
                child.gameObject.Activated();
        }

        internal void Deactivated()
        {
            foreach (Component c in components.ToArray())
                if (c is Behaviour) ((Behaviour)c).Deactivate();
            foreach (Transform child in transformValue.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivated();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObjectValue = this;
            components.Add(c);
            if (c is Behaviour && activeInHierarchy) ((Behaviour)c).Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transformValue.children)
                child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// When no component has the method, this stub does nothing, whereas Unity's default
        /// SendMessageOptions.RequireReceiver logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).CallMessage(methodName, value);
        }

        /// <summary>Finds an active object by name, or by a "root/child" path.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in EngineHost.SceneObjects())
                    if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag simply finds nothing and returns null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { gameObjectValue.SendMessage(methodName, value); }

        internal virtual void ResetClone() { }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, enabledCalled, started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Activate(); else Deactivate();
            }
        }

        internal override void ResetClone() { awoken = enabledCalled = started = false; }

        internal void Activate()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; Message("Awake"); }
            if (enabledValue && !enabledCalled && gameObject.activeInHierarchy) { enabledCalled = true; Message("OnEnable"); }
        }

        internal void Deactivate()
        {
            if (!enabledCalled) return;
            enabledCalled = false;
            Message("OnDisable");
        }

        internal virtual void Message(string name) { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }

        public void Invoke(string methodName, float time) { EngineHost.Schedule(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.Schedule(this, methodName, time, repeatRate); }

        internal override void Message(string name) { CallMessage(name, null); }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0)) found = m;
                methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls the method of that name at any access level, with the value when it takes one
        /// parameter; an IEnumerator result runs as a coroutine.
        /// </summary>
        internal object CallMessage(string name, object value)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return null;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            }
            catch (TargetInvocationException e)
            {
                // The script's own exception is rethrown to the caller with its original stack.
                // One raised in Awake or OnEnable therefore escapes from AddComponent, SetActive,
                // enabled or Instantiate, whereas Unity logs such exceptions and carries on.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator) return StartCoroutine((IEnumerator)result);
            return result;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        internal object waitingFor;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            methodName = routine.GetType().Name;
        }
    }
}
