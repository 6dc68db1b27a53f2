// Stand-in for the Unity engine's object model and player loop: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour (messages, coroutines, Invoke, SendMessage) and EngineLoop, the frame loop that tests and the start program drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string _name = "";
        internal bool destroyedFlag;

        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyedFlag;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyedFlag, bn = (object)b == null || b.destroyedFlag;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);

        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyedFlag = false;
            return o;
        }

        public static Object Instantiate(Object original) => EngineLoop.Clone(original, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineLoop.Clone(original, position, rotation);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineLoop.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> componentList = new List<Component>();
        internal bool keepOnLoad, activeFlag = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObjectRef = this };
            componentList.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            EngineLoop.ActiveChanged(this, was);
        }
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(g => !g.destroyedFlag && g.name == name && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            componentList.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.behaviours.Add(b);
                if (activeInHierarchy) EngineLoop.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>() { foreach (var c in componentList) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => componentList.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => componentList.OfType<T>().ToArray();
        public Component GetComponent(string type) => componentList.FirstOrDefault(c => c.GetType().Name == type);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = InChildren(includeInactive).Where(type.IsInstanceOfType).ToArray();
            var a = (Component[])Array.CreateInstance(type, found.Length);
            found.CopyTo(a, 0);
            return a;
        }
        IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return Enumerable.Empty<Component>();
            return componentList.Concat(transform.childList.SelectMany(t => t.gameObject.InChildren(includeInactive)));
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => EngineLoop.Message(new[] { this }, methodName, value, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
            EngineLoop.Message(InChildren(true).OfType<Transform>().Select(t => t.gameObject), methodName, parameter, options);
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
        public bool CompareTag(string t) => gameObjectRef.CompareTag(t);
        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public Component GetComponent(string type) => gameObjectRef.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectRef.GetComponentsInChildren(type, includeInactive);
        public void SendMessage(string methodName) => gameObjectRef.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectRef.SendMessage(methodName, value);
    }

    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> childList = new List<Transform>();
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentRef; set => SetParent(value); }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if ((object)p == parentRef) return;
            bool was = gameObjectRef.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentRef?.childList.Remove(this);
            parentRef = p;
            p?.childList.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Div(ws, p.lossyScale);
            }
            EngineLoop.ActiveChanged(gameObjectRef, was);
        }
        public Transform root => parentRef == null ? this : parentRef.root;
        public int childCount => childList.Count;
        public Transform GetChild(int index) => childList[index];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.childList.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public Vector3 position
        {
            get => parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRef == null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentRef == null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b) EngineLoop.EnabledChanged(b);
            }
        }
        public bool isActiveAndEnabled => on && gameObjectRef.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool didAwake, didStart, didEnable;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.Pick(GetType(), methodName, value != null);
            return m == null ? null : EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(i => i.owner == this && i.method == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal int frame, tick;
        internal float until;
        internal bool done;
    }

    public static class EngineLoop
    {
        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        static int frame, tick;
        static float fixedLeft;
        const int Fixed = 0, Update = 1, End = 2;

        public static void Frame(float deltaTime = 1f / 60f)
        {
            frame++;
            Input.NextFrame();
            Time.Advance(deltaTime);
            behaviours.RemoveAll(b => b.destroyedFlag);
            var bs = behaviours.ToArray();
            foreach (var b in bs)
                if (!b.didStart && Live(b)) { b.didStart = true; Send(b, "Start", null); }
            float dt = Time.deltaTime;
            fixedLeft += dt;
            for (int n = 0; fixedLeft >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; n++)
            {
                if (n == 5) { fixedLeft = 0; break; }
                fixedLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each(bs, "FixedUpdate");
                Step(Fixed);
                Time.deltaTime = dt;
            }
            Each(bs, "Update");
            Step(Update);
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyedFlag) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Send(i.owner, i.method, null);
            }
            Each(bs, "LateUpdate");
            Step(End);
            foreach (var d in doomed.ToArray())
                if (Time.time >= d.at) { doomed.Remove(d); DestroyNow(d.obj); }
            if (pendingScene != null) LoadScene();
        }

        public static bool RunUntil(Func<bool> done, float realTimeoutSeconds = 10f, float deltaTime = 1f / 60f)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < realTimeoutSeconds)
            {
                Frame(deltaTime);
                if (WWW.pending > 0) Thread.Sleep(1);
            }
            return done();
        }

        public static void Run()
        {
            var sw = Stopwatch.StartNew();
            for (long n = 1; !Application.quitting; n++)
            {
                Frame();
                var wait = n / 60.0 - sw.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            pendingScene = null;
            pendingLoad = null;
            Resources.given.Clear();
            frame = 0;
            fixedLeft = 0;
            Time.Reset();
            Input.NextFrame();
            Input.NextFrame();
            Application.loadedLevelName = "";
            Application.quitting = false;
        }

        static bool Live(MonoBehaviour b) => !b.destroyedFlag && b.didAwake && b.isActiveAndEnabled;
        static void Each(MonoBehaviour[] bs, string message)
        {
            foreach (var b in bs) if (b.didStart && Live(b)) Send(b, message, null);
        }

        // Methods found by name on the script's own classes, public or private, with at most one parameter.
        internal static MethodInfo Pick(Type type, string name, bool withArg)
        {
            if (!methods.TryGetValue((type, name), out var ms))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1));
                methods[(type, name)] = ms = list.ToArray();
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }

        static bool Send(MonoBehaviour b, string name, object arg)
        {
            var m = Pick(b.GetType(), name, arg != null);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(b, e, name);
            }
            catch (Exception e) { Debug.LogException((e as TargetInvocationException)?.InnerException ?? e); }
            return true;
        }

        internal static void Message(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in targets.ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.componentList.ToArray())
                        if (c is MonoBehaviour b && !b.destroyedFlag) any |= Send(b, name, arg);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.didAwake) { b.didAwake = true; Send(b, "Awake", null); }
            if (!b.didEnable && !b.destroyedFlag && b.isActiveAndEnabled) { b.didEnable = true; Send(b, "OnEnable", null); }
        }
        static void Sleep(MonoBehaviour b)
        {
            if (b.didEnable) { b.didEnable = false; Send(b, "OnDisable", null); }
        }
        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.didAwake || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }
        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (g.activeInHierarchy != was) Walk(g, !was);
        }
        static void Walk(GameObject g, bool on)
        {
            foreach (var c in g.componentList.ToArray())
                if (c is MonoBehaviour b && !b.destroyedFlag)
                {
                    if (on) Wake(b);
                    else { Sleep(b); StopCoroutines(x => x.owner == b); }
                }
            foreach (var t in g.transform.childList.ToArray()) if (t.gameObject.activeFlag) Walk(t.gameObject, on);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine, method = method };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (which(c)) c.done = true;
        }
        static void Advance(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = frame;
            c.tick = tick;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
            else if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested, null);
        }
        static void Step(int phase)
        {
            tick++;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyedFlag) { c.done = true; continue; }
                bool ready = c.wait switch
                {
                    WaitForEndOfFrame _ => phase == End && c.tick < tick,
                    WaitForFixedUpdate _ => phase == Fixed && c.tick < tick,
                    Coroutine n => n.done,
                    WWW w => phase == Update && c.frame < frame && w.isDone,
                    AsyncOperation a => phase == Update && c.frame < frame && a.isDone,
                    WaitForSeconds _ => phase == Update && c.frame < frame && Time.time >= c.until,
                    _ => phase == Update && c.frame < frame,
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj != null) doomed.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                var all = g.GetComponentsInChildren<Component>(true);
                foreach (var b in all.OfType<MonoBehaviour>()) Finish(b);
                foreach (var c in all) { c.destroyedFlag = true; c.gameObjectRef.destroyedFlag = true; objects.Remove(c.gameObjectRef); }
                g.transform.parentRef?.childList.Remove(g.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) Finish(b);
                c.gameObjectRef.componentList.Remove(c);
                c.destroyedFlag = true;
            }
            else obj.destroyedFlag = true;
        }
        static void Finish(MonoBehaviour b)
        {
            if (b.destroyedFlag) return;
            Sleep(b);
            if (b.didAwake) Send(b, "OnDestroy", null);
        }

        static void LoadScene()
        {
            var name = pendingScene;
            var op = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (var g in objects.ToArray()) if (g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            Application.loadedLevelName = name;
            if (op != null) op.isDone = true;
            SceneManagement.SceneManager.Loaded(name);
        }

        // Instantiate: copies the hierarchy and its components, pointing references inside it at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.Copy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray()) CopyFields(c, typeof(Component), map);
            if (root.activeInHierarchy) Walk(root, true);
            return (Object)map[original];
        }
        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeFlag = s.activeFlag };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s.componentList)
            {
                if (c is Transform) continue;
                var n = (Component)c.Copy();
                n.gameObjectRef = g;
                g.componentList.Add(n);
                map[c] = n;
                if (n is MonoBehaviour b) { b.didAwake = b.didStart = b.didEnable = false; behaviours.Add(b); }
            }
            foreach (var t in s.transform.childList)
            {
                var child = CopyTree(t.gameObject, map).transform;
                child.parentRef = g.transform;
                g.transform.childList.Add(child);
            }
            return g;
        }
        static void CopyFields(object o, Type stop, Dictionary<object, object> map)
        {
            for (var t = o.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(o, Remap(f.GetValue(o), map));
        }
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var n)) return n;
            if (v is Object) return v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                map[v] = copy;
                if (!a.GetType().GetElementType().IsPrimitive)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var x in (IList)v) list.Add(Remap(x, map));
                return list;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || v is IEnumerable) return v;
            var copyObj = memberwiseClone.Invoke(v, null);
            map[v] = copyObj;
            CopyFields(copyObj, typeof(object), map);
            return copyObj;
        }
    }
}
