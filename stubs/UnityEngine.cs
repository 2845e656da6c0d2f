// A stand-in for the Unity engine: only the members that the game's scripts call, plus the
// few that the start (example/) drives it with. It runs the scripts frame by frame as Unity does.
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
        public virtual string name { get; set; }

        // The object goes at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            // Only this object leaves Engine.objects. Its children stay and keep running, unlike
            // Unity, which destroys the whole hierarchy.
            Engine.destroyed.Add(obj);
        }

        // A new active object with a copy of each component's fields.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The clone is always active and ignores the rotation. Unlike Unity, it does not keep
            // an inactive original's state and copies no children.
            GameObject copy = new GameObject(original.name + "(Clone)");
            foreach (Component component in original.components.Skip(1)) {
                Component added = copy.AddComponent(component.GetType());
                for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        field.SetValue(added, field.GetValue(component));
                    }
                }
            }
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is skipped silently. Unity's default logs an error
            // when no receiver is found.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                behaviour.Call(methodName);
            }
        }

        // Active objects only, as in Unity.
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs to its first yield at once; the frame resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { body = routine });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.repeats.Add(new Engine.Repeat { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        // A message is found by name, private too; an exception is logged and the frame goes on.
        internal void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try {
                method?.Invoke(this, null);
            } catch (TargetInvocationException e) {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position {
            // Parent positions are simply added. Rotation and scale, which Unity applies, play no
            // part.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation)
        {
            localPosition = localPosition + translation;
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

        public static Vector2 left => new Vector2(-1f, 0f);

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Fed by the start: the keys that went down this frame and the horizontal axis.
    public static class Input
    {
        public static HashSet<string> keysDown = new HashSet<string>();
        public static float horizontal;

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static float GetAxis(string axisName)
        {
            // Returns the raw value with no smoothing, unlike Unity's default Horizontal axis,
            // which eases toward the pressed key's value.
            return axisName == "Horizontal" ? horizontal : 0f;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class Resources
    {
        // The art ships beside the game, in its Resources folder; null where there is none.
        public static T Load<T>(string path) where T : Object, new()
        {
            // Returns an empty object named after the path whenever a matching png sits in a
            // Resources folder beside the program. Unity instead loads assets built from the
            // project's Resources folders.
            return File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
        }
    }

    public class Animator : Component
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object value) && (bool)value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out object value) ? (float)value : 0f;
        }
    }

    public class AudioSource : Component
    {
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            // isPlaying stays true until Stop. In Unity it turns false when a clip that does not
            // loop ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    // Not Unity's: the frame loop, the registered scenes and the objects of the current one.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Repeat> repeats = new List<Repeat>();
        private static int frame;

        internal class Routine
        {
            public IEnumerator body;
            public float at;
            public int frame;
        }

        internal class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
                behaviour.Call("Update");
            }
            foreach (Routine routine in routines.ToList()) {
                if (routine.frame < frame && Time.time >= routine.at && routines.Remove(routine)) {
                    Resume(routine);
                }
            }
            foreach (Repeat repeat in repeats.ToList()) {
                while (repeats.Contains(repeat) && Time.time >= repeat.due) {
                    repeat.due += repeat.rate;
                    repeat.owner.Call(repeat.method);
                }
            }
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.keysDown.Clear();
        }

        // The behaviours of the active objects of this scene, each checked as it comes.
        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => objects.Contains(b.gameObject) && b.gameObject.activeInHierarchy);
        }

        internal static void Resume(Routine routine)
        {
            try {
                if (routine.body.MoveNext()) {
                    routine.at = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
                    routine.frame = frame;
                    routines.Add(routine);
                }
            } catch (Exception e) {
                Debug.Log(e);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The current scene's objects go and the one registered under that name is built.
        public static void LoadScene(string sceneName)
        {
            // Builds the new scene at once, in the middle of the caller's frame. Unity loads it in
            // the next frame.
            Engine.objects.Clear();
            Engine.routines.Clear();
            Engine.repeats.Clear();
            Engine.scenes[sceneName]();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
