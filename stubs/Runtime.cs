// Stand-in for the engine's runtime services (UnityEngine: Time, Input, Screen, Debug, Application,
// Random, PlayerPrefs, Mathf, coroutine waits and the script attributes), as the scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Time
    {
        /// <summary>
        /// Scaled seconds since the first scene began.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1920 by 1080 in this stub, unlike Unity, which reports the
        /// current window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        private static readonly HashSet<object> _pending = new HashSet<object>();
        private static readonly HashSet<object> _down = new HashSet<object>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => _down.Contains(button);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void Press(object buttonOrKey) => _pending.Add(buttonOrKey);

        internal static void BeginFrame()
        {
            _down.UnionWith(_pending);
            _pending.Clear();
        }

        internal static void EndFrame() => _down.Clear();

        internal static void Clear()
        {
            _pending.Clear();
            _down.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());

        public static void LogWarning(object message) => Engine.Print("Warning: " + message);

        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Quit only sets Engine.QuitRequested in this stub, unlike Unity, which closes the running
        /// player application.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
    }

    /// <summary>
    /// Kept in memory and written as key=value lines by Save to FilePath; no path, no file.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _values;
        private static string _filePath;

        public static string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, int>();
                if (_filePath != null && File.Exists(_filePath))
                {
                    foreach (string[] pair in File.ReadAllLines(_filePath).Select(l => l.Split('=')).Where(p => p.Length == 2))
                    {
                        if (int.TryParse(pair[1], out int value)) _values[pair[0]] = value;
                    }
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (_filePath != null) File.WriteAllLines(_filePath, Values.Select(p => $"{p.Key}={p.Value}"));
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Lerp(float a, float b, float t) => LerpUnclamped(a, b, Clamp01(t));
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;

        /// <summary>
        /// Halves round to even, as the engine's does.
        /// </summary>
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// A running routine: nested routines run inside it, and each wait is checked once a frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _resumeAt;
        internal bool done;
        internal int lastStep;

        internal Coroutine(IEnumerator routine) => _stack.Push(routine);

        internal bool Ready() => _wait switch
        {
            WaitForSeconds _ => Time.time >= _resumeAt - 1e-5f,
            CustomYieldInstruction custom => !custom.keepWaiting,
            _ => true,
        };

        internal void Step()
        {
            lastStep = Engine.Frame;
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogError($"Exception: {e}");
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    done = _stack.Count == 0;
                    continue;
                }
                _wait = top.Current;
                if (_wait is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (_wait is WaitForSeconds seconds) _resumeAt = Time.time + seconds.seconds;
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    /// <summary>
    /// The header, tooltip, range and line-count arguments are dropped in this stub, unlike Unity,
    /// whose attributes keep them in public fields such as header, tooltip, min and max.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    public class SpaceAttribute : Attribute { }

    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }
}
