// Stand-in for the Unity engine's static services: Time (frames of 1/30 s stepped by the host),
// Application, Screen (1080 x 1920), SystemInfo, Debug, Input and the engine's enums.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

        internal static void Advance(float step)
        {
            deltaTime = step * _timeScale;
            time += deltaTime;
            realtimeSinceStartup += step;
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, French = 14, Unknown = 42 }
    public enum KeyCode { Escape = 27 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed to LinuxPlayer and English here, where Unity reports the running platform and the
        /// device's language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // Reads PERSISTENT_DATA_PATH or falls back to a save folder beside the binaries,
                // creating it; Unity gives its own per-platform path.
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Host.Report("url: " + url); }

        public static void Quit()
        {
            Host.Report("quit");
            Host.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 400f; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Linux"; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static bool supportsComputeShaders { get { return true; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        /// <summary>
        /// Answers true for every format, ignoring the argument, where Unity checks the device.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return Host.KeysUp.Contains(key); }
    }
}
