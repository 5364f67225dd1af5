// Stand-in for the part of the Unity engine that the game's scripts call (UnityEngine, UnityEngine.UI,
// UnityEngine.Networking, and the namespaces TMPro and UnityEngine.SceneManagement, which are only
// imported). It renders nothing and simulates no physics. It runs frames at a fixed step of 1/60 s of
// game time, calls Awake, Start and Update, invokes and coroutines as Unity does, and keeps objects,
// transforms, saved preferences and the data folders. EngineHost is the host's side: it resets the
// engine, runs frames, taps the screen and collects the exceptions that scripts throw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const double FrameTime = 1.0 / 60;
        public static readonly List<Exception> Errors = new List<Exception>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static int frame;
        internal static double time;
        internal static bool inFrame, endOfFrame, tap, tapNext;
        static long order;

        class Pending { public double due; public int frame; public long order; public MonoBehaviour target; public string method; public Action action; }

        /// <summary>Clears the engine and points its folders at dataPath and persistentDataPath.</summary>
        public static void Reset(string dataPath, string persistentDataPath, string temporaryCachePath)
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pending.Clear(); toDestroy.Clear(); Errors.Clear();
            frame = 0; time = 0; order = 0; inFrame = endOfFrame = tap = tapNext = false;
            Time.timeScale = 1;
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.temporaryCachePath = temporaryCachePath;
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(temporaryCachePath);
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Load();
            RenderTexture.active = null;
            UnityEngine.Android.Permission.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            AppLovin.Reset();
            StartApp.AdSdk.Reset();
        }

        /// <summary>A tap on the screen, seen by Input in the next frame.</summary>
        public static void Tap() { tapNext = true; }

        public static void Run(double seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) RunFrame();
        }

        public static void RunFrame()
        {
            frame++;
            time += FrameTime * Time.timeScale;
            inFrame = true;
            tap = tapNext;
            tapNext = false;
            // Of the per-frame messages, only Start and Update are sent; FixedUpdate, LateUpdate
            // and OnEnable, which Unity also calls, never run here.
            foreach (var b in behaviours.ToArray())
                if (b.Runs && !b.started) { b.started = true; b.Message("Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.Runs && b.started) b.Message("Update");
            foreach (var p in pending.Where(p => p.due <= time + 1e-9 && p.frame < frame).OrderBy(p => p.due).ThenBy(p => p.order).ToList())
            {
                pending.Remove(p);
                if (p.action != null) Guard(p.action);
                else if (p.target) p.target.Message(p.method);
            }
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) c.Step();
            endOfFrame = true;
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && frame >= c.endFrame) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var go in toDestroy.ToArray()) go.DestroyNow();
            toDestroy.Clear();
            inFrame = endOfFrame = tap = false;
        }

        /// <summary>Runs a script's code as Unity does: an exception is printed and the frame goes on.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Console.WriteLine(e);
            }
        }

        internal static void Later(double seconds, Action action) =>
            pending.Add(new Pending { due = time + seconds, frame = frame, order = order++, action = action });

        internal static void Invoke(MonoBehaviour target, string method, double seconds) =>
            pending.Add(new Pending { due = time + seconds, frame = frame, order = order++, target = target, method = method });

        internal static void CancelInvoke(MonoBehaviour target) => pending.RemoveAll(p => p.target == (object)target);

        internal static void Destroy(GameObject go) { if (!toDestroy.Contains(go)) toDestroy.Add(go); }

        internal static void Awake(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken) { b.awoken = true; b.Message("Awake"); }
            foreach (var child in go.transform.children.ToArray()) Awake(child.gameObject);
        }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Only a GameObject can be copied here, and any other argument fails the cast. Unity also
        /// clones a component's whole object and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(object)Cloner.Copy((GameObject)(object)original);

        /// <summary>
        /// A component or other object is only flagged, at once, and stays in its object's list, so
        /// GetComponent still returns it even though it compares equal to null. Unity removes a
        /// destroyed component at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && go) EngineHost.Destroy(go);
            else if (obj) obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go && go) go.DestroyNow();
            else if (obj) obj.destroyed = true;
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components' values; references inside it point at the copies.</summary>
    static class Cloner
    {
        public static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Transform t) ((Transform)pair.Value).CopyLayout(t);
            if (copy.activeSelf) EngineHost.Awake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.activeState = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            if (parent != null) go.transform.Attach(parent);
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is UnityEventBase e) return e.Copy();
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeState = true;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            EngineHost.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeState;
        public bool activeInHierarchy => activeState && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activation only sends Awake to scripts not yet awoken; Unity also sends OnEnable and
        /// OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeState == value) return;
            activeState = value;
            if (activeInHierarchy) EngineHost.Awake(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour b && activeInHierarchy) { b.awoken = true; b.Message("Awake"); }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Matches the whole name only, while Unity reads a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// A tag that was never defined gives an empty array here, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        /// <summary>Calls the named method, of any access, on each script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A message that no script answers is dropped silently; Unity's SendMessage, by
            // default, logs an error when there is no receiver.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Message(methodName, value);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            transform.Attach(null);
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
            EngineHost.objects.Remove(this);
            EngineHost.behaviours.RemoveAll(b => b.gameObject == (object)this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: turning it off only keeps Start and Update from running, with no
        /// OnDisable or OnEnable as in Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        internal bool Runs => !destroyed && enabled && gameObject.activeInHierarchy;

        internal void Message(string method, params object[] args)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m != null) { EngineHost.Guard(() => m.Invoke(this, args)); return; }
            }
        }

        public void Invoke(string methodName, float time) => EngineHost.Invoke(this, methodName, time);
        public void CancelInvoke() => EngineHost.CancelInvoke(this);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;
        public bool isDone => EngineHost.frame >= doneFrame;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool done;
        int yieldFrame;
        internal int endFrame;
        double due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            // Only a destroyed owner ends a coroutine here. In Unity, deactivating the owner's
            // GameObject also stops it, while here it keeps running.
            if (!owner) { done = true; return false; }
            if (EngineHost.frame <= yieldFrame || wait is WaitForEndOfFrame) return false;
            if (wait is WaitForSeconds) return due <= EngineHost.time + 1e-9;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is Coroutine c) return c.done;
            return true;
        }

        internal void Step()
        {
            while (!done)
            {
                bool more = false, failed = true;
                EngineHost.Guard(() => { more = stack.Peek().MoveNext(); failed = false; });
                if (failed) done = true;
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                if (stack.Peek().Current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = stack.Peek().Current;
                yieldFrame = EngineHost.frame;
                endFrame = EngineHost.inFrame && !EngineHost.endOfFrame ? EngineHost.frame : EngineHost.frame + 1;
                if (wait is WaitForSeconds w) due = EngineHost.time + w.seconds;
                return;
            }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A root object reports 0 here, where Unity gives its index among the scene's roots;
        /// likewise, SetAsLastSibling does nothing to a root.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        public void SetAsLastSibling() { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Add(this); } }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
            }
            if (gameObject.activeInHierarchy) EngineHost.Awake(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        internal virtual void CopyLayout(Transform from)
        {
            localPosition = from.localPosition; localScale = from.localScale; localRotation = from.localRotation;
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Three independent fields here. Unity derives offsetMin and offsetMax from the anchors,
        /// anchoredPosition and sizeDelta, so setting one changes the others, which never happens
        /// in this stub.
        /// </summary>
        public Vector2 sizeDelta, offsetMin, offsetMax;
        /// <summary>
        /// Always centred and sized by sizeDelta alone, so sizeDelta (1000, 1200) gives x -500, y
        /// -600, width 1000, height 1200; Unity's rect also depends on the anchors and the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal override void CopyLayout(Transform from)
        {
            base.CopyLayout(from);
            var r = (RectTransform)from;
            sizeDelta = r.sizeDelta; offsetMin = r.offsetMin; offsetMax = r.offsetMax;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>
        /// Compares each part exactly, while Unity's operator treats vectors closer than about 1e-5
        /// as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotation by z, then x, then y degrees, as Unity orders them.</summary>
        public static Quaternion Euler(Vector3 e)
        {
            Quaternion Axis(float deg, float ax, float ay, float az)
            {
                double h = deg * Math.PI / 360;
                float s = (float)Math.Sin(h);
                return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
            }
            return Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Time
    {
        public static int frameCount => EngineHost.frame;
        /// <summary>
        /// Game time taken from the frame count, so 120 frames give 2 s whatever timeScale is;
        /// Unity's value is the real clock since start.
        /// </summary>
        public static float realtimeSinceStartup => (float)(EngineHost.frame * EngineHost.FrameTime);
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.tap;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable so that the host chooses the size; in Unity both are read-only and come from
        /// the display.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string temporaryCachePath { get; set; }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// Stored but unused: frames still advance by the fixed 1/60 s step.
        /// </summary>
        public static int targetFrameRate { get; set; }
        internal static bool online => internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>Kept in a file in persistentDataPath, so that the next start reads what this one saved.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (System.IO.File.Exists(File))
                foreach (var line in System.IO.File.ReadAllLines(File))
                    values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
        }

        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Every SetInt rewrites the whole file at once, where Unity keeps changes in memory
            // until Save or quit.
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>An asset named after the file Resources/path.* in the data folder, else null.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // The asset is an empty object that carries only the file's name. Loading "Skins/Blue"
            // from Resources/Skins/Blue.png gives an object named Blue, whereas Unity reads the
            // file's contents.
            return file == null ? null : new T { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The size and depth are ignored, and the texture holds nothing.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Texture2D : Texture
    {
        readonly int width, height;
        readonly Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>Nothing is rendered, so the screen it reads is blank. As in Unity, a rectangle that leaves the screen or the texture is an error.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            if (source.x < 0 || source.y < 0 || source.x + source.width > Screen.width || source.y + source.height > Screen.height
                || destX + source.width > width || destY + source.height > height)
                throw new ArgumentException("Trying to read pixel out of bounds");
        }
        public void Apply() { }

        public byte[] EncodeToJPG(int quality)
        {
            var data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                data[i * 4] = pixels[i].r; data[i * 4 + 1] = pixels[i].g; data[i * 4 + 2] = pixels[i].b; data[i * 4 + 3] = pixels[i].a;
            }
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        /// <summary>
        /// Ignores whether the camera is enabled, which Unity's Camera.main requires.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Neither method plays anything, and PlayDelayed ignores its delay.
        /// </summary>
        public void Play() { }
        public void PlayDelayed(float delay) { }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }

    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public RigidbodyType2D bodyType;
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
    public class PolygonCollider2D : Collider2D { }
    public class CapsuleCollider2D : Collider2D { }
    public class DistanceJoint2D : Behaviour { public float distance = 1; }
    public class MeshFilter : Component { }
    public class MeshRenderer : Component { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();

        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>(calls);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }
    public class Text : Behaviour { public string text = ""; }
    public class ScrollRect : Behaviour { public RectTransform content; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>Setting a new value calls onValueChanged, as Unity's slider does.</summary>
        public float value
        {
            get => current;
            // No clamping here: Unity keeps the value between minValue and maxValue, 0 and 1 by
            // default, while this stub stores and sends any number.
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>Connects nowhere: done on the next frame, with a connection error while the device is offline.</summary>
    public class UnityWebRequest : IDisposable
    {
        public string url, error;
        public UnityWebRequest(string url) { this.url = url; }
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            EngineHost.Later(0, () => error = Application.online ? null : "Cannot connect to destination host");
            return new UnityWebRequestAsyncOperation { doneFrame = EngineHost.frame + 1 };
        }
    }
}

namespace UnityEngine
{
    /// <summary>Reads a file:// address.</summary>
    public class WWW
    {
        public readonly string text;
        /// <summary>
        /// Reads the whole file synchronously in the constructor, whereas Unity's WWW loads over
        /// later frames and has to be waited on.
        /// </summary>
        public WWW(string url) { text = File.ReadAllText(new Uri(url).LocalPath); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace TMPro
{
    /// <summary>
    /// Derives from UI.Text here, while the real TextMeshProUGUI derives from TMP_Text, not from
    /// UI.Text.
    /// </summary>
    public class TextMeshProUGUI : UnityEngine.UI.Text { }
}
