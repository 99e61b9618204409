// A plain stand-in for the Unity engine, which is not on these machines and which no registry serves.
// It holds only the members that the game's scripts in src/ call, written from those callers, and the
// few that the example needs to run frames (Player). What a person would see and hear goes to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 zero = new Vector3();

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public class Object
    {
        public string name;

        // A clone in the running scene: the same transform, and for each component a new one of its type
        // with the public fields copied.
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name);
            foreach (Component component in source.components)
            {
                Component copy = component is Transform ? clone.transform : clone.Add((Component)Activator.CreateInstance(component.GetType()));
                // Only public fields are copied here, so private and internal state such as
                // started starts fresh. Unity's Instantiate also copies private fields marked
                // SerializeField.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(copy, field.GetValue(component));
                }
            }
            Player.scene.Add(clone);
            return clone;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = (GameObject)Instantiate(original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// A component passed here is ignored, while Unity would remove that component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.destroyAt = Time.timeSinceLevelLoad + t;
            }
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal float destroyAt = float.PositiveInfinity;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public GUIText guiText
        {
            get { return GetComponent<GUIText>(); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Unity's messages are sent by name to whichever script has a method of that name.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field, so clones share one Material. In Unity, reading Renderer.material makes a
        /// copy for that renderer.
        /// </summary>
        public Material material;
    }

    public class Material : Object
    {
    }

    // A box at its transform's position, its size the transform's localScale.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class Collision
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public class GUIText : Behaviour
    {
        string shown = string.Empty;

        public string text
        {
            get { return shown; }
            set
            {
                if (value != shown)
                {
                    Console.WriteLine("[" + gameObject.name + "] " + value);
                }
                shown = value;
            }
        }
    }

    public enum KeyCode
    {
        Return,
        Escape,
        Space,
        UpArrow,
        DownArrow,
        F1
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> last = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !last.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return last.Contains(key) && !held.Contains(key);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, where Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static readonly float deltaTime = 0.02f;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.quit = true;
        }

        public static void LoadLevel(int index)
        {
            Player.nextLevel = index;
        }
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    // The Unity player's part that the example needs: the levels it builds, the scene's objects, and one frame at a time.
    public static class Player
    {
        public static Action[] levels;
        public static readonly List<GameObject> scene = new List<GameObject>();
        public static bool quit;
        internal static int nextLevel = -1;
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static void Load(int level)
        {
            // Clearing the list sends no message, whereas Unity's level load disables and destroys
            // the old scene's objects.
            scene.Clear();
            Time.timeSinceLevelLoad = 0f;
            levels[level]();
        }

        public static void Frame(IEnumerable<KeyCode> keys)
        {
            Input.last = Input.held;
            Input.held = new HashSet<KeyCode>(keys);

            // Objects created meanwhile are added at the end, so they start in this same loop.
            for (int i = 0; i < scene.Count; i++)
            {
                foreach (MonoBehaviour behaviour in Behaviours(scene[i]))
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                    }
                }
            }
            foreach (GameObject obj in scene.ToArray())
            {
                foreach (MonoBehaviour behaviour in Behaviours(obj))
                {
                    behaviour.Send("Update");
                }
            }
            Trigger();

            Time.timeSinceLevelLoad += Time.deltaTime;
            GameObject gone;
            while ((gone = scene.Find(obj => obj.destroyAt <= Time.timeSinceLevelLoad)) != null)
            {
                scene.Remove(gone);
                // Only OnDisable is sent, and Unity would also send OnDestroy.
                foreach (MonoBehaviour behaviour in Behaviours(gone))
                {
                    behaviour.Send("OnDisable");
                }
            }

            if (nextLevel >= 0)
            {
                Load(nextLevel);
                nextLevel = -1;
            }
        }

        static MonoBehaviour[] Behaviours(GameObject obj)
        {
            return obj.components.OfType<MonoBehaviour>().ToArray();
        }

        // OnTriggerEnter goes to both objects when an enabled trigger and an enabled collider that is not one begin to overlap;
        // objects that leave the scene at the end of this frame take no part, as in Unity.
        static void Trigger()
        {
            // No Rigidbody is needed here, and Unity sends OnTriggerEnter only when one of the two
            // objects has one. There is also no OnTriggerStay or OnTriggerExit.
            Collider[] colliders = scene.Where(obj => obj.destroyAt > Time.timeSinceLevelLoad + Time.deltaTime)
                .Select(obj => obj.collider).Where(c => c != null && c.enabled).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => !c.isTrigger))
                {
                    Tuple<Collider, Collider> pair = Tuple.Create(trigger, other);
                    if (!Overlap(trigger.transform, other.transform))
                    {
                        continue;
                    }
                    now.Add(pair);
                    if (!touching.Contains(pair))
                    {
                        foreach (MonoBehaviour behaviour in Behaviours(trigger.gameObject))
                        {
                            behaviour.Send("OnTriggerEnter", other);
                        }
                        foreach (MonoBehaviour behaviour in Behaviours(other.gameObject))
                        {
                            behaviour.Send("OnTriggerEnter", trigger);
                        }
                    }
                }
            }
            touching = now;
        }

        static bool Overlap(Transform a, Transform b)
        {
            return Math.Abs(a.position.x - b.position.x) * 2f < a.localScale.x + b.localScale.x
                && Math.Abs(a.position.y - b.position.y) * 2f < a.localScale.y + b.localScale.y
                && Math.Abs(a.position.z - b.position.z) * 2f < a.localScale.z + b.localScale.z;
        }
    }
}
