// A stand-in for the Unity engine: game objects, components, transforms, scenes and the player
// loop that runs the scripts, as the host drives it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        // Gone at the end of the frame, with its children.
        public static void Destroy(Object obj) {
            // Only whole objects can go here: a component is cast to GameObject and throws,
            // whereas Unity's Destroy also removes a single component.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object {
        /// <summary>
        /// Any string is taken as a tag, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            // Only the flag changes, and no OnEnable or OnDisable reaches the scripts, as it would
            // in Unity.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            // No Awake is sent here or later, whereas Unity calls Awake as soon as a script is
            // added. Scripts get only Start, on their first frame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() {
            return components.OfType<T>().ToArray();
        }

        // Itself first, then its children.
        public T GetComponentInChildren<T>() {
            // Inactive children are searched too, unlike Unity, whose GetComponentInChildren skips
            // inactive objects by default.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children) {
                if (found == null) {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        // The first active object of that name.
        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            // Returns nothing, unlike Unity, which returns a Coroutine that can be stopped.
            Engine.StartCoroutine(this, routine);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent, bool worldPositionStays) {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public void Rotate(float x, float y, float z, Space relativeTo) {
            if (relativeTo == Space.Self) {
                localRotation = localRotation * Quaternion.Euler(x, y, z);
            }
            else {
                rotation = Quaternion.Euler(x, y, z) * rotation;
            }
        }

        // In its own space.
        public void Translate(Vector3 translation) {
            position += rotation * translation;
        }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitWhile {
        internal readonly System.Func<bool> predicate;

        public WaitWhile(System.Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// The player loop, as Unity runs scripts: Start once, FixedUpdate and physics every 0.02 s of
    /// scaled time, then Update and the coroutines once a frame, and a scene load at its end. The
    /// host calls Frame.
    /// </summary>
    public static class Engine {
        /// <summary>
        /// Fixed here, whereas Unity lets Time.fixedDeltaTime be changed.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static double fixedTime;

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float waited;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy);

        // inUpdate is the frame's input, such as a button's click, after the scripts' Update.
        public static void Frame(float seconds, System.Action inUpdate = null) {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            float scaled = seconds * Time.timeScale;
            Time.time += scaled;
            fixedTime += scaled;
            bool stepped = false;
            while (fixedTime >= fixedDeltaTime - 1e-6) {
                fixedTime -= fixedDeltaTime;
                Time.deltaTime = fixedDeltaTime;
                Send("FixedUpdate");
                Physics.Step(fixedDeltaTime);
                stepped = true;
            }
            if (stepped) {
                Input.Age();
            }
            Time.deltaTime = scaled;
            Send("Update");
            inUpdate?.Invoke();
            foreach (Routine r in routines.ToList()) {
                Resume(r, scaled);
            }
            foreach (GameObject gone in destroyed) {
                gone.transform.parent?.children.Remove(gone.transform);
                objects.RemoveAll(o => Within(o.transform, gone.transform));
            }
            destroyed.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        static bool Within(Transform t, Transform root) => t != null && (t == root || Within(t.parent, root));

        // Every enabled script on an active object.
        static List<MonoBehaviour> Behaviours() {
            return Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static void Send(string message) {
            foreach (MonoBehaviour b in Behaviours()) {
                // An earlier script may have turned this one off in the same step.
                if (b.enabled && b.gameObject.activeInHierarchy) {
                    Send(b, message);
                }
            }
        }

        // Calls the script's own method of that name, if it has one; an error is logged, as Unity does.
        internal static void Send(MonoBehaviour b, string message, params object[] args) {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo method)) {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(b.GetType(), message)] = method;
            }
            try {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e) {
                Debug.Log(e.InnerException);
            }
        }

        // Runs to its first yield at once.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Resume(r, 0);
        }

        static void Resume(Routine r, float scaled) {
            if (!objects.Contains(r.owner.gameObject) || !r.owner.gameObject.activeInHierarchy) {
                routines.Remove(r);
                return;
            }
            switch (r.steps.Current) {
                case WaitForSeconds wait:
                    r.waited += scaled;
                    if (r.waited < wait.seconds) {
                        return;
                    }
                    break;
                case WaitWhile wait:
                    if (wait.predicate()) {
                        return;
                    }
                    break;
            }
            r.waited = 0;
            if (!r.steps.MoveNext()) {
                routines.Remove(r);
            }
        }

        internal static void Clear() {
            objects.Clear();
            routines.Clear();
            destroyed.Clear();
            SceneManagement.SceneManager.LoadPending();
        }
    }
}

namespace UnityEngine.SceneManagement {

    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        static Scene active;
        static int? pending;

        /// <summary>
        /// The host's part: builds the objects of scene n when its load comes due.
        /// </summary>
        public static System.Action<int> sceneBuilder;

        public static Scene GetActiveScene() => active;

        // The old scene is cleared and the new one built at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) {
            pending = sceneBuildIndex;
        }

        internal static void LoadPending() {
            if (pending == null) {
                return;
            }
            active.buildIndex = pending.Value;
            pending = null;
            Engine.Clear();
            sceneBuilder(active.buildIndex);
        }
    }
}
