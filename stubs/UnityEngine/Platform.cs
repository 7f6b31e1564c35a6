// Stand-in for the Unity engine's services and the device (UnityEngine): time, input set by the host,
// PlayerPrefs kept in a file between runs (written by Save), Resources read from the output's
// Resources/ folder, the system language from the current culture, Debug.Log to standard output,
// and audio, social, vibration and Android calls that only log what they were asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one fiftieth of a second; in Unity, deltaTime is the measured length of each
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            // Only text assets come back, so asking for any other type gives null even when the
            // file exists; Unity loads assets of any type.
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public enum SystemLanguage { Arabic, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
                    culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip) => Debug.Log("[audio] " + name + " plays " + clip?.name + (mute ? " (muted)" : ""));
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() => Debug.Log("[social] leaderboard shown");
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[device] vibrate");
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// No Java field is read; the result is just a new object whose class name is the dotted
        /// path, unlike Unity, which reads the static field through JNI.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(className + "." + fieldName);
        public void Call(string methodName, params object[] args) => Debug.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
