// Stand-in for Unity's engine (UnityEngine.Application, RuntimePlatform): save folder from the environment; URLs and quitting are printed.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>$PERSISTENT_DATA_PATH if set, else ./save; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The desktop player of the machine running the stand-in.</summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.QuitRequested = true;
        }
    }
}
