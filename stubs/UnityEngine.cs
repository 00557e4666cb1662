// Stand-in for the Unity engine (UnityEngine, UnityEngine.Networking): only what the plug-in uses,
// written from its callers. No renderer: textures, sprites and meshes are plain data, and world
// positions only add up the local positions of the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal bool destroyed;

        public string name { get; set; } = "";

        public Object() { live.Add(this); }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override string ToString() => name;

        // The scene's objects: components on active scene GameObjects, and those GameObjects.
        public static Object[] FindObjectsOfType(Type type) =>
            Found(type, live.Where(o => (o is Component c ? c.gameObject : o as GameObject) is GameObject g && g.inScene && g.activeInHierarchy));

        // Every live object of the type, assets and inactive objects included.
        public static Object[] FindObjectsOfTypeAll(Type type) => Found(type, live);

        static Object[] Found(Type type, IEnumerable<Object> from)
        {
            var found = from.Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            found.CopyTo(array, 0);
            return (Object[])array;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = original.CloneInto(map, null);
            clone.name = original.name + "(Clone)";
            clone.lenient = original.Lenient;
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            // References inside the copied hierarchy point at the copies, as in the engine.
            foreach (var copy in map.Values.OfType<Component>())
                for (var t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(copy, mapped);
                        else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                        {
                            var remapped = (Object[])array.Clone();
                            for (int i = 0; i < remapped.Length; i++)
                                if (remapped[i] != null && map.TryGetValue(remapped[i], out var m)) remapped[i] = m;
                            f.SetValue(copy, remapped);
                        }
                    }
            return clone;
        }

        // Removes at once; components hear OnDisable, then OnDestroy.
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            var components = obj is GameObject g ? g.GetComponentsInChildren<Component>(true) : new[] { (Component)obj };
            foreach (var c in components)
            {
                c.Call("OnDisable");
                c.Call("OnDestroy");
            }
            foreach (var c in components)
            {
                c.destroyed = true;
                live.Remove(c);
                c.gameObject.components.Remove(c);
            }
            if (obj is GameObject go)
            {
                foreach (var t in new[] { go.transform }.Concat(go.transform.Descendants()))
                {
                    t.gameObject.destroyed = true;
                    live.Remove(t.gameObject);
                }
                go.transform.SetParent(null, false);
            }
        }

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, lenient;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        internal bool inScene => !root.asset;
        // Shipped content (assets, their children and clones) has whatever the code asks of it.
        internal bool Lenient => root.lenient;

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the components
        /// when the object's active state in the hierarchy changes.
        /// </summary>
        public void SetActive(bool value) => active = value;

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Only Awake runs here; Unity also calls OnEnable on an active, enabled component.
            var component = Attach(new T());
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            var found = components.OfType<T>().FirstOrDefault();
            // On shipped content a missing non-abstract component is created and returned in this
            // stub, unlike Unity, which returns null.
            if (found == null && Lenient && !typeof(T).IsAbstract) found = Attach((T)Activator.CreateInstance(typeof(T)));
            return found;
        }

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>() where T : Component =>
            components.OfType<T>().FirstOrDefault() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component =>
            new[] { transform }.Concat(transform.Descendants())
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public static GameObject Find(string name) =>
            live.OfType<GameObject>().FirstOrDefault(g => g.name == name && g.inScene && g.activeInHierarchy);

        internal GameObject CloneInto(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name) { active = active };
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.MemberwiseCloneComponent();
                live.Add(copy);
                map[c] = clone.Attach(copy);
            }
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            clone.transform.SetParent(parent, false);
            foreach (Transform child in transform) child.gameObject.CloneInto(map, clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();
        internal object MemberwiseCloneComponent() => MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public int childCount => children.Count;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) localPosition = parent == null ? world : world - parent.position;
        }

        /// <summary>
        /// On shipped content an index past the end adds empty children named "Child" plus a count
        /// until it exists, unlike Unity, which throws for an out-of-range index.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (gameObject.Lenient && childCount <= index) new GameObject("Child" + childCount).transform.SetParent(this, false);
            return children[index];
        }

        public Transform FindChild(string name)
        {
            var found = children.FirstOrDefault(c => c.gameObject.name == name);
            // On shipped content a missing name creates and returns a new empty child in this
            // stub, unlike Unity, which returns null.
            if (found == null && gameObject.Lenient) (found = new GameObject(name).transform).SetParent(this, false);
            return found;
        }

        internal IEnumerable<Transform> Descendants() => children.ToArray().SelectMany(c => new[] { c }.Concat(c.Descendants()));

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c)
        {
            byte B(float v) => (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
            return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        }
    }

    public static class ColorUtility
    {
        // '#' and 3, 4, 6 or 8 hex digits; anything else fails with a cleared colour.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Unity also accepts colour names such as "red"; this stub rejects anything without a
            // leading '#'.
            var hex = htmlString != null && htmlString.StartsWith("#") ? htmlString.Substring(1) : null;
            if (hex == null || !new[] { 3, 4, 6, 8 }.Contains(hex.Length) || !hex.All(Uri.IsHexDigit)) return false;
            if (hex.Length <= 4) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
            if (hex.Length == 6) hex += "FF";
            byte P(int i) => Convert.ToByte(hex.Substring(i * 2, 2), 16);
            color = new Color32(P(0), P(1), P(2), P(3));
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
    }

    public enum TextureFormat { RGBA32, DXT5 }
    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mip chain arguments are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Does nothing in this stub; Unity uploads the texture's pixel changes to the graphics
        /// card.
        /// </summary>
        public void Apply() { }
    }

    public static class ImageConversion
    {
        // Reads a PNG's size from its header and resizes the texture to it.
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            // Only PNG is recognized and only its size is read, so JPG data returns false and no
            // pixels are kept, unlike Unity, which decodes both formats.
            var signature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
            int Int(int at) => (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
            tex.width = Int(16);
            tex.height = Int(20);
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Mesh : Object { }
    public class RuntimeAnimatorController : Object { }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    // The game's shipped content is not here: each path gives one asset, made on first load.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object => (T)Asset(assets, path, path.Split('/').Last(), typeof(T));

        internal static Object Asset(Dictionary<string, Object> store, string key, string name, Type type)
        {
            if (!store.TryGetValue(key, out var asset))
            {
                asset = type == typeof(GameObject) ? new GameObject(name) { asset = true, lenient = true }
                    : type == typeof(Texture2D) ? new Texture2D(0, 0, TextureFormat.RGBA32, false)
                    : (Object)Activator.CreateInstance(type);
                asset.name = name;
                store[key] = asset;
            }
            return asset;
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The bytes are ignored and an empty bundle always comes back, unlike Unity, which returns
        /// null for data it cannot load.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle();

        /// <summary>
        /// A name not in the bundle creates a new asset here, unlike Unity, which returns null.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object =>
            (T)Resources.Asset(assets, name, System.IO.Path.GetFileNameWithoutExtension(name), typeof(T));
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        // False until the host side makes this game the server.
        public static bool active { get; set; }
    }
}
