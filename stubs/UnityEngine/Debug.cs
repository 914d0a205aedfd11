// Stand-in for the Unity engine's Debug log (no engine here): each message is one line on standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }

        static void Write(string prefix, object message)
        {
            System.Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
