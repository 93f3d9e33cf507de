// Stands in for the engine's Time, Application, Screen and Debug: frame time driven by EngineHost.Step,
// the version from ProjectSettings/version.txt, a 1920x1080 screen, and a log that also lands in
// EngineHost.Log.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void ResetTime()
        {
            time = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string versionText;

        public static string version
        {
            get
            {
                if (versionText == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "version.txt");
                    versionText = File.Exists(path) ? File.ReadAllText(path).Trim() : "1.0";
                }
                return versionText;
            }
        }

        /// <summary>
        /// This is always LinuxPlayer, whatever machine the host runs on. Unity reports the
        /// platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// This only sets a flag the host can read, and nothing stops. Unity's Quit shuts the
        /// player down, and is ignored in the editor.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    // The device's screen: 1920x1080 unless SetResolution (the host standing in for another device) changes it.
    public static class Screen
    {
        static int w = 1920, h = 1080;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
        /// <summary>
        /// fullscreen is ignored, and width and height change at once. In Unity the switch takes
        /// effect when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    sealed class StandInLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new StandInLogger();

        static void Write(string prefix, object message)
        {
            if (!unityLogger.logEnabled) return;
            string text = prefix + (message == null ? "Null" : message.ToString());
            Console.WriteLine(text);
            EngineHost.Log.Add(text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        // Exceptions of game scripts are always recorded, so a test can see them.
        public static void LogException(Exception exception)
        {
            string text = "Exception: " + exception;
            Console.Error.WriteLine(text);
            EngineHost.Log.Add(text);
        }

        /// <summary>
        /// The body is empty here. Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
