// Stand-in for the game engine (UnityEngine): the members the scripts use, with the engine's life
// cycle (Awake, OnEnable, Start, Update, OnDestroy), prefabs, Instantiate, Invoke, Destroy, the
// Transform hierarchy, Random, Time, Resources placeholders, PlayerPrefs and Social. No renderer and
// no audio device: Host is the host's side, which runs frames and prints what would be seen or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>The host's side: runs frames, keeps the scene's roots, prints log, ad and sound lines.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(float time, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        static readonly List<(float time, Object obj)> destroys = new List<(float, Object)>();
        internal static bool loading;

        /// <summary>Where log, ad and sound lines go.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static void Print(string line) { Output?.Invoke(line); }

        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Objects made until EndScene get no life cycle calls, as in a scene being loaded.</summary>
        public static void BeginScene() { loading = true; }

        public static void EndScene()
        {
            loading = false;
            foreach (var go in roots.ToArray()) Activate(go);
        }

        /// <summary>Takes a root out of the scene: a prefab, whose components run only in clones.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Destroys every object of the scene, as when another scene is loaded.</summary>
        public static void Clear()
        {
            foreach (var go in roots.ToArray()) Object.DestroyNow(go);
            invokes.Clear();
            destroys.Clear();
        }

        /// <summary>Runs one frame, advancing game time by dt seconds.</summary>
        public static void Frame(float dt)
        {
            Time.time += dt;
            var all = new List<MonoBehaviour>();
            foreach (var go in roots.ToArray()) Collect(go, all);
            foreach (var b in all)
                if (!b.started && b.Live) { b.started = true; b.Call("Start"); }
            foreach (var b in all)
                if (b.started && b.Live) b.Call("Update");
            while (true)
            {
                int i = invokes.FindIndex(x => x.time <= Time.time);
                if (i < 0) break;
                var inv = invokes[i];
                invokes.RemoveAt(i);
                if (!inv.target.destroyed) inv.target.Call(inv.method);
            }
            foreach (var d in destroys.Where(x => x.time <= Time.time).ToArray())
            {
                destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        static void Collect(GameObject go, List<MonoBehaviour> all)
        {
            if (!go.activeInHierarchy) return;
            all.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (var c in go.transform.children.ToArray()) Collect(c.gameObject, all);
        }

        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!c.awoken) { c.awoken = true; c.Call("Awake"); }
                if (c.enabled && go.activeInHierarchy) c.Call("OnEnable");
            }
            foreach (var t in go.transform.children.ToArray()) Activate(t.gameObject);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add((Time.time + delay, target, method));
            invokes.Sort((a, b) => a.time.CompareTo(b.time));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(x => ReferenceEquals(x.target, target) && x.method == method); }

        internal static void AddDestroy(Object obj, float delay) { destroys.Add((Time.time + delay, obj)); }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in the engine, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Clones a GameObject with its children and components; references that pointed
        /// into the original point to the clone's own objects. The clone is a root of the scene.</summary>
        public static Object Instantiate(Object original)
        {
            var src = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var clone = Clone(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            clone.Register();
            Host.Activate(clone);
            return clone;
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name exactly, whereas Unity's Instantiate appends
            // "(Clone)" to it.
            var go = new GameObject(src.name, false);
            go.m_Active = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localRotation = src.transform.localRotation;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cc = Clone(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>Copies what the engine would serialize: public fields of plain values, engine
        /// objects, and arrays or lists of those.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // Only public fields are copied here, while Unity also copies private fields marked
            // SerializeField and the fields of Serializable classes held by a component.
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(src);
                    if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft))
                        f.SetValue(dst, Remap(v, map));
                    else if (ft.IsArray && v != null)
                    {
                        var a = (Array)v;
                        var n = Array.CreateInstance(ft.GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                        f.SetValue(dst, n);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v != null)
                    {
                        var n = (IList)Activator.CreateInstance(ft);
                        foreach (var e in (IList)v) n.Add(Remap(e, map));
                        f.SetValue(dst, n);
                    }
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            return v is Object o && map.TryGetValue(o, out var n) ? n : v;
        }

        /// <summary>
        /// The object is destroyed within this call, and its OnDestroy runs at once. Unity's
        /// Destroy waits until the current frame's Update loop is over.
        /// </summary>
        public static void Destroy(Object obj) { DestroyNow(obj); }

        public static void Destroy(Object obj, float t) { Host.AddDestroy(obj, t); }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            // Takes only GameObjects, whereas Unity's Destroy can also remove a single component
            // from its object.
            var go = (GameObject)obj;
            foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
                if (c.awoken) c.Call("OnDestroy");
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.Detach();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool prefab;
        public readonly Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (register) Register();
        }

        internal void Register() { Host.roots.Add(this); }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || destroyed) return false;
                var p = transform.parent;
                return p == null ? !prefab : p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Turning an object off calls no OnDisable, which Unity would call. Turning it back on
        /// runs OnEnable again through Host.Activate.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (!was) Host.Activate(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy && !Host.loading)
            {
                m.awoken = true;
                m.Call("Awake");
                m.Call("OnEnable");
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        /// <summary>Calls a method by name, public or not, as the engine does for its messages.</summary>
        internal void Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            try { m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Host.Print("Exception: " + e.InnerException); }
        }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return m_Parent; } }

        public Vector3 position
        {
            // The parent's rotation and scale play no part: the world position is the sum of local
            // positions up the chain. In Unity each parent also rotates and scales the position.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child by name, or null.</summary>
        public Transform FindChild(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }

        List<Transform> Siblings { get { return m_Parent == null ? Host.roots.Select(g => g.transform).ToList() : m_Parent.children; } }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent.children.Insert(Math.Min(index, m_Parent.children.Count), this);
            }
            else
            {
                Host.roots.Remove(gameObject);
                Host.roots.Insert(Math.Min(index, Host.roots.Count), gameObject);
            }
        }

        /// <summary>
        /// The local position is kept, so the world position shifts with the new parent. Unity's
        /// SetParent by default keeps the world position and changes the local one.
        /// </summary>
        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            Detach();
            m_Parent = p;
            if (p == null) Host.roots.Add(gameObject);
            else p.children.Add(this);
            if (!was) Host.Activate(gameObject);
        }

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Host.roots.Remove(gameObject);
            m_Parent = null;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    }

    public struct Quaternion
    {
        public float w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }

        /// <summary>
        /// All four channels must match exactly, whereas Unity's Color equality allows for tiny
        /// float differences.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>The maximum is included.</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        public static float value { get { return (float)rng.NextDouble(); } }
    }

    /// <summary>The languages that the scripts tell apart; any other is Unknown.</summary>
    public enum SystemLanguage { Japanese, Korean, Unknown }

    public static class Application
    {
        /// <summary>The language of the machine's UI culture (LANG on Linux).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    /// <summary>Game time, advanced by Host.Frame.</summary>
    public static class Time
    {
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("Log: " + message); }

        public static void LogError(object message) { Host.Print("Error: " + message); }
    }

    /// <summary>The art is missing: every load is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        /// <summary>
        /// This never gives null, whereas Unity's Resources.Load gives null for a path with no
        /// asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class AudioClip : Object { }

    /// <summary>Plays nothing: prints the clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { Host.Print("Sound: " + (clip == null ? "" : clip.name)); }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>Nothing is stored on this device, and the scripts write no key.</summary>
    public static class PlayerPrefs
    {
        public static bool HasKey(string key) { return false; }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
