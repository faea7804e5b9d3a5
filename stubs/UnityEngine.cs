// A stand-in for the Unity engine, written for the four scripts in src/: only the members that they
// call, and the few that example/ needs to drive them and read the result. It keeps state and does
// no physics, rendering or sound.
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // The object is gone from its scene, and the Invokes pending on it are dropped.
        public static void Destroy(Object obj)
        {
            SceneManager.objects.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        // A new object belongs to the loaded scene, as in Unity.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;
        public Transform transform { get; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Calls the method of that name, private or public, on each behaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<(MonoBehaviour target, string methodName, float due)> invokes = new();

        public void Invoke(string methodName, float time)
        {
            invokes.Add((this, methodName, Time.time + time));
        }

        // The stand-in's own, for the frame loop: runs the Invokes that are due on scaled time, and
        // drops those of destroyed objects.
        public static void RunInvokes()
        {
            invokes.RemoveAll(i => !SceneManager.objects.Contains(i.target.gameObject));
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                i.target.Call(i.methodName, null);
            }
        }

        internal void Call(string methodName, object value)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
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

        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public class Collider2D : Behaviour { }

    public class Rigidbody2D : Component { }

    public class Animator : Behaviour
    {
        // The bools as set, to be read back.
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Material
    {
        // The colours as set, under their property names.
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public readonly record struct Color(float r, float g, float b, float a)
    {
        public static Color green => new Color(0, 1, 0, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        // The stand-in's own: the frame's unscaled length, and the scaled game time, both kept by the frame loop.
        public static float unscaledDeltaTime;
        public static float time;
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        // The stand-in's own: the keys held, and those pressed and released in this frame, set by the frame loop.
        public static readonly HashSet<KeyCode> held = new(), down = new(), up = new();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // Unity's default axes: D or Right and W or Up give 1, A or Left and S or Down -1.
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow)
            : Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow);

        static float Held(KeyCode key, KeyCode arrow) => held.Contains(key) || held.Contains(arrow) ? 1 : 0;
    }

    public static class Application
    {
        // The host ends when this is raised.
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The stand-in's own: the loaded scene's objects, and the index that LoadScene asked for,
        // which the host builds afresh at the end of the frame.
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static int? requested;

        public static void LoadScene(int sceneBuildIndex)
        {
            requested = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
