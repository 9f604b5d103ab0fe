// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and a frame
// loop that calls the scripts' Awake, Start, Update, Invoke and coroutines, so that the game's
// scripts run outside Unity. The host (example/) builds the scenes and calls Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activating here runs only Awake; Unity also calls OnEnable and OnDisable.
            Engine.Awaken(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
            {
                Engine.scripts.Add(script);
            }
            Engine.Awaken(this);
            return component;
        }

        /// <summary>
        /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() gives
        /// null in this stub, while Unity returns the transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, whereas Unity's GetComponentsInChildren skips
        /// inactive objects by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(obj => obj.name == name && obj.activeInHierarchy);

        // Calls the method on each of this object's scripts that has it; the host sends physics events so.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, methodName, value == null ? null : new[] { value });
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale is ignored here, whereas Unity's world position includes the parents'
            // localScale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        // Unity's order: Z, then X, then Y; each angle in 0..360.
        public Vector3 localEulerAngles
        {
            get
            {
                Quaternion q = localRotation;
                float pitch = MathF.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1));
                float yaw = MathF.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
                float roll = MathF.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
            set => localRotation = Quaternion.Euler(value);
        }

        static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
    }

    /// <summary>The host's side of the engine: runs frames, presses keys, and keeps what the frame loop needs.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int? pendingScene;
        internal static float time;

        public static void Press(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            time += Time.deltaTime;
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();

            List<MonoBehaviour> live = scripts.Where(script => script.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour script in live.Where(script => !script.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in live.Where(script => script.gameObject.activeInHierarchy))
            {
                Call(script, "Update");
            }
            foreach (var invoke in invokes.Where(invoke => invoke.due <= time).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.script, invoke.method);
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                Guard(() =>
                {
                    // Whatever the routine yields, it resumes on the next frame; Unity would wait
                    // out a WaitForSeconds and the like.
                    if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext())
                    {
                        coroutines.Remove(coroutine);
                    }
                });
            }

            // Only GameObjects are removed, so a destroyed component stays attached in this stub,
            // whereas Unity removes it.
            foreach (GameObject obj in doomed.OfType<GameObject>())
            {
                Remove(obj);
            }
            doomed.Clear();
            if (pendingScene is int index)
            {
                pendingScene = null;
                objects.Clear();
                scripts.Clear();
                invokes.Clear();
                coroutines.Clear();
                Time.timeSinceLevelLoad = 0;
                SceneManager.active = new Scene { name = SceneManager.scenes[index].name, buildIndex = index };
                SceneManager.scenes[index].build();
            }
        }

        static void Remove(GameObject obj)
        {
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
            obj.transform.parent = null;
            objects.Remove(obj);
            scripts.RemoveAll(script => script.gameObject == obj);
            invokes.RemoveAll(invoke => invoke.script.gameObject == obj);
            coroutines.RemoveAll(coroutine => coroutine.owner.gameObject == obj);
        }

        // Awake for each script of an object that is now active in the hierarchy, and under it.
        internal static void Awaken(GameObject obj)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().Where(script => !script.awoken).ToList())
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Call(MonoBehaviour script, string method, object[] arguments = null)
        {
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                Guard(() => info.Invoke(script, arguments));
            }
        }

        // As in the engine, an exception in a script is printed and the loop goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
        }
    }
}
