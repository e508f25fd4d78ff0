// Stand-in for the Unity engine's player loop, scene loading and keyboard: not the real engine.
// The host (example/) builds the scenes in code and calls Start, Frame and Key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static TextWriter Out = Console.Out;
        public static bool Quit;

        internal static long frame;
        internal static bool loading;
        internal static int activeScene;
        internal static int? sceneToLoad;
        internal static (string name, Action build)[] scenes;
        internal static readonly List<GameObject> roots = new();
        internal static readonly List<(float at, Object obj)> destroys = new();
        internal static readonly HashSet<KeyCode> keysDown = new();
        internal static readonly List<Func<bool>> tweens = new();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static void Print(string line) => Out.WriteLine(line);

        public static void Start(params (string name, Action build)[] sceneList)
        {
            scenes = sceneList;
            frame = 0;
            Quit = false;
            // Random gets a fixed seed here, so every run repeats the same numbers; Unity seeds it
            // differently each run.
            Random.rng = new System.Random(1);
            keysDown.Clear();
            Load(0);
            Frame();
        }

        // Every live object, in hierarchy order; prefabs are not live.
        public static IEnumerable<GameObject> Objects => roots.ToList().SelectMany(r => r.Tree());
        public static GameObject Find(string name) => Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            foreach (var g in go.Tree()) g.live = false;
            return go;
        }

        internal static void Load(int index)
        {
            foreach (var g in roots.ToList()) DestroyNow(g);
            routines.Clear();
            tweens.Clear();
            destroys.Clear();
            Physics2D.touching.Clear();
            activeScene = index;
            loading = true;
            scenes[index].build();
            loading = false;
            foreach (var g in roots.ToList()) Awaken(g);
        }

        /// <summary>
        /// Each frame runs FixedUpdate and Update exactly once with the same fixed step, unlike
        /// Unity, where FixedUpdate may run zero or several times per rendered frame.
        /// </summary>
        public static void Frame()
        {
            if (Quit) return;
            DestroyDue();
            frame++;
            Each(null);
            Each("FixedUpdate");
            Physics2D.Simulate();
            Each("Update");
            foreach (var r in routines.ToList())
            {
                if (Time.time < r.at - 1e-4f) continue;
                routines.Remove(r);
                if (!r.owner.destroyed && r.owner.go.activeInHierarchy) Advance(r.owner, r.routine);
            }
            tweens.RemoveAll(tween => !tween());
            DestroyDue();
            keysDown.Clear();
            if (sceneToLoad is int scene)
            {
                sceneToLoad = null;
                Load(scene);
            }
        }

        // Destroys that are due; also before a frame, so that what was destroyed between frames never starts.
        private static void DestroyDue()
        {
            foreach (var d in destroys.ToList().Where(d => Time.time >= d.at - 1e-4f))
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        // A key press fires started and performed on each action bound to the key or to anyKey; a release fires canceled.
        public static void Key(string key, bool down)
        {
            var code = Enum.GetValues<KeyCode>().FirstOrDefault(k => k.ToString().Equals(key, StringComparison.OrdinalIgnoreCase));
            if (down) keysDown.Add(code);
            foreach (var input in Objects.SelectMany(g => g.GetComponents<PlayerInput>()).Where(Runs).ToList())
                foreach (var action in input.actions.actions.Where(a => a.keys.Contains(key) || a.keys.Contains("anyKey")))
                    action.Fire(down);
        }

        private static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.live && m.go.activeInHierarchy;

        private static void Each(string message)
        {
            foreach (var m in Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (!Runs(m)) continue;
                if (!m.started)
                {
                    m.started = true;
                    Send(m, "Start");
                }
                if (message != null && Runs(m)) Send(m, message);
            }
        }

        internal static void Awaken(GameObject go)
        {
            foreach (var m in go.Tree().Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (m.awoken || m.destroyed) continue;
                m.awoken = true;
                Send(m, "Awake");
            }
        }

        // Sends a message to every running script on the object.
        internal static void SendToAll(GameObject go, string name, object arg)
        {
            foreach (var m in go.GetComponents<MonoBehaviour>().Where(Runs)) Send(m, name, arg);
        }

        internal static void Send(MonoBehaviour m, string name, params object[] args)
        {
            if (!methods.TryGetValue((m.GetType(), name), out var method))
            {
                for (var t = m.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(m.GetType(), name)] = method;
            }
            try
            {
                method?.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                // A script's exception leaves Frame with its own stack trace and stops the caller,
                // whereas Unity logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Advance(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((owner, routine, Time.time + Math.Max(wait, Step)));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (var g in go.Tree().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(x => x.destroyed = true);
            }
            go.transform.parent?.children.Remove(go.transform);
            roots.Remove(go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = Array.FindIndex(Engine.scenes, s => s.name == sceneName);
        public static Scene GetActiveScene() => new() { buildIndex = Engine.activeScene, name = Engine.scenes[Engine.activeScene].name };
    }
}
