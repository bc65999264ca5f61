// Part of a plain stand-in for the Unity engine (not Unity's code): scenes, built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is offered in this stub, set when CompletePendingLoads builds the scene. Unity's
    /// AsyncOperation also has progress, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public bool IsValid() { return data != null && data.isLoaded; }

        // Root objects, inactive ones too, in creation order.
        public GameObject[] GetRootGameObjects()
        {
            if (data == null) return new GameObject[0];
            List<GameObject> list = data.roots.FindAll(g => !g.destroyed);
            list.Sort((a, b) => a.serial.CompareTo(b.serial));
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return ReferenceEquals(a.data, b.data); }
        public static bool operator !=(Scene a, Scene b) { return !ReferenceEquals(a.data, b.data); }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        private struct PendingLoad
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
        }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<PendingLoad> pending = new List<PendingLoad>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return Engine.loadedScenes.Count; } }

        public static Scene GetActiveScene()
        {
            return Engine.activeScene == null ? default(Scene) : new Scene(Engine.activeScene);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in Engine.loadedScenes)
                if (s.name == name) return new Scene(s);
            return default(Scene);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Built at the end of the current frame from the builder the host registered.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !builders.ContainsKey(sceneName))
            {
                // This stub reports it with Debug.Log, where Unity logs it as an error. In both,
                // the call returns null.
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add(new PendingLoad { name = sceneName, mode = mode, op = op });
            return op;
        }

        internal static void CompletePendingLoads()
        {
            if (pending.Count == 0) return;
            PendingLoad[] loads = pending.ToArray();
            pending.Clear();
            foreach (PendingLoad p in loads)
            {
                Build(p.name, builders[p.name], p.mode, p.mode == LoadSceneMode.Single);
                p.op.isDone = true;
            }
        }

        // Runs the builder (objects created go to the new scene), unloads the others in single mode,
        // then runs Awake/OnEnable of the new scene's objects and raises sceneLoaded.
        internal static Scene Build(string name, Action build, LoadSceneMode mode, bool makeActive)
        {
            SceneData sd = new SceneData { name = name, isLoaded = true, building = true };
            Engine.loadedScenes.Add(sd);
            SceneData previous = Engine.creationTarget;
            Engine.creationTarget = sd;
            try
            {
                if (build != null) build();
            }
            finally
            {
                Engine.creationTarget = previous;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in Engine.loadedScenes.ToArray())
                    if (other != sd) Unload(other);
            }
            if (makeActive) Engine.activeScene = sd;
            sd.building = false;
            foreach (GameObject root in sd.roots.ToArray())
                if (!root.destroyed) Engine.Refresh(root);
            Scene scene = new Scene(sd);
            Action<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers != null)
            {
                foreach (Delegate d in handlers.GetInvocationList())
                {
                    try { ((Action<Scene, LoadSceneMode>)d)(scene, mode); }
                    catch (Exception ex) { Engine.LogException(ex); }
                }
            }
            return scene;
        }

        private static void Unload(SceneData s)
        {
            foreach (GameObject root in s.roots.ToArray()) Engine.DestroyGameObject(root);
            s.isLoaded = false;
            Engine.loadedScenes.Remove(s);
            if (Engine.activeScene == s) Engine.activeScene = null;
        }

        internal static void Reset()
        {
            builders.Clear();
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
