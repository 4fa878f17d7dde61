// Stand-in for UnityEngine.Debug (Unity engine, not available here): writes each message as a line to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static bool isEnabled = true;

        public static void Log(object message) { if (isEnabled) System.Console.WriteLine(message); }
        public static void LogWarning(object message) { if (isEnabled) System.Console.WriteLine("WARNING: " + message); }
        public static void LogError(object message) { if (isEnabled) System.Console.WriteLine("ERROR: " + message); }
    }
}
