// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that Olé Bunny's
// scripts call, plus the host's part (Host): it loads a scene, runs frames of 1/60 s, sends Unity's
// messages and touches colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
            {
                Host.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Unlike Unity, inactive children are searched too
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object has gives an empty array here, while Unity throws for a tag
            // that is not defined in its tag manager.
            return Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // World position is the parent's position plus localPosition, ignoring the parent's
            // rotation and scale, which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            Vector3 keep = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = keep;
        }

        public void Translate(Vector3 translation)
        {
            // Adds to localPosition without turning by the object's rotation, while Unity's
            // default Space.Self moves along the object's own axes.
            localPosition += translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles = Quaternion.Euler(localEulerAngles.x + xAngle, localEulerAngles.y + yAngle, localEulerAngles.z + zAngle).eulerAngles;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public void Normalize()
        {
            float m = magnitude;
            this = m > 1E-05f ? this * (1 / m) : new Vector3();
        }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    // Only rotations about the axes as Euler angles, which is all the scripts make
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Vector3 min { get { return center - size * 0.5f; } }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    // Seeded, so that a run repeats
    public static class Random
    {
        private static System.Random random = new System.Random(1);

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        // The maximum is excluded
        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // Never returns max, while Unity's float Range can.
            return min + (float)random.NextDouble() * (max - min);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                } while (v.sqrMagnitude > 1);
                return v;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s and never changed by Host.Frame; in Unity it is the time the last frame
        /// took.
        /// </summary>
        public static float deltaTime = 1 / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen; in Unity these are the device's real size.
        /// </summary>
        public const int width = 1080;
        public const int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class Camera : Behaviour
    {
        private const float PIXELS_PER_UNIT = 100;

        public static Camera main { get; internal set; }
        public Color backgroundColor;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            // Assumes 100 pixels per unit around the screen's centre, ignoring the camera's size,
            // rotation and projection, which Unity's conversion uses.
            return new Vector3(d.x * PIXELS_PER_UNIT + Screen.width / 2, d.y * PIXELS_PER_UNIT + Screen.height / 2, d.z);
        }
    }

    // The animator controller asset, in its plainest form: the entry state and the transitions
    public class RuntimeAnimatorController : Object
    {
        public string entry = string.Empty;
        // From a state ("*": any), on a trigger or bool ("name"), an int ("name=value") or the end of the state (null), to a state
        public (string from, string on, string to)[] transitions = new (string, string, string)[0];
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        // 1 after one second in a state
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private string state;
        private float time;

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        /// <summary>
        /// Always false: here states switch at once, with no blends.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        public void Rebind()
        {
            triggers.Clear();
            bools.Clear();
            ints.Clear();
            floats.Clear();
            Play(runtimeAnimatorController.entry);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(State, time);
        }

        private string State { get { return state ?? runtimeAnimatorController.entry; } }

        // The host's part: the time passes in the state, then the first transition whose condition holds is taken
        internal void Step(float deltaTime)
        {
            time += deltaTime;
            foreach (var (from, on, to) in runtimeAnimatorController.transitions)
            {
                if ((from == "*" || from == State) && to != State && Holds(on))
                {
                    if (on != null) triggers.Remove(on);
                    Play(to);
                    return;
                }
            }
        }

        private bool Holds(string on)
        {
            if (on == null) return time >= 1;
            string[] parts = on.Split('=');
            if (parts.Length == 2) return ints.TryGetValue(parts[0], out int value) && value == int.Parse(parts[1]);
            return triggers.Contains(on) || GetBool(on);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        private bool paused;

        // The host's part: what the source was last asked to play
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause or Stop, because no time passes for the clip; in
            // Unity it turns false when a clip that does not loop ends.
            isPlaying = true;
            paused = false;
            lastPlayed = clip;
        }

        // A one-shot plays on until the source is paused or stopped
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored.
            Play();
            lastPlayed = clip;
        }

        public void Pause()
        {
            paused = paused || isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int maxParticles = 1000;

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPaused = isPlaying;
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;

        // A sprite one unit square around its object
        public Bounds bounds { get { return new Bounds { center = transform.position, size = new Vector3(1, 1, 0) }; } }
    }

    // A trigger box one unit square around its object
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>
    /// Only nine languages plus Unknown; Unity's enum has many more.
    /// </summary>
    public enum SystemLanguage { English, Slovak, Czech, Spanish, Portuguese, Italian, Norwegian, Romanian, German, Unknown }

    public static class Application
    {
        private static readonly Dictionary<string, SystemLanguage> Languages = new Dictionary<string, SystemLanguage>
        {
            { "en", SystemLanguage.English }, { "sk", SystemLanguage.Slovak }, { "cs", SystemLanguage.Czech },
            { "es", SystemLanguage.Spanish }, { "pt", SystemLanguage.Portuguese }, { "it", SystemLanguage.Italian },
            { "nb", SystemLanguage.Norwegian }, { "no", SystemLanguage.Norwegian }, { "ro", SystemLanguage.Romanian },
            { "de", SystemLanguage.German }
        };

        // The system language, from the LANG setting (sk_SK.UTF-8 is Slovak)
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return Languages.TryGetValue(lang.Length >= 2 ? lang.Substring(0, 2) : lang, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        // The phone's browser
        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it.
            Console.WriteLine("open " + url);
        }

        // The run ends after the frame
        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    // Ints kept in a file (OLEBUNNY_PREFS, else OleBunny/playerprefs.txt in the user's application data) that Save writes
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> prefs;

        internal static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("OLEBUNNY_PREFS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "OleBunny", "playerprefs.txt");
            }
        }

        private static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] pair = line.Split('=');
                            if (pair.Length == 2 && int.TryParse(pair[1], out int value)) prefs[pair[0]] = value;
                        }
                    }
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static int GetInt(string key) { return Prefs.TryGetValue(key, out int value) ? value : 0; }
        /// <summary>
        /// Only Save writes the file here; Unity also writes the preferences when the application
        /// quits.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload()
        {
            prefs = null;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }

        public static void ShowAchievementsUI() { Active?.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active?.ShowLeaderboardUI(); }
    }

    // The host's part: the scene's objects, the frames and Unity's messages
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Animator> animators = new List<Animator>();
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loaded;

        public static bool QuitRequested { get; set; }

        // A new launch: an empty scene, preferences read again from their file, the stand-ins as new
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            animators.Clear();
            colliders.Clear();
            touching.Clear();
            Input.pressed.Clear();
            Input.down.Clear();
            loaded = false;
            QuitRequested = false;
            Camera.main = null;
            Social.Active = null;
            PlayerPrefs.Reload();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Store.Purchases.Paid = false;
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
            if (component is Animator animator) animators.Add(animator);
            if (component is Collider2D collider) colliders.Add(collider);
            // Unity's Camera.main is the enabled camera tagged MainCamera; here it is the first
            // Camera added.
            if (component is Camera camera && Camera.main == null) Camera.main = camera;
            if (loaded && component is MonoBehaviour added && component.gameObject.activeInHierarchy) Awake(added);
        }

        // Awake on every component of an active object, in the order they were created
        public static void Load()
        {
            loaded = true;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy) Awake(behaviour);
            }
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (!loaded) return;
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy) Awake(behaviour);
            }
        }

        private static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        // The Back key and the like: down for the next frame
        public static void Press(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        // One frame: Start before a component's first Update, Update, the animators' time, trigger contacts, LateUpdate
        public static void Frame()
        {
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();

            MonoBehaviour[] running = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in running)
            {
                if (behaviour.isActiveAndEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in running)
            {
                if (behaviour.isActiveAndEnabled && behaviour.started) Call(behaviour, "Update");
            }
            foreach (Animator animator in animators)
            {
                if (animator.isActiveAndEnabled) animator.Step(Time.deltaTime);
            }
            TouchColliders();
            foreach (MonoBehaviour behaviour in running)
            {
                if (behaviour.isActiveAndEnabled && behaviour.started) Call(behaviour, "LateUpdate");
            }
        }

        // When two active colliders begin to overlap, OnTriggerEnter2D(other) goes to the behaviours of each side
        private static void TouchColliders()
        {
            // Any two active colliders can touch here, while Unity needs a Rigidbody2D on at least
            // one side and a trigger collider for OnTriggerEnter2D. There are no stay or exit
            // messages.
            var now = new HashSet<(Collider2D, Collider2D)>();
            Collider2D[] active = colliders.Where(c => c.isActiveAndEnabled).ToArray();
            for (int i = 0; i < active.Length; i++)
            {
                for (int j = i + 1; j < active.Length; j++)
                {
                    if (active[i].Overlaps(active[j])) now.Add((active[i], active[j]));
                }
            }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToArray())
            {
                Trigger(a, b);
                Trigger(b, a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Call(behaviour, "OnTriggerEnter2D", other);
            }
        }

        // A message to every active behaviour, as OnApplicationPause and OnApplicationQuit are sent
        public static void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isActiveAndEnabled) Call(behaviour, message, args);
            }
        }

        // Unity's messages are methods found by name, private ones too
        private static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message ends the frame and reaches the caller, while Unity
                // logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
