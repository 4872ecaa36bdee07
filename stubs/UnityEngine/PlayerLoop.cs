// Stand-in for the Unity engine, which is not rebuilt here: the player loop that loads scenes,
// runs frames and coroutines, and the Application, Time and Resources members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers the scene builders and resources, and runs frames.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        internal static string PendingLevel;

        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Set by Application.Quit; the host ends then.
        /// </summary>
        public static bool HasQuit { get; set; }

        /// <summary>
        /// Application.LoadLevel(name) builds the new scene with this.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>
        /// Takes the object out of the scene; Resources.Load returns it.
        /// </summary>
        public static void RegisterResource(string path, GameObject asset)
        {
            foreach (var o in asset.Tree())
            {
                Objects.Remove(o);
            }
            Resources[path] = asset;
        }

        /// <summary>
        /// Start for the scripts not started yet, then FixedUpdate, Update, the coroutines' steps and
        /// LateUpdate on active objects; then a pending level load.
        /// </summary>
        public static void RunFrame()
        {
            foreach (var behaviour in Behaviours().Where(b => b.isActiveAndEnabled && !b.Started))
            {
                Awake(behaviour);
                behaviour.Started = true;
                Invoke(behaviour, "Start", null);
            }
            Call("FixedUpdate");
            Call("Update");
            foreach (var routine in _routines.ToList())
            {
                if (routine.Owner.isActiveAndEnabled && Time.time >= routine.ResumeAt)
                {
                    Step(routine);
                }
            }
            Call("LateUpdate");
            Time.Frame++;
            if (PendingLevel != null)
            {
                Load();
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var started = new Routine { Owner = owner, Steps = routine };
            _routines.Add(started);
            Step(started);
        }

        /// <summary>
        /// Calls the named method, public or not, passing the value only when the method takes a
        /// parameter. Exceptions are logged, as the engine does. False when there is no such method.
        /// </summary>
        internal static bool Invoke(MonoBehaviour behaviour, string name, object value)
        {
            var key = (behaviour.GetType(), name);
            MethodInfo method;
            if (!_methods.TryGetValue(key, out method))
            {
                method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                _methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Call(string method)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Invoke(behaviour, method, null);
                }
            }
        }

        private static void Awake(MonoBehaviour behaviour)
        {
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Invoke(behaviour, "Awake", null);
            }
        }

        private static void Step(Routine routine)
        {
            try
            {
                if (routine.Steps.MoveNext())
                {
                    var wait = routine.Steps.Current as WaitForSeconds;
                    routine.ResumeAt = wait == null ? 0 : Time.time + wait.Seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            _routines.Remove(routine);
        }

        /// <summary>
        /// Replaces every object but those kept with the new scene, then wakes its active scripts.
        /// </summary>
        private static void Load()
        {
            var level = PendingLevel;
            PendingLevel = null;
            foreach (var removed in Objects.Where(o => !o.Kept))
            {
                removed.Removed = true;
            }
            Objects.RemoveAll(o => !o.Kept);
            _routines.RemoveAll(r => !r.Owner.gameObject.Kept);
            Application.loadedLevelName = level;
            Time.LevelLoadFrame = Time.Frame;
            _scenes[level]();
            foreach (var behaviour in Behaviours().Where(b => b.isActiveAndEnabled))
            {
                Awake(behaviour);
            }
        }

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Steps;
            public float ResumeAt;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// The level loads at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            PlayerLoop.PendingLevel = name;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerLoop.HasQuit = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }

    /// <summary>
    /// Game time: every frame is 1/60 s.
    /// </summary>
    public static class Time
    {
        internal static int Frame;
        internal static int LevelLoadFrame;

        public static float deltaTime => 1f / 60;

        public static float time => Frame * deltaTime;

        public static float timeSinceLevelLoad => (Frame - LevelLoadFrame) * deltaTime;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return PlayerLoop.Resources.TryGetValue(path, out asset) ? (T)asset : null;
        }
    }
}
