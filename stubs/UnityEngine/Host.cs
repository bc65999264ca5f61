// Part of a plain stand-in for the Unity engine (not Unity's code): the host's side of the engine
// (what a player build does on its own): reset, scene builders, prefabs and the frame loop.
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private static double fixedAccumulator;

        // Unscaled length of one frame.
        public static float frameTime = 0.02f;

        // Frames run since Reset.
        public static int frameCount { get; private set; }

        // Forgets every scene, object, prefab, builder, asset, input, time and log state.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Physics2D.Reset();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
            EventSystem.enabledSystems.Clear();
            Application.quitRequested = false;
            Application.openedURLs.Clear();
            Debug.messages.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Random.rng = new System.Random(12345);
            frameCount = 0;
            frameTime = 0.02f;
            fixedAccumulator = 0;
        }

        // A scene that SceneManager.LoadSceneAsync(name) builds at the end of the frame.
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.builders[name] = build;
        }

        // Builds a scene now (Awake/OnEnable after the build, sceneLoaded raised as additive) and makes it active.
        public static Scene CreateScene(string name, Action build)
        {
            return SceneManager.Build(name, build, LoadSceneMode.Additive, true);
        }

        // Objects created in build are prefab assets: no scene, no messages, not found by Find.
        public static GameObject Prefab(Func<GameObject> build)
        {
            SceneData previous = Engine.creationTarget;
            Engine.creationTarget = Engine.prefabScene;
            try
            {
                return build();
            }
            finally
            {
                Engine.creationTarget = previous;
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void RunFrame()
        {
            // Destroys asked between frames (by a click, by an object the host placed) are done first,
            // as at the end of the last frame: in the engine such calls come inside a frame.
            Engine.ProcessDestroys();
            frameCount++;
            Input.BeginFrame();
            float scaled = frameTime * Time.timeScale;
            Time.frameDelta = scaled;
            Time.timeD += scaled;
            Time.unscaledD += frameTime;

            Engine.RunStarts();
            fixedAccumulator += scaled;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Engine.RunStarts();
                    Engine.Broadcast("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            Engine.RunStarts();
            Engine.Broadcast("Update");
            Animator.UpdateAll(Time.deltaTime);
            Engine.RunCoroutines();
            Engine.Broadcast("LateUpdate");
            AudioSource.AdvanceAll(frameTime);
            Engine.ProcessDestroys();
            SceneManager.CompletePendingLoads();
            Input.EndFrame();
        }
    }
}
