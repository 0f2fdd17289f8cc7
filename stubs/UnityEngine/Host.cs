// Stand-in for the Unity engine (not the engine): the player loop, coroutines, input, time and scenes,
// with the hooks the host program drives it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int? sceneToLoad;
        static int frameCount;
        static bool wasDown;
        static GameObject pressed;

        public static int sceneIndex { get; private set; } = -1;
        public static bool quit;

        // The player's input for the next frame
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int screenWidth = 1600, screenHeight = 900;

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        // Takes an object built for the scene out of it, to serve as a prefab or model.
        public static void KeepAsAsset(GameObject asset)
        {
            Unlist(asset);
        }

        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.awoken).ToList()).Count > 0)
            {
                fresh.ForEach(b => b.awoken = true);
                // Awake is called here on the next frame, just before Start, whereas Unity calls
                // it as soon as the object is created or the component added.
                fresh.ForEach(b => Send(b, "Awake"));
                fresh.ForEach(b => Send(b, "Start"));
            }

            if (mouseButton && !wasDown)
            {
                Ray ray = Camera.main.ScreenPointToRay(mousePosition);
                pressed = Physics.Raycast(ray.origin, ray.direction, out var hit, float.PositiveInfinity) ? hit.collider.gameObject : null;
            }
            if (pressed != null)
                foreach (var b in pressed.components.OfType<MonoBehaviour>().ToList())
                    Send(b, !mouseButton ? "OnMouseUp" : wasDown ? "OnMouseDrag" : "OnMouseDown");
            if (!mouseButton) pressed = null;
            wasDown = mouseButton;

            foreach (var b in Behaviours().Where(b => b.awoken).ToList()) Send(b, "Update");
            Resume(c => !(c.wait is WaitForEndOfFrame) && c.Ready());
            Resume(c => c.wait is WaitForEndOfFrame);

            foreach (var g in doomed.ToList()) Remove(g);
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                foreach (var g in Live.Where(g => g.transform.parent == null).ToList()) Remove(g);
                sceneIndex = index;
                scenes[index]();
            }
        }

        internal static void Destroy(GameObject g) => doomed.Add(g);

        static void Remove(GameObject g)
        {
            Unlist(g);
            g.transform.SetParent(null, false);
            coroutines.RemoveAll(c => !Live.Contains(c.owner.gameObject));
        }

        static void Unlist(GameObject g)
        {
            Live.Remove(g);
            foreach (Transform child in g.transform) Unlist(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Live.SelectMany(g => g.components.OfType<MonoBehaviour>());

        // Unity's messages are found by name, private ones too.
        static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = behaviour.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.Where(ready).ToList())
                if (coroutines.Contains(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frameCount;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        /// <summary>
        /// Any other yielded value, such as a Coroutine, never becomes ready here, while Unity
        /// resumes the routine after that coroutine finishes.
        /// </summary>
        internal static bool Ready(this Coroutine c) => c.wait switch
        {
            null => frameCount > c.frame,
            WaitForSeconds _ => Time.time >= c.until,
            WaitUntil w => w.predicate(),
            _ => false
        };
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        /// <summary>
        /// deltaTime is fixed at 0.02 here, while in Unity it is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get; } = 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
        /// <summary>
        /// Returns the set value at once, without the smoothing that Unity's input manager applies
        /// to axes.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    // Writes to standard error, the player's log.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag that Program checks, while Unity closes the player.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Every object of the scene goes at the end of the frame, and scene index is built.
        public static void LoadScene(int sceneBuildIndex) => Host.sceneToLoad = sceneBuildIndex;
    }
}
