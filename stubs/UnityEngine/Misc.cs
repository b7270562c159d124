// Stand-in for the rest of the Unity engine core the game's scripts call: logging, application paths, screen and
// input state, assets (TextAsset, Sprite, Texture2D, Material, AudioClip) as blank placeholders, Resources.Load from
// the copied src/Resources folder, renderers, colliders, animators and particles that hold their state and draw
// nothing, the legacy WWW (no network here: it fails), the inspector attributes, and JsonUtility, which follows
// Unity's rules (public fields and [SerializeField] private fields; no properties, no dictionaries) by handing on
// to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Standin;

namespace UnityEngine
{
    /// <summary>
    /// Writes to standard output with a Warning:, Error: or Exception: prefix and ignores the
    /// context object, while Unity writes to its own log and console, where the context selects the
    /// object.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Settable here; in Unity it is read-only and reports whether this is a development build.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>
        /// Taken from PERSISTENT_DATA_PATH or else a folder in the temp directory, created on first
        /// use; Unity picks a per-user folder for each platform.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                    {
                        dataPath = Path.Combine(Path.GetTempPath(), "game-persistent-data");
                    }
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        /// <summary>
        /// Fixed here, whatever the machine; Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string loadedLevelName { get { return Engine.ActiveScene; } }

        /// <summary>Set when a script asks to quit; the host ends after the frame.</summary>
        public static bool QuitRequested { get; private set; }

        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void LoadLevel(int index) { Engine.RequestScene(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestScene(index); }
        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>
        /// Logs and sets QuitRequested; Unity shuts the player down.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        /// <summary>
        /// A fixed list of three modes, built anew on each call; Unity lists the modes the display
        /// supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1024, height = 768, refreshRate = 60 },
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323
    }

    /// <summary>Keys and the pointer, as the host feeds them from typed commands.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static int downFrame = -1;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>The host presses a key; GetKeyDown sees it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (downFrame != Time.frameCount + 1)
            {
                down.Clear();
            }
            downFrame = Time.frameCount + 1;
            down.Add(key);
        }

        public static bool GetKeyDown(KeyCode key) { return downFrame == Time.frameCount && down.Contains(key); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class TextAsset : Object
    {
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
        public override string ToString() { return text; }
    }

    /// <summary>Reads what the game keeps in src/Resources, copied beside the program.</summary>
    public static class Resources
    {
        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// Takes the first file in the folder named as the path plus any extension and always wraps
        /// its text in a TextAsset; Unity gives the asset in its imported type, such as a sprite or
        /// texture.
        /// </summary>
        public static Object Load(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        /// <summary>
        /// Only T of TextAsset or Object can succeed here, since Load gives TextAssets; in Unity a
        /// sprite, texture or other asset type loads too.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>A blank placeholder: nothing is drawn here.</summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// ReadPixels and Apply do nothing here; Unity copies pixels from the screen and uploads
        /// them to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Reports true for any non-empty bytes and keeps the size, decoding nothing; Unity decodes
        /// PNG or JPG data, resizes the texture and returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored here.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "Sprite" : texture.name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
        public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing here: it keeps the clip last played and a one-shot logs a line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Replaces clip, which Unity's PlayOneShot leaves as it is.
        /// </summary>
        public void PlayOneShot(AudioClip one)
        {
            clip = one;
            Debug.Log("Sound: " + one.name + " played (nothing is heard here)");
        }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material { name = name + " (Instance)" }); }
            set { ownMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Vector2 point;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    /// <summary>Hits the first active 2D collider whose object sits at the point (within its circle or box).</summary>
    public static class Physics2D
    {
        /// <summary>
        /// Only tests whether origin lies inside a collider; direction and distance are ignored,
        /// where Unity casts along the direction up to the distance.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (var collider in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                var center = (Vector2)collider.transform.position;
                var circle = collider as CircleCollider2D;
                var box = collider as BoxCollider2D;
                var scale = collider.transform.lossyScale;
                var hit = circle != null
                    ? (origin - center).magnitude <= circle.radius * Mathf.Max(scale.x, scale.y)
                    : box != null && Mathf.Abs(origin.x - center.x) <= box.size.x * scale.x / 2 && Mathf.Abs(origin.y - center.y) <= box.size.y * scale.y / 2;
                if (hit)
                {
                    return new RaycastHit2D { collider = collider, point = origin };
                }
            }
            return new RaycastHit2D();
        }
    }

    /// <summary>The world and the screen share one scale here: a world unit is one pixel from the screen's centre.</summary>
    public class Camera : Behaviour
    {
        private static Camera found;

        /// <summary>The camera tagged MainCamera; kept until it is gone, disabled or retagged, as Unity caches it.</summary>
        public static Camera main
        {
            get
            {
                if (found == null || !found.isActiveAndEnabled || !found.CompareTag("MainCamera"))
                {
                    // With no camera tagged MainCamera this falls back to any camera; Unity gives
                    // null then.
                    found = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? Object.FindObjectOfType<Camera>();
                }
                return found;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        private float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3(pos.x + (p.x - Screen.width / 2f) * UnitsPerPixel, pos.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3((p.x - pos.x) / UnitsPerPixel + Screen.width / 2f, (p.y - pos.y) / UnitsPerPixel + Screen.height / 2f, p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public string CurrentState { get; private set; }

        public void Play(string stateName) { CurrentState = stateName; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetInteger(string name, int value) { integers[name] = value; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play(string name) { isPlaying = true; return true; }
        public bool Play() { isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    /// <summary>The legacy download object. No network is reached here: a remote address fails; a file:// one is read.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            const string filePrefix = "file://";
            try
            {
                if (url != null && url.StartsWith(filePrefix))
                {
                    bytes = File.ReadAllBytes(url.Substring(filePrefix.Length).TrimStart('/').Insert(0, "/"));
                }
                else
                {
                    error = "Cannot connect to destination host";
                }
            }
            catch (IOException e)
            {
                error = e.Message;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public override bool keepWaiting { get { return false; } }

        /// <summary>
        /// Always a 1×1 texture here, whatever the bytes; Unity decodes the downloaded image.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(1, 1);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute() { }
        public MultilineAttribute(int lines) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        /// <summary>Unity's rules: public fields and [SerializeField] private fields, never properties or dictionaries.</summary>
        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                var type = ((FieldInfo)member).FieldType;
                if (type.IsArray || (type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute))))
                {
                    property.ValueProvider = new ByValue(property.ValueProvider, type);
                }
                return property;
            }
        }

        /// <summary>Unity writes arrays and serializable classes by value: a null one is written empty.</summary>
        private class ByValue : IValueProvider
        {
            private readonly IValueProvider field;
            private readonly Type type;

            public ByValue(IValueProvider field, Type type)
            {
                this.field = field;
                this.type = type;
            }

            public object GetValue(object target)
            {
                return field.GetValue(target) ?? (type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }

            public void SetValue(object target, object value)
            {
                field.SetValue(target, value);
            }
        }
    }
}
