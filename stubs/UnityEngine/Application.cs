// Stand-in for the Unity engine's Application, AsyncOperation, Time and Screen (no engine here):
// scene loads through the host's registered builders, simulated time (a frame is 1/60 s), a fixed 1280x720 screen.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }

    public static class Application
    {
        static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? "data/";

        public static int loadedLevel { get; internal set; } = -1;

        public static string loadedLevelName { get; internal set; } = "";

        public static bool isLoadingLevel
        {
            get { return Host.pendingLevel >= 0; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        // setting GAME_DATA (default data/), or what Host.Reset was given; the folder is made on use
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set { dataPath = value; }
        }

        // the level loads at the end of the frame
        public static void LoadLevel(int index)
        {
            Host.RequestLoad(index);
        }

        public static void LoadLevel(string name)
        {
            Host.RequestLoad(Host.SceneIndex(name));
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            if (Host.RequestLoad(index))
            {
                Host.loads.Add(op);
            }
            return op;
        }

        // the host stops after this frame
        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Time
    {
        internal static double now;
        internal static double real;
        internal static bool inFixed;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : timeScale / 60f; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)real; }
        }

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
