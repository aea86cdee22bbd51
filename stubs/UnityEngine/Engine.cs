// Stand-in for the Unity engine (the host, not rebuilt): only the members that src/ calls, plus the
// frame loop (Engine.Start, Step, Contact) that the example host and the tests drive.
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
        public string name;

        public static T FindObjectOfType<T>(bool includeInactive = false)
        {
            return Engine.Components<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.Components<T>(false).ToArray();
        }

        // Copies a GameObject with its tag, active state and each component's fields.
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here, and it keeps the source's name, unlike Unity,
            // which appends "(Clone)"; child objects are not copied either, unlike Unity.
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.components = source.components.Select(component => component.CopyTo(copy)).ToList();
            copy.transform = copy.GetComponent<Transform>();
            return copy;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, unlike Unity, which runs OnEnable or OnDisable and a first
            // Awake at once; here Awake and Start wait for the next StartFresh in Engine.Step.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is called here, unlike Unity, which calls it at once on a component added
            // to an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the method, private too, on each component that has it; its own exception comes out.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // When no component has the method, nothing happens here; Unity by default logs an
                // error for a message with no receiver.
                if (method != null)
                {
                    object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                    method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.started = false;
            return copy;
        }

        // Runs the routine at once to its first yield; the frame loop resumes it when it is due.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
                Engine.routines.Add((this, routine, Time.time + wait));
            }
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(entry => entry.owner == this);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 up = new Vector3(0f, 1f, 0f);
        /// <summary>
        /// The parent only affects active state: moving a parent does not move its children, unlike
        /// Unity, and up is a plain field that is not tied to any rotation.
        /// </summary>
        public Transform parent;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float d)
        {
            return new Vector3(v.x * d, v.y * d, v.z * d);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal Vector2 force;

        public void AddForce(Vector2 force)
        {
            this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    // Clips are scene data: each has a length and the animation event that runs at its end.
    public class Animator : Behaviour
    {
        public Dictionary<string, (float length, Action<GameObject> end)> clips = new Dictionary<string, (float, Action<GameObject>)>();
        internal string playing;
        internal float ends;

        public void Play(string stateName)
        {
            playing = stateName;
            ends = Time.time + clips[stateName].length;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Touch and tilt are set by the host; this host has no keys.
    public static class Input
    {
        public static bool touching;
        public static Vector3 acceleration;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touching;
        }

        public static float GetAxis(string axisName)
        {
            // Always 0 in this stub, unlike Unity, which reads the named axis from its input
            // settings.
            return 0f;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s and Step runs one FixedUpdate per frame, unlike Unity,
        /// where frame time varies.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.frame * deltaTime; } }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static float value { get { return (float)random.NextDouble(); } }

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }

    // Kept in a small file in the working folder, so values survive between runs.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                return values ??= File.Exists(file)
                    ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    // The frame loop. The host sets scenes, which builds the scene of a name.
    public static class Engine
    {
        public static Action<string> scenes;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static string pendingScene;
        internal static int frame;

        internal static IEnumerable<T> Components<T>(bool includeInactive)
        {
            return objects.Where(gameObject => includeInactive || gameObject.activeInHierarchy).SelectMany(gameObject => gameObject.components).OfType<T>();
        }

        // Starts the program afresh (time 0, no input) with the scene of that name.
        public static void Start(string scene)
        {
            frame = 0;
            Input.touching = false;
            Input.acceleration = new Vector3();
            Load(scene);
        }

        static void Load(string scene)
        {
            pendingScene = null;
            objects.Clear();
            routines.Clear();
            scenes(scene);
        }

        public static void Step()
        {
            StartFresh();
            CallAll("FixedUpdate");
            foreach (Rigidbody2D body in Components<Rigidbody2D>(false))
            {
                // Force acts as on a mass of 1 with no gravity, unlike Unity's default
                // Rigidbody2D, which falls under gravity scale 1.
                body.velocity = new Vector2(body.velocity.x + body.force.x * Time.deltaTime, body.velocity.y + body.force.y * Time.deltaTime);
                body.force = new Vector2();
                Vector3 position = body.transform.position;
                body.transform.position = new Vector3(position.x + body.velocity.x * Time.deltaTime, position.y + body.velocity.y * Time.deltaTime, position.z);
            }
            CallAll("Update");
            foreach (var entry in routines.ToList())
            {
                if (!entry.owner.gameObject.activeInHierarchy || entry.due <= Time.time + 0.001f)
                {
                    routines.Remove(entry);
                    if (entry.owner.gameObject.activeInHierarchy)
                    {
                        entry.owner.StartCoroutine(entry.routine);
                    }
                }
            }
            foreach (Animator animator in Components<Animator>(false).Where(animator => animator.playing != null && animator.ends <= Time.time + 0.001f).ToList())
            {
                string clip = animator.playing;
                animator.playing = null;
                animator.clips[clip].end(animator.gameObject);
            }
            frame++;
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
            // What became active this frame, or was loaded, is started before the next input.
            StartFresh();
        }

        // Awake then Start for behaviours of active objects not yet started.
        static void StartFresh()
        {
            List<MonoBehaviour> fresh = Components<MonoBehaviour>(false).Where(behaviour => !behaviour.started).ToList();
            fresh.ForEach(behaviour => { behaviour.started = true; Call(behaviour, "Awake"); });
            fresh.ForEach(behaviour => Call(behaviour, "Start"));
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>(false).ToList())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, method);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // The physics engine's report that two objects touched.
        public static void Contact(GameObject a, GameObject b)
        {
            Collider2D first = a.GetComponent<Collider2D>();
            Collider2D second = b.GetComponent<Collider2D>();
            bool firstActive = a.activeInHierarchy;
            bool secondActive = b.activeInHierarchy;
            bool trigger = first.isTrigger || second.isTrigger;
            if (firstActive)
            {
                a.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? second : new Collision2D(b));
            }
            if (secondActive)
            {
                b.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? first : new Collision2D(a));
            }
        }
    }
}
