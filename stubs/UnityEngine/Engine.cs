// Stand-in for the Unity engine: objects, components, the frame loop, coroutines, resources, scenes, input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }
    public enum KeyCode { Escape = 27 }
    public class HideInInspector : Attribute { }

    public class Object
    {
        internal bool m_destroyed;
        public string name;
        public HideFlags hideFlags;
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Only a GameObject can be copied here, and any other Object fails the cast, unlike
        /// Unity's Instantiate, which also copies components and assets.
        /// </summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Clone(null);
        /// <summary>
        /// Destruction happens at once here, whereas Unity's Destroy waits until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj) obj.Kill();
        }
        internal virtual void Kill() => m_destroyed = true;
    }

    public class GameObject : Object
    {
        internal static List<GameObject> s_scene = new List<GameObject>();
        internal List<Component> m_components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            s_scene.Add(this);
        }
        public static GameObject Find(string name) => s_scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.m_children.Where(c => c.gameObject.activeSelf))
            {
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
        Component Add(Component c)
        {
            c.gameObject = this;
            m_components.Add(c);
            return c;
        }
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent ? name : name + "(Clone)") { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in m_components)
            {
                Component twin = copy.Add((Component)Activator.CreateInstance(c.GetType()));
                // Only public instance fields are copied, and object references keep pointing at
                // the original's objects. Unity also copies serialized private fields and
                // redirects references inside the cloned hierarchy to the copies.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(twin, f.GetValue(c));
            }
            foreach (Transform child in transform.m_children) child.gameObject.Clone(copy.transform);
            return copy;
        }
        internal void Unlist()
        {
            s_scene.Remove(this);
            foreach (Transform child in transform.m_children) child.gameObject.Unlist();
        }
        internal override void Kill()
        {
            base.Kill();
            s_scene.Remove(this);
            foreach (Component c in m_components.ToArray()) c.Kill();
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.Kill();
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal override void Kill()
        {
            base.Kill();
            gameObject.m_components.Remove(this);
        }
    }

    public class Transform : Component
    {
        Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent
        {
            get => m_parent;
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
            }
        }
        public Transform Find(string name) => m_children.FirstOrDefault(c => c.gameObject.name == name);
        public Matrix4x4 localToWorldMatrix => new Matrix4x4(TransformPoint);
        internal Quaternion rotation => m_parent ? m_parent.rotation * localRotation : localRotation;
        internal Vector3 position => TransformPoint(new Vector3());
        internal Vector3 TransformPoint(Vector3 p)
        {
            p = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_parent ? m_parent.TransformPoint(p) : p;
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRotation) * ((m_parent ? m_parent.InverseTransformPoint(p) : p) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }
    }

    public class MonoBehaviour : Component
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
        }
        static List<Routine> s_routines = new List<Routine>();
        internal bool m_started;

        public void StartCoroutine(IEnumerator routine) => Step(new Routine { owner = this, steps = routine });
        static void Step(Routine r)
        {
            s_routines.Remove(r);
            r.frame = Time.frameCount;
            if (r.steps.MoveNext()) s_routines.Add(r);
        }
        internal static void Resume(bool endOfFrame)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                object wait = r.steps.Current;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) s_routines.Remove(r);
                else if (wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && (wait == null ? r.frame < Time.frameCount
                    : wait is WaitForSeconds s ? Time.time >= s.m_until : ((AsyncOperation)wait).isDone)) Step(r);
            }
        }
        internal override void Kill()
        {
            Call("OnDestroy");
            base.Kill();
        }
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float m_until;
        public WaitForSeconds(float seconds) => m_until = Time.time + seconds;
    }

    public class AsyncOperation
    {
        internal string m_scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        public static int frameCount { get; private set; }
        /// <summary>
        /// Time advances a fixed 0.05 s per frame, so 20 frames make one second; Unity's time
        /// follows the real clock.
        /// </summary>
        public static float time => frameCount * 0.05f;

        // The host's entry: runs frames as the engine's player loop does.
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                frameCount++;
                Input.NextFrame();
                List<MonoBehaviour> live = GameObject.s_scene.SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
                // Only Start, Update and OnDestroy are ever called here, so unlike in Unity, Awake
                // and OnEnable never run.
                foreach (MonoBehaviour b in live.Where(b => b && !b.m_started && b.gameObject.activeInHierarchy))
                {
                    b.m_started = true;
                    b.Call("Start");
                }
                foreach (MonoBehaviour b in live.Where(b => b && b.m_started && b.gameObject.activeInHierarchy)) b.Call("Update");
                MonoBehaviour.Resume(false);
                MonoBehaviour.Resume(true);
                SceneManagement.SceneManager.EndOfFrame();
            }
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        public static void Register(string path, GameObject prefab)
        {
            prefab.Unlist();
            s_assets[path] = prefab;
        }
        public static Object Load(string path) => s_assets.GetValueOrDefault(path);
    }

    public static class Input
    {
        static KeyCode? s_pressed, s_down;
        public static void Press(KeyCode key) => s_pressed = key;
        public static bool GetKeyDown(KeyCode key) => s_down == key;
        internal static void NextFrame()
        {
            s_down = s_pressed;
            s_pressed = null;
        }
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Quit only raises quitting and the process keeps running, whereas in Unity the player
        /// exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static string s_active, s_next;
        static AsyncOperation s_loading;

        public static void Register(string name, Action build) => s_builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = s_active };
        public static void LoadScene(string name) => s_next = name;
        public static AsyncOperation LoadSceneAsync(string name) => s_loading = new AsyncOperation { m_scene = name };

        internal static void EndOfFrame()
        {
            if (s_loading != null)
            {
                s_loading.progress = Math.Min(s_loading.progress + 0.1f, 0.9f);
                if (s_loading.progress >= 0.9f && s_loading.allowSceneActivation)
                {
                    s_next = s_loading.m_scene;
                    s_loading.progress = 1;
                    s_loading.isDone = true;
                    s_loading = null;
                }
            }
            if (s_next == null) return;
            foreach (GameObject g in GameObject.s_scene.ToArray()) Object.DestroyImmediate(g);
            s_active = s_next;
            s_next = null;
            // A scene name with no builder throws KeyNotFoundException here, whereas Unity logs an
            // error and loads nothing.
            s_builders[s_active]();
        }
    }
}
