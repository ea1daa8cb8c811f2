// Stand-in for Unity's engine (UnityEngine.Application): save folder from the environment; URLs and quitting are printed.
using System;
using System.IO;

namespace UnityEngine
{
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

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.QuitRequested = true;
        }
    }
}
