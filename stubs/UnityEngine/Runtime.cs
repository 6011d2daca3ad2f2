// Plain stand-in for the Unity engine: time, input, screen, log and application facts fed by the player.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 320 by 480 points; Unity reports the real screen.
        /// </summary>
        public static int width
        {
            get { return 320; }
        }

        public static int height
        {
            get { return 480; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message == null ? "Null" : message.ToString());
        }

        /// <summary>
        /// Prints just as Log does; Unity marks it as a warning.
        /// </summary>
        public static void LogWarning(object message)
        {
            Log(message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }

        public static void OpenURL(string url)
        {
            Engine.Print("[url] " + url);
        }
    }
}
