// Stand-in for the Unity engine's player loop, 2D physics, input, time, logging and PlayerPrefs (UnityEngine): plain.
// Engine is the stand-in's own: the host (the example, the tests) runs frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Engine {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }
        static readonly List<Routine> routines = new List<Routine>();

        // Forgets the whole scene, as loading a new one does.
        public static void Reset() {
            foreach (GameObject go in GameObject.all.ToArray()) Object.Destroy(go);
            routines.Clear();
            Physics2D.contacts.Clear();
            Time.frameCount = 0;
            Input.SetMouseButton(false);
            Input.EndFrame();
        }

        public static void Run(float seconds) {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--) Step();
        }

        // One frame: Awake and Start where pending, FixedUpdate, physics, Update, coroutines.
        public static void Step() {
            MonoBehaviour[] pending = Behaviours().Where(b => !b.started).ToArray();
            foreach (MonoBehaviour b in pending.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in pending.Where(b => b.isActiveAndEnabled)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once a frame here, just before a physics step of one
            // deltaTime. Unity runs it zero or more times a frame on its own fixed timestep.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Call(b, "Update");
            foreach (Routine r in routines.ToArray()) {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                object current = r.body.Current;
                bool waiting = current is YieldInstruction y ? y.keepWaiting : r.frame == Time.frameCount;
                if (!waiting && !Advance(r)) routines.Remove(r);
            }
            Input.EndFrame();
            Time.frameCount++;
        }

        static MonoBehaviour[] Behaviours() => GameObject.live.OfType<MonoBehaviour>().ToArray();

        // Unity finds a behaviour's messages by name.
        internal static void Call(Component target, string message, params object[] args) {
            MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || target.destroyed || (message != "Awake" && target is Behaviour b && !b.isActiveAndEnabled)) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
            Routine r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r) {
            r.frame = Time.frameCount;
            return r.body.MoveNext();
        }
    }

    public class YieldInstruction {
        internal virtual bool keepWaiting => false;
    }

    public class WaitForSeconds : YieldInstruction {
        readonly float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
        internal override bool keepWaiting => Time.time < until - 1e-4f;
    }

    public static class Time {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// deltaTime is fixed at 1/60 here, and time counts frames at 60 a second. In Unity both
        /// follow the real time that each frame takes.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float smoothDeltaTime => deltaTime;
        public static float time => frameCount / 60f;
    }

    public static class Screen {
        public static int width = 1280, height = 720;
    }

    public static class Application {
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; }
    }

    // The stand-in's own setters feed it: a touch is mouse button 0.
    public static class Input {
        static bool held, down, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void SetMouseButton(bool pressed) {
            if (pressed == held) return;
            held = pressed;
            if (pressed) down = true; else up = true;
        }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        internal static void EndFrame() { down = up = false; keysDown.Clear(); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// DrawRay and DrawLine draw nothing here, while Unity draws these lines in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    // Kept in a plain text file, a key and its value a line, so that the next start sees them.
    public static class PlayerPrefs {
        static Dictionary<string, string> data;
        static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MajorTom", "PlayerPrefs.txt");
        public static string path { get => file; set { file = value; data = null; } }

        static Dictionary<string, string> Data => data ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        /// <summary>
        /// Each SetString or SetInt writes the whole file at once. Unity keeps changes in memory
        /// and writes them on Save or when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save() {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, Data.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    // Bodies fall under gravity and move by their velocity; a body's enabled colliders touching other enabled
    // colliders send OnCollisionEnter2D once a contact, to both, and a body is pushed out of colliders without one.
    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt) {
            Component[] live = GameObject.live.ToArray();
            Collider2D[] colliders = live.OfType<Collider2D>().Where(c => c.enabled).ToArray();
            contacts.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            foreach (Rigidbody2D body in live.OfType<Rigidbody2D>()) {
                body.velocity += gravity * body.gravityScale * dt;
                if (body.velocity != Vector2.zero) body.transform.position += (Vector3)(body.velocity * dt);
                if (body.angularVelocity != 0) body.transform.Rotate(0, 0, body.angularVelocity * dt);
                foreach (Collider2D mine in colliders.Where(c => c.gameObject == body.gameObject && c.enabled))
                foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject && c.enabled && mine.enabled)) {
                    Vector2 apart = mine.transform.position - other.transform.position;
                    // Every overlap is tested as two circles of worldRadius round the objects'
                    // positions, whatever the collider's shape. Unity tests boxes and other shapes
                    // as they are.
                    float depth = mine.worldRadius + other.worldRadius - apart.magnitude;
                    if (depth <= 0) { contacts.Remove((mine, other)); continue; }
                    if (other.GetComponent<Rigidbody2D>() == null) {
                        Vector2 normal = apart.normalized;
                        body.transform.position += (Vector3)(normal * depth);
                        body.velocity -= normal * Math.Min(0, Vector2.Dot(body.velocity, normal));
                    }
                    if (!contacts.Add((mine, other))) continue;
                    foreach (Component c in body.gameObject.components.ToArray()) Engine.Call(c, "OnCollisionEnter2D", new Collision2D { collider = other });
                    foreach (Component c in other.gameObject.components.ToArray()) Engine.Call(c, "OnCollisionEnter2D", new Collision2D { collider = mine });
                }
            }
        }
    }
}
