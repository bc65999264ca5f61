// Part of a plain stand-in for the Unity engine (not Unity's code): time, input, screen, application,
// cursor, debug log and resources. The host sets what the engine would read from the device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        internal static float frameDelta = 0.02f;
        internal static bool inFixedStep;
        private static float scale = 1f;

        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return Host.frameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Reset()
        {
            timeD = unscaledD = 0;
            frameDelta = 0.02f;
            inFixedStep = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        P = 112
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> held = new HashSet<string>(), nextDown = new HashSet<string>(),
            nextUp = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysNextDown = new HashSet<KeyCode>(),
            keysDown = new HashSet<KeyCode>();

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// This stub returns the same value as GetAxis. In Unity, GetAxisRaw skips the smoothing
        /// that GetAxis applies to keyboard and button input.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // Down (resp. up) is seen during the next frame run after a press (resp. release).
        public static void SetButton(string name, bool pressed)
        {
            if (pressed == held.Contains(name)) return;
            if (pressed) { held.Add(name); nextDown.Add(name); }
            else { held.Remove(name); nextUp.Add(name); }
        }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed == keysHeld.Contains(key)) return;
            if (pressed) { keysHeld.Add(key); keysNextDown.Add(key); }
            else keysHeld.Remove(key);
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void BeginFrame()
        {
            down.UnionWith(nextDown); nextDown.Clear();
            up.UnionWith(nextUp); nextUp.Clear();
            keysDown.UnionWith(keysNextDown); keysNextDown.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            keysDown.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            foreach (HashSet<string> s in new[] { held, nextDown, nextUp, down, up }) s.Clear();
            keysHeld.Clear(); keysNextDown.Clear(); keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so the host can choose a size. In Unity, Screen.width and Screen.height
        /// are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

        public static bool quitRequested { get; internal set; }
        public static List<string> openedURLs { get; } = new List<string>();

        // A folder that exists (created on first use); the host may point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// This stub only records the request. Unity closes the player, and ignores the call in the
        /// editor.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// This stub only records the URL. Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
    }

    public static class Debug
    {
        public static List<string> messages { get; } = new List<string>();
        public static bool echo { get; set; }

        public static void Log(object message)
        {
            string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            messages.Add(text);
            if (echo) Console.WriteLine(text);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Draws nothing in this stub. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || !assets.TryGetValue(path, out Object asset) || Object.IsNull(asset)) return null;
            return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Reset() { assets.Clear(); }
    }
}
