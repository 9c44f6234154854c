// Stand-in for the Unity engine's player loop and services (UnityEngine is not rebuilt): the host
// registers scene builders, sets the input and calls Engine.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal class Call { public MonoBehaviour target; public string method; public float left, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Call> calls = new List<Call>();
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> pendingScenes = new List<string>();
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        static List<MonoBehaviour> building;
        static float fixedTime;

        public static readonly List<string> loadedScenes = new List<string>();
        public static bool quit;

        public static List<GameObject> Objects() { return objects.ToList(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Forgets every object and call, for a new start in the same process.
        public static void Reset()
        {
            objects.Clear(); destroyQueue.Clear(); calls.Clear(); routines.Clear(); pendingScenes.Clear();
            touching.Clear(); loadedScenes.Clear(); quit = false; fixedTime = 0; Time.timeScale = 1;
            Input.Clear();
        }

        internal static void Request(string name, bool additive)
        {
            if (!additive) pendingScenes.Clear();
            pendingScenes.Add((additive ? "+" : "") + name);
        }

        // Builds a scene now: every object not kept by DontDestroyOnLoad goes first unless additive.
        public static void LoadScene(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.Log("No scene named " + name); return; }
            if (!additive)
            {
                foreach (var o in objects.ToList()) if (o.transform.parent == null && !o.keep) Remove(o);
                loadedScenes.Clear();
            }
            loadedScenes.Add(name);
            building = new List<MonoBehaviour>();
            build();
            var made = building;
            building = null;
            foreach (var b in made) Send(b, "Awake");
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (building != null) building.Add(b); else Send(b, "Awake");
        }

        static void Remove(GameObject o)
        {
            foreach (var child in o.transform.children.ToList()) Remove(child.gameObject);
            o.transform.SetParent(null);
            o.destroyed = true;
            foreach (var c in o.components) c.destroyed = true;
            objects.Remove(o);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        // Calls a script's method by name, if it has one; an exception is printed and the frame goes on.
        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            var key = Tuple.Create(b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(b, method, e.InnerException); }
        }

        static void Report(MonoBehaviour b, string method, Exception e)
        {
            Console.WriteLine("Exception in " + b.GetType().Name + "." + method + " on " + b.name + ": " + e.GetType().Name + ": " + e.Message);
        }

        internal static void Step(MonoBehaviour b, IEnumerator routine)
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Report(b, "coroutine", e); more = false; }
            // Whatever the routine yields, it resumes on the next frame in this stub. Unity waits
            // for what was yielded, such as WaitForSeconds.
            if (more) routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(b, routine));
        }

        // One frame of the given length in seconds, scaled by Time.timeScale.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            // Delays count from the frame after the call, so one set in this frame's Update waits.
            foreach (var c in calls) c.left -= Time.deltaTime;
            foreach (var b in Running()) if (!b.started) { b.started = true; Send(b, "Start"); }
            fixedTime += Time.deltaTime;
            while (fixedTime >= FixedStep)
            {
                fixedTime -= FixedStep;
                foreach (var b in Running()) Send(b, "FixedUpdate");
                Physics(FixedStep);
            }
            foreach (var b in Running()) Send(b, "Update");
            foreach (var c in calls.ToList())
            {
                if (c.left > 0) continue;
                if (c.rate > 0) c.left += c.rate; else calls.Remove(c);
                if (c.target) Send(c.target, c.method);
            }
            calls.RemoveAll(c => !c.target);
            foreach (var r in routines.ToList())
            {
                routines.Remove(r);
                // Routines of inactive objects are kept and resume once the object is active
                // again. Unity stops them when the object is deactivated.
                if (r.Key && r.Key.gameObject.activeInHierarchy) Step(r.Key, r.Value); else if (r.Key) routines.Add(r);
            }
            foreach (var b in Running()) Send(b, "LateUpdate");
            foreach (var a in objects.SelectMany(o => o.components.OfType<Animation>())) a.left -= Time.deltaTime;
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject g) Remove(g);
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            destroyQueue.Clear();
            var load = pendingScenes.ToList();
            pendingScenes.Clear();
            foreach (var s in load) LoadScene(s.TrimStart('+'), s.StartsWith("+"));
            Input.EndFrame();
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        // Plain physics: forces and gravity move non-kinematic bodies; joints carry them; overlapping
        // colliders, one of them a trigger, send OnTriggerEnter, OnTriggerStay and OnTriggerExit.
        static void Physics(float dt)
        {
            foreach (var rb in Live<Rigidbody>())
            {
                if (!rb.isKinematic)
                {
                    Vector3 a = rb.force / rb.mass + (rb.useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero);
                    rb.velocity = (rb.velocity + a * dt) * Math.Max(0, 1 - rb.drag * dt);
                    rb.transform.position = rb.transform.position + rb.velocity * dt;
                }
                else rb.velocity = Vector3.zero;
                rb.force = Vector3.zero;
            }
            foreach (var j in Live<Joint>().OrderBy(j => j is SpringJoint ? 0 : 1))
            {
                if (!j.connectedBody) continue;
                if (j is SpringJoint s)
                {
                    Rigidbody other = s.connectedBody;
                    Vector3 own = s.transform.position, d = other.transform.position - own;
                    if (other.isKinematic || d.magnitude <= s.maxDistance) continue;
                    Vector3 dir = d / d.magnitude, ownVelocity = s.rigidbody ? s.rigidbody.velocity : Vector3.zero;
                    // A hard limit at maxDistance that moves the body onto it. Unity's SpringJoint
                    // instead pulls with a spring force.
                    other.transform.position = own + dir * s.maxDistance;
                    // Only the velocity away from the joint is taken off, so the body swings.
                    float away = dir.x * (other.velocity.x - ownVelocity.x) + dir.y * (other.velocity.y - ownVelocity.y) + dir.z * (other.velocity.z - ownVelocity.z);
                    if (away > 0) other.velocity = other.velocity - dir * away;
                }
                else if (j.rigidbody && !j.rigidbody.isKinematic)
                {
                    if (j.linkedTo != j.connectedBody) { j.linkedTo = j.connectedBody; j.offset = j.transform.position - j.connectedBody.transform.position; }
                    j.transform.position = j.connectedBody.transform.position + j.offset;
                    j.rigidbody.velocity = j.connectedBody.velocity;
                }
            }
            var cols = Live<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
                for (int k = i + 1; k < cols.Count; k++)
                    if ((cols[i].isTrigger || cols[k].isTrigger) && cols[i].gameObject != cols[k].gameObject && cols[i].bounds.Intersects(cols[k].bounds))
                        now.Add(Tuple.Create(cols[i], cols[k]));
            foreach (var p in now)
            {
                if (!touching.Contains(p)) Trigger(p, "OnTriggerEnter");
                Trigger(p, "OnTriggerStay");
            }
            foreach (var p in touching) if (!now.Contains(p) && p.Item1 && p.Item2) Trigger(p, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Trigger(Tuple<Collider, Collider> p, string message)
        {
            foreach (var b in p.Item1.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, p.Item2);
            foreach (var b in p.Item2.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, p.Item1);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.Request(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.Request(name, true); }
        // Saves PlayerPrefs, as the engine does on quitting, and ends the host's run.
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            PlayerPrefs.Save();
            Engine.quit = true;
        }
        /// <summary>
        /// Only prints the address; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable fields in this stub, whereas Unity reports the real window size.
        /// </summary>
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { UpArrow, RightArrow, LeftArrow, Escape }

    public struct Touch
    {
        public Vector2 position;
        public int tapCount;
    }

    // The host sets the pointer (mouse button 0 and touch 0 together) and the keys held before a frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool pointer, pointerDown, pointerUp;
        public static Vector3 mousePosition;
        public static Vector3 acceleration;

        public static void SetKey(KeyCode key, bool on)
        {
            if (on && held.Add(key)) down.Add(key);
            if (!on) held.Remove(key);
        }
        public static void SetPointer(bool on, float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            if (on && !pointer) pointerDown = true;
            if (!on && pointer) pointerUp = true;
            pointer = on;
        }
        internal static void EndFrame() { down.Clear(); pointerDown = pointerUp = false; }
        internal static void Clear() { held.Clear(); EndFrame(); pointer = false; acceleration = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && pointer; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && pointerUp; }
        public static int touchCount { get { return pointer ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            // The index is ignored and tapCount is always 1. Unity counts repeated taps and throws
            // for an index beyond touchCount.
            return new Touch { position = new Vector2(mousePosition.x, mousePosition.y), tapCount = 1 };
        }
    }

    // Kept in a text file, one "type key value" line each, read at start and written by Save.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static string path = "playerprefs.txt";

        public static void Load(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split(new[] { ' ' }, 3);
                if (p.Length < 3) continue;
                values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "float" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
            }
        }
        public static void Save()
        {
            File.WriteAllLines(path, values.Select(v => (v.Value is int ? "int" : v.Value is float ? "float" : "string") + " " + v.Key + " "
                + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }
        public static int GetInt(string key) { return values.TryGetValue(key, out var v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out var v) && v is float f ? f : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out var v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }
}
