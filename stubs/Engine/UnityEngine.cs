// Stands in for Unity's scene objects, components and player services so that the game runs without Unity;
// the host builds the scene, feeds Input and calls PlayerLoop.Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        /// <summary>
        /// Only GameObjects can be cloned here, and a component fails the cast. Unity also accepts
        /// a component, cloning its GameObject and returning the copied component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ((GameObject)original).Clone(null);
        }

        /// <summary>
        /// Destroys at once and, for a component, destroys its whole GameObject. Unity removes only
        /// the given component and does so at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.DestroyTree();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object obj)
        {
            return obj is Object other && this == other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            All.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the components.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Awake runs at the next PlayerLoop.Frame, not inside AddComponent as in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive) where T : class
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.active = active;
            copy.hideFlags = hideFlags;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.parent = parent;
            foreach (Component component in components.Skip(1))
            {
                // MemberwiseClone copies references as they are, so a field pointing into the
                // original hierarchy still points there in the copy. Unity redirects such
                // references to the cloned objects.
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            transform.parent = null;
            destroyed = true;
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            All.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            // Keeps localPosition, so the world position changes with the new parent; Unity's
            // parent setter keeps the world position instead.
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public new string name
        {
            get { return gameObject.name; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : parent.rotation.Inverse() * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Scales by this transform's localScale only and ignores the ancestors' scale, which
        /// Unity's TransformPoint includes.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return position + rotation * scaled;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = rotation.Inverse() * (point - position);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private List<Routine> routines = new List<Routine>();

        public void StartCoroutine(IEnumerator routine)
        {
            Routine started = new Routine(routine);
            if (started.Step())
            {
                routines.Add(started);
            }
        }

        internal void RunCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (Time.time >= routine.ResumeTime && !routine.Step())
                {
                    routines.Remove(routine);
                }
            }
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.routines = new List<Routine>();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }

        private sealed class Routine
        {
            private readonly IEnumerator enumerator;
            public float ResumeTime;

            public Routine(IEnumerator enumerator)
            {
                this.enumerator = enumerator;
            }

            public bool Step()
            {
                if (!enumerator.MoveNext())
                {
                    return false;
                }
                // Only WaitForSeconds delays the routine; any other yielded value resumes it on
                // the next frame. Unity instead runs a yielded IEnumerator as a nested routine
                // first.
                WaitForSeconds wait = enumerator.Current as WaitForSeconds;
                ResumeTime = wait == null ? 0f : Time.time + wait.Seconds;
                return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class PlayerLoop
    {
        private const float FrameTime = 1f / 60f;

        public static void LoadScene(Action build)
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.destroyed)
                {
                    go.DestroyTree();
                }
            }
            build();
            Run("Awake", b => !b.awoken, b => b.awoken = true);
        }

        public static GameObject[] Objects
        {
            get { return GameObject.All.ToArray(); }
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Run("Awake", b => !b.awoken, b => b.awoken = true);
            Run("Start", b => !b.started, b => b.started = true);
            Run("Update", b => b.started, null);
            foreach (MonoBehaviour behaviour in Active())
            {
                behaviour.RunCoroutines();
            }
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Active()
        {
            return GameObject.All.ToArray().Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray())
                .Where(b => !b.destroyed && (b.enabled || !b.awoken));
        }

        private static void Run(string method, Func<MonoBehaviour, bool> when, Action<MonoBehaviour> mark)
        {
            foreach (MonoBehaviour behaviour in Active())
            {
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy || !when(behaviour) || method != "Awake" && !behaviour.enabled)
                {
                    continue;
                }
                if (mark != null)
                {
                    mark(behaviour);
                }
                MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                if (info != null)
                {
                    info.Invoke(behaviour, null);
                }
            }
        }
    }

    /// <summary>
    /// Plain fields advanced only by PlayerLoop.Frame, in fixed 1/60 s steps; Unity measures real
    /// frame time.
    /// </summary>
    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = ".";
        public static bool quitRequested;

        /// <summary>
        /// Only sets quitRequested, rather than closing the application as Unity's Quit does in a
        /// player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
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
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        JoystickButton7
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            touches.Clear();
            touches.Add(new Touch { position = position, phase = phase });
        }

        /// <summary>
        /// A touch keeps its phase until the host replaces it or it ends, so a Began touch is
        /// reported again every frame. Unity moves a touch on from Began after one frame.
        /// </summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            if (touches.Count > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled))
            {
                touches.Clear();
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        private Vector3 Extent
        {
            get { return new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 0f); }
        }

        /// <summary>
        /// Treats the camera as orthographic and unrotated, scaling through orthographicSize and
        /// the Screen aspect; Unity also applies rotation and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            Vector3 local = point - transform.position;
            return new Vector3(local.x / Extent.x / 2f + 0.5f, local.y / Extent.y / 2f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            return transform.position + new Vector3((point.x - 0.5f) * 2f * Extent.x, (point.y - 0.5f) * 2f * Extent.y, point.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// A plain field that stays true until Stop; Unity's isPlaying turns false when the clip
        /// finishes.
        /// </summary>
        public bool isPlaying;

        public void PlayOneShot(AudioClip sound)
        {
            Console.WriteLine("Sound: " + sound.name);
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Music: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("Music stopped");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
