// Stand-in for the Unity engine (UnityEngine and UnityEngine.SceneManagement), which is not on this
// machine. Nothing renders: it holds the members that the game's scripts call, with the engine behaviour
// that they rely on, and a frame loop (Engine) that the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Clone(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Clone(original, parent);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original, null);
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            foreach (var pair in map)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.parent = parent;
            Engine.AwakeAll();
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            // Here every copied object, children included, gets "(Clone)" added to its name; Unity
            // adds it only to the root of the copy and keeps the children's names.
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        // Public fields are copied; references into the original point into the copy.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                // Only public fields are copied, so private fields keep their defaults in the
                // copy; Unity also copies private fields marked SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    f.SetValue(to, value);
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only game objects are handled: for a component, g is null and the loop below throws,
            // whereas Unity removes just that component.
            GameObject g = obj as GameObject;
            if (t > 0)
            {
                Engine.destroys.Add((g, Time.time + t));
                return;
            }
            // With no delay the object goes at once; Unity destroys it after the current Update
            // loop, so code later in the frame can still see it there.
            foreach (Transform child in g.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
            g.transform.parent = null;
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(g);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform, whereas a new GameObject in Unity gets a
            // plain Transform.
            transform = (Transform)Add(new RectTransform());
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable message is sent, as Unity would send
        /// one.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// Awake does not run here but at the next AwakeAll, in a frame or an Instantiate; Unity
        /// runs it inside AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // Keeps the local values, as Instantiate with a parent does.
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position and changes the local one; this one
            // keeps localPosition, so the world position moves with the new parent.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        // Rotation is left out: nothing that a position is read from is rotated.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                Vector3 offset = parent == null ? value : value - parent.position;
                Vector3 s = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                localPosition = new Vector3(offset.x / s.x, offset.y / s.y, offset.z / s.z);
            }
        }

        public void Translate(Vector3 translation) => position = position + translation;
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.done |= c.owner == this);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>The frame loop that the host program drives, one call of Frame a frame.</summary>
    public static class Engine
    {
        public const float Step = 1f / 30f;
        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        internal static string pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static string SceneName { get; private set; }
        public static int LoadCount { get; private set; }
        /// <summary>True while a scene load or an Invoke waits.</summary>
        public static bool Busy => pendingScene != null || invokes.Any(i => !i.owner.destroyed);
        internal static event Action LateFrame;

        /// <summary>The scenes are built in code: the host registers a builder for each name.</summary>
        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Keeps a prefab out of the scene: it is neither started, updated nor found.</summary>
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            g.transform.children.ForEach(c => Prefab(c.gameObject));
            return g;
        }

        /// <summary>The components of type T on active objects, in the order they were made.</summary>
        public static List<T> All<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        public static void Frame()
        {
            frameCount++;
            Input.NextFrame();
            AwakeAll();
            foreach (MonoBehaviour mb in Behaviours().Where(mb => !mb.started))
            {
                if (Live(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours().Where(mb => mb.started))
            {
                if (Live(mb))
                {
                    Call(mb, "Update");
                }
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                {
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine c in coroutines.Where(c => c.resumeAt <= Time.time).ToList())
            {
                Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
            LateFrame?.Invoke();
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (!d.obj.destroyed)
                {
                    Object.Destroy(d.obj);
                }
            }
            if (pendingScene != null)
            {
                Load();
            }
        }

        static void Load()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
            {
                Object.Destroy(g);
            }
            SceneName = scene;
            LoadCount++;
            builders[scene]();
            AwakeAll();
        }

        internal static void AwakeAll()
        {
            // Awake runs for every behaviour not yet woken, on inactive objects too; Unity waits
            // until the object becomes active.
            foreach (MonoBehaviour mb in Behaviours().Where(mb => !mb.awoken))
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        // A coroutine runs to its first yield at once, as in the engine, and ends with its object.
        static void Resume(Coroutine c)
        {
            // A coroutine ends here only when its owner is destroyed; in Unity, deactivating the
            // object also stops it.
            c.done |= c.owner.destroyed;
            if (c.done)
            {
                return;
            }
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            float wait = c.routine.Current is WaitForSeconds w ? w.seconds : Step / 2;
            c.resumeAt = Time.time + wait;
        }

        // Runs an engine message such as Start or Update; an exception is logged and the frame goes on.
        static void Call(MonoBehaviour mb, string name)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                methods[key] = m;
            }
            try
            {
                m?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float time => Engine.frameCount * Engine.Step;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float value => (float)random.NextDouble();
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws when min is greater than max, while Unity's Mathf.Clamp does not
        /// throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles { get; set; }
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { color = source.color; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        Material ownMaterial;
        public Material material => ownMaterial ??= new Material();
    }

    /// <summary>There is no audio device: Play writes a line that names the source's object.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public void Play() => Console.WriteLine("sound: " + name);
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>The nearest active circle collider that holds the point, scaled as its object.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            CircleCollider2D best = null;
            float bestDistance = float.MaxValue;
            foreach (CircleCollider2D c in Engine.All<CircleCollider2D>())
            {
                Vector3 center = c.transform.position;
                Vector3 scale = c.transform.lossyScale;
                float distance = (float)Math.Sqrt((point.x - center.x) * (point.x - center.x) + (point.y - center.y) * (point.y - center.y));
                if (distance <= c.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)) && distance < bestDistance)
                {
                    best = c;
                    bestDistance = distance;
                }
            }
            return best;
        }
    }

    /// <summary>A plain orthographic camera over a portrait screen of 1080 by 1920 pixels.</summary>
    public class Camera : Behaviour
    {
        public const float Width = 1080f, Height = 1920f;
        public float orthographicSize = 5f;
        /// <summary>
        /// This takes the first camera on an active object; Unity's main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();
        float UnitsPerPixel => 2f * orthographicSize / Height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Width / 2) * UnitsPerPixel, c.y + (p.y - Height / 2) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Width / 2, (w.y - c.y) / UnitsPerPixel + Height / 2, w.z - c.z);
        }
    }

    /// <summary>One finger, set by the host before each frame; Down and Up hold for one frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, wasHeld, down, up, tapped;

        public static void SetFinger(Vector3 position, bool isDown)
        {
            mousePosition = position;
            held = isDown;
        }

        /// <summary>A touch that begins and ends before the next frame: Down and Up come in the same frame.</summary>
        public static void Tap(Vector3 position)
        {
            mousePosition = position;
            tapped = true;
        }

        internal static void NextFrame()
        {
            down = held && !wasHeld || tapped;
            up = !held && wasHeld || tapped;
            wasHeld = held;
            tapped = false;
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Application
    {
        /// <summary>The folder in PERSISTENT_DATA_PATH when it is set, else one in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hex-word-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>Kept as key=value lines in prefs.txt under the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        /// <summary>
        /// Nothing is written until Save is called; Unity also saves the values when the
        /// application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        /// <summary>The text of Resources/NAME.json beside the program.</summary>
        public static Object Load(string path)
        {
            // A missing file throws here, where Unity returns null, and only .json text is read.
            return new TextAsset { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")) };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
