// Stand-in for the Unity engine (UnityEngine.dll): objects and their life, coroutines, scenes and the frame loop,
// with the members that the game's scripts, stubs/Photon and the example call. The host drives the loop (Engine.Tick).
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
        public virtual string name { get; set; }
        internal virtual bool dead => false;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be passed here, so a component throws InvalidCastException,
        /// whereas Unity's Destroy also removes a single component. The object goes at the start of
        /// the next Tick, not at the end of the current frame as in Unity.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).keep = true;
        public static T[] FindObjectsOfType<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, keep, active = true;
        internal override bool dead => destroyed;

        // The active object of that name.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => activeInHierarchy ? InChildren<T>().ToArray() : new T[0];

        IEnumerable<T> InChildren<T>() =>
            components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.active).SelectMany(c => c.gameObject.InChildren<T>()));

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake();
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool dead => gameObject.dead;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// A plain stored value that does not follow the parent, unlike Unity, where position is in
        /// world space and moves with the parent.
        /// </summary>
        public Vector3 position { get; set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            Transform p = parent;
            SetParent(p);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine, name = routine.GetType().Name.Split('<', '>').ElementAtOrDefault(1) };
            Engine.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(c => c.owner == this);
        /// <summary>
        /// Matches the method name taken from the routine's type name when it was started, so it
        /// also stops routines started from an IEnumerator; Unity's string overload stops only
        /// those started with StartCoroutine(string).
        /// </summary>
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(c => c.owner == this && c.name == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        object waitingFor;
        float resumeAt;

        // Resumes the routine once what it yielded is done; ends it when it finishes or throws.
        internal void Step()
        {
            // Only a pending web request or an unfinished WaitForSeconds holds the routine back.
            // Any other yielded value, a Coroutine included, resumes it on the next frame, whereas
            // Unity waits for a yielded Coroutine to finish.
            if (waitingFor is Networking.UnityWebRequest request && !request.isDone || Engine.time < resumeAt)
                return;
            try
            {
                if (routine.MoveNext())
                {
                    waitingFor = routine.Current;
                    if (waitingFor is WaitForSeconds wait)
                        resumeAt = Engine.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            Engine.routines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The frame loop and the scenes that the host registers by name, in build index order.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static string pendingScene;
        internal static Scene activeScene;
        static bool building;

        public static float time { get; private set; }

        // Runs each frame between Start and Update: the networking plug-in's dispatch.
        public static event Action Frame;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        internal static string SceneName(int buildIndex) => scenes[buildIndex].name;

        public static void Tick(float deltaTime)
        {
            time += deltaTime;
            foreach (GameObject g in doomed.ToArray())
                Kill(g);
            doomed.Clear();
            if (pendingScene != null)
                Load();
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            Safe(Frame);
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.started && b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            foreach (Coroutine c in routines.ToArray())
                if (c.owner.dead || !c.owner.gameObject.activeInHierarchy)
                    routines.Remove(c);
                else if (routines.Contains(c))
                    c.Step();
        }

        static void Load()
        {
            int index = scenes.FindIndex(s => s.name == pendingScene);
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
                if (!Root(g).keep)
                    Kill(g);
            building = true;
            scenes[index].build();
            building = false;
            activeScene = new Scene(scenes[index].name, index);
            Wake();
            SceneManager.Loaded(activeScene);
        }

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

        static void Kill(GameObject g)
        {
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
                if (b.awoken)
                    Call(b, "OnDestroy");
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.gameObject);
        }

        // Awake, once, for each behaviour that is made or first activated (after the whole scene, while one is built).
        internal static void Wake()
        {
            if (building)
                return;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        // Calls a script's method by name, as the engine sends its messages; an exception is printed and play goes on.
        public static object Call(object target, string method, object[] args = null, Type mark = null)
        {
            args = args ?? new object[0];
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length && (mark == null || x.IsDefined(mark)));
            try
            {
                return m?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }

        public static void Safe(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    // A scene loads at the start of the next frame: all but DontDestroyOnLoad objects go, the scene is built, then sceneLoaded.
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = Engine.SceneName(sceneBuildIndex);
        internal static void Loaded(Scene scene) => Engine.Safe(() => sceneLoaded?.Invoke(scene, LoadSceneMode.Single));
    }
}
