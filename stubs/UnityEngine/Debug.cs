// Stand-in for the Unity engine (the host, not rebuilt): the console is standard output.
namespace UnityEngine {
    public static class Debug {

        public static void Log(object message) {
            System.Console.WriteLine(message);
        }
    }
}
