// Stand-in of the Unity engine, written from the game's scripts and the host: the player loop, time, input, scenes and logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop that the host drives: it loads scenes, wakes objects and runs frames.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// What builds each scene, by name.
        /// </summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        internal static string pendingScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float time)> coroutines = new List<(MonoBehaviour, IEnumerator, int, float)>();

        public static bool CoroutinesWaiting => coroutines.Count > 0;

        /// <summary>
        /// Destroys the scene's objects, builds the named scene and wakes its objects.
        /// </summary>
        public static void LoadScene(string name)
        {
            Roots().ForEach(Remove);
            coroutines.Clear();
            sceneName = name;
            scenes[name]();
            Roots().ForEach(Wake);
        }

        private static List<GameObject> Roots()
        {
            return objects.Where(o => o.transform.parent is null).ToList();
        }

        /// <summary>
        /// Takes an object built for the scene out of it, as a prefab that Instantiate copies.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform)
            {
                MakePrefab(child.gameObject);
            }
        }

        /// <summary>
        /// One frame: Start where due, Update, the coroutines, then the end of the frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Update is the only per-frame message sent here; FixedUpdate and LateUpdate never
            // run, unlike Unity, which sends both as well.
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started).ToList())
            {
                Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                // A coroutine is dropped only when its owner is destroyed; one whose object is
                // made inactive keeps running here, while Unity stops the coroutines of a
                // deactivated object.
                if (coroutine.owner == null || Ready(coroutine.routine.Current, coroutine.frame, coroutine.time))
                {
                    coroutines.Remove(coroutine);
                    if (coroutine.owner != null)
                    {
                        Step(coroutine.owner, coroutine.routine);
                    }
                }
            }
            Input.mouseButtonsDown.Clear();
            Input.keysDown.Clear();
            destroyQueue.ToList().ForEach(Remove);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awake && b.enabled);
        }

        private static bool Ready(object wait, int frame, float time)
        {
            return Time.frameCount > frame && (wait is WaitForSeconds seconds ? Time.time >= time + seconds.seconds
                : !(wait is WaitUntil until) || until.predicate());
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, Time.frameCount, Time.time));
            }
        }

        /// <summary>
        /// Awake, then OnEnable, for each behaviour of an active object and its children that has not woken yet.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
            {
                behaviour.awake = true;
                Call(behaviour, "Awake");
                if (behaviour.enabled)
                {
                    Call(behaviour, "OnEnable");
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Wake(child.gameObject);
            }
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Remove(child.gameObject);
                }
                gameObject.components.ToList().ForEach(Remove);
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                // Only OnDisable is sent; OnDestroy never is, unlike Unity, which sends it to each
                // destroyed behaviour that had woken.
                if (component is MonoBehaviour behaviour && behaviour.awake && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "OnDisable");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, Declared, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// The fields that a scene or a prefab stores: public ones and those marked SerializeField.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Declared).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    yield return field;
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// The input of the current frame, which the host sets.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button)
        {
            return mouseButtonsDown.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            // Only the event is raised and the program keeps running, unlike a Unity player, which
            // then quits; Host ends its loop on this event.
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine($"Warning: {message}");
        }

        public static void LogError(object message)
        {
            Console.WriteLine($"Error: {message}");
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// The text is dropped; in Unity it only labels fields in the inspector.
    /// </summary>
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    /// <summary>
    /// Nothing adds the named component here, unlike Unity, where AddComponent also adds a required
    /// type that is missing.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
