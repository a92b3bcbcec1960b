// Stands in for the Unity engine: input, time, log, application, sound and UI text
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Dictionary<string, float> _axes = new Dictionary<string, float>();
        static HashSet<string> _held = new HashSet<string>(), _pending = new HashSet<string>(), _down = new HashSet<string>(), _up = new HashSet<string>();

        /// <summary>
        /// The touches of this frame, set by the host
        /// </summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        /// <summary>
        /// Sets the axes and buttons held from the next frame on, by the host
        /// </summary>
        public static void Hold(Dictionary<string, float> axes, IEnumerable<string> buttons)
        {
            _axes = axes;
            _pending = new HashSet<string>(buttons);
        }

        internal static void NextFrame()
        {
            _down = new HashSet<string>(_pending.Except(_held));
            _up = new HashSet<string>(_held.Except(_pending));
            _held = new HashSet<string>(_pending);
        }

        public static float GetAxisRaw(string axis) => _axes.TryGetValue(axis, out float value) ? value : 0.0f;
        public static bool GetButton(string button) => _held.Contains(button);
        public static bool GetButtonDown(string button) => _down.Contains(button);
        public static bool GetButtonUp(string button) => _up.Contains(button);
    }

    public static class Time
    {
        //A fixed frame of fifty frames a second
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class AudioListener
    {
        /// <summary>
        /// Whether all sound is muted
        /// </summary>
        public static bool pause;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
