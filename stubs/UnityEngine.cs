// Stand-in for the Unity engine, written from the calls that src/ and example/ make: no renderer,
// just objects and components, frames with Awake/Start/Update, coroutines, a transform hierarchy,
// box raycasts and triggers, input, scenes, PlayerPrefs, Resources and audio timing.
// Engine is the host side that the example and the tests drive.
using System.Collections;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#pragma warning disable 660, 661

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> sceneBuilder;
        public static bool quit;
        public static readonly List<string> log = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<(Object obj, float time)> destroys = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static int frame;
        internal static bool mouseDown, mouseUp;
        internal static KeyCode? key;
        internal static string sceneName = "", pendingScene;
        static HashSet<(BoxCollider, BoxCollider)> touching = new();

        public static void Log(string line)
        {
            Console.WriteLine(line);
            log.Add(line);
        }

        /// <summary>Destroys every object and clears time, input, log and PlayerPrefs (for tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.Kill();
            destroys.Clear(); coroutines.Clear(); touching.Clear(); log.Clear();
            frame = 0; quit = false; key = null; mouseDown = mouseUp = false;
            sceneName = ""; pendingScene = null;
            PlayerPrefs.Clear();
        }

        public static void Mouse(bool down, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            if (down) mouseDown = true; else mouseUp = true;
        }

        public static void Key(KeyCode code) => key = code;

        /// <summary>Clicks the active, enabled UI button of that name, as the event system would.</summary>
        public static void Click(string name)
        {
            var button = objects.Where(g => g.name == name && g.activeInHierarchy)
                .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b && b.enabled);
            if (button == null) return;
            EventSystem.current.currentSelectedGameObject = button.gameObject;
            button.onClick?.Invoke();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) Frame();
        }

        /// <summary>One frame: Start, triggers, Update, coroutines, then destroys and a scene load.</summary>
        public static void Frame()
        {
            frame++;
            var all = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in all.Where(b => !b.started && Live(b)).ToList())
            {
                if (!b.awoken) b.Wake();
                b.started = true;
                b.Call("Start");
            }
            Triggers();
            // Only Start, triggers, Update and coroutine steps run in a frame; FixedUpdate,
            // LateUpdate, OnEnable and OnDisable are never sent, though Unity sends them.
            foreach (var b in all.Where(b => b.started && Live(b))) b.Call("Update");
            foreach (var c in coroutines.ToList()) if (coroutines.Contains(c)) c.Step();
            mouseDown = mouseUp = false;
            key = null;
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (d.obj) d.obj.Kill();
            }
            if (pendingScene != null) Load();
        }

        static bool Live(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        internal static List<BoxCollider> Colliders() => objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<BoxCollider>().Where(c => c.enabled).ToList();

        static void Triggers()
        {
            var cs = Colliders();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, b) = (cs[i].Bounds(), cs[j].Bounds());
                    // Unlike Unity, every pair of enabled box colliders is tested, with no trigger
                    // flag or Rigidbody needed, on world-aligned bounds, so turned boxes meet
                    // sooner; boxes that only share a face do not touch, and OnTriggerExit is
                    // never sent.
                    if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y
                        || a.min.z >= b.max.z || b.min.z >= a.max.z) continue;
                    var method = touching.Contains((cs[i], cs[j])) ? "OnTriggerStay" : "OnTriggerEnter";
                    now.Add((cs[i], cs[j]));
                    foreach (var m in cs[i].gameObject.components.OfType<MonoBehaviour>().ToList()) m.Call(method, cs[j]);
                    foreach (var m in cs[j].gameObject.components.OfType<MonoBehaviour>().ToList()) m.Call(method, cs[i]);
                }
            touching = now;
        }

        static void Load()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) g.Kill();
            sceneName = pendingScene;
            pendingScene = null;
            Log("Scene loaded: " + sceneName);
            sceneBuilder?.Invoke(sceneName);
        }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        /// <summary>Destroyed at the end of the frame, or once the delay has passed.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Unity keeps only root objects and warns on a child; here a child marks its whole root as
        /// kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.kept = true;

        public static T FindObjectOfType<T>() where T : Component => Engine.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        internal virtual void Kill() => destroyed = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept;
        /// <summary>
        /// Any string is accepted; Unity throws when a tag is set that is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Awake runs at once when the object is active, else before its first frame.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the flag changes: Unity would run Awake and OnEnable at once on activation, while
        /// here Awake waits for the next frame's start pass.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal override void Kill()
        {
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            // No OnDestroy is sent to the components here, unlike Unity.
            foreach (var c in components.ToList()) c.Kill();
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>Self first, then the children, active objects only.</summary>
        public T GetComponentInChildren<T>() where T : Component => !gameObject.activeInHierarchy ? null
            : GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            Call("Awake");
        }

        internal void Call(string method, params object[] args) => GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>Runs to the first yield at once; stops when this behaviour is destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        int frame;
        float time;

        internal void Step()
        {
            if (Engine.frame < frame || Time.time < time) return;
            // Only a destroyed owner ends a routine here; Unity also stops a behaviour's
            // coroutines when its object is deactivated.
            if (!owner || !routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            frame = Engine.frame + 1;
            time = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                // Only position and rotation are kept; Unity also changes localScale so that the
                // world scale stays the same.
                rotation = r;
            }
        }

        internal Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value
                : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        internal Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Transform GetChild(int index) => children[index];

        /// <summary>Finds a descendant by a path such as "a/b", inactive ones too.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/')) t = t?.children.FirstOrDefault(c => c.name == part);
            return t;
        }

        public void DetachChildren()
        {
            foreach (var child in children.ToList()) child.parent = null;
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 down => new(0, -1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public void Normalize()
        {
            var m = MathF.Sqrt(x * x + y * y + z * z);
            this = m > 1e-5f ? this * (1 / m) : zero;
        }
    }

    /// <summary>Left-handed like Unity's: Euler(0,90,0) turns +z into +x; Euler order z, x, y.</summary>
    internal struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis.Normalize();
            var (s, c) = MathF.SinCos(angle * MathF.PI / 360);
            return new(axis.x * s, axis.y * s, axis.z * s, c);
        }

        public static Quaternion Euler(Vector3 e) =>
            AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, new Vector3(0, 0, 1));

        public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new(r.x, r.y, r.z);
        }

        /// <summary>Angles in [0, 360) of the rotation Euler(x, y, z).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
        public static Color red => new(1, 0, 0, 1);
    }

    public struct Ray
    {
        internal Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>World-aligned bounds of the turned box.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            var r = transform.rotation;
            var c = transform.position;
            var (ax, ay, az) = (r * new Vector3(size.x / 2, 0, 0), r * new Vector3(0, size.y / 2, 0), r * new Vector3(0, 0, size.z / 2));
            var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return (c - e, c + e);
        }

        /// <summary>Distance along the ray to the box, or null for a miss or a ray that starts inside.</summary>
        internal float? Hit(Ray ray)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            var o = inverse * (ray.origin - transform.position);
            var d = inverse * ray.direction;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-6f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return null;
                    continue;
                }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near >= 0 && near <= far ? near : null;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        /// <summary>The nearest enabled box collider of an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            foreach (var c in Engine.Colliders())
            {
                var d = c.Hit(ray);
                if (d <= maxDistance)
                {
                    maxDistance = d.Value;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The button number is ignored: every button shares the one down flag and the one up flag.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => Engine.mouseDown;
        public static bool GetMouseButtonUp(int button) => Engine.mouseUp;
        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// A disabled Camera component still counts here; Unity's Camera.main takes only an enabled
        /// camera.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);

        /// <summary>Straight along the camera's forward; 100 pixels to one unit; (500, 500) on the axis.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var r = transform.rotation;
            // fieldOfView is not used, so all rays are parallel, while a Unity perspective camera
            // spreads them from its position.
            return new Ray(transform.position + r * new Vector3((pos.x - 500) / 100, (pos.y - 500) / 100, 0), r * new Vector3(0, 0, 1));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s whatever the real time; Unity measures each frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float smoothDeltaTime => deltaTime;
        public static float time => Engine.frame / 60f;
    }

    /// <summary>Kept in a small file beside the program.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "prefs.txt");
        static Dictionary<string, int> values;
        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Written to disk on every SetInt; Unity keeps changes in memory until Save or quit.
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Clear()
        {
            values = new();
            File.Delete(file);
        }
    }

    public static class Resources
    {
        /// <summary>The file under Resources/ beside the program; a WAV gives an AudioClip, anything else null.</summary>
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || Path.GetExtension(file) != ".wav") return null;
            var bytes = File.ReadAllBytes(file);
            return new AudioClip { name = Path.GetFileName(path), length = (bytes.Length - 44f) / BitConverter.ToInt32(bytes, 28) };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        float end = -1;

        public bool isPlaying => end >= 0 && (loop || Time.time < end);

        public void Play()
        {
            // Nothing is heard and volume is not used; Play only logs and sets the end time from
            // length over pitch.
            end = Time.time + clip.length / pitch;
            Engine.Log("Sound: " + clip.name);
        }

        public void Stop() => end = -1;
    }

    public class ParticleSystem : Component
    {
        public void Play() => Engine.Log("Particles: " + name);
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Behaviour { }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new(1, 1, 1, 1);
    }

    public class Animator : Behaviour { }

    public class ScriptableObject : Object { }

    public class HideInInspector : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        /// <summary>
        /// Draws nothing; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new() { name = Engine.sceneName };
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// Always present here; in Unity current is null while no EventSystem is in the scene.
        /// </summary>
        public static EventSystem current = new();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// A plain Action, so assigning replaces the handler; Unity's onClick is a UnityEvent that
        /// takes listeners through AddListener.
        /// </summary>
        public Action onClick;
    }
}
