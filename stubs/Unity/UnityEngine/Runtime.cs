// Stand-in for UnityEngine's runtime services: Time, Debug, Application, Screen and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = .02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Errors and exceptions are counted so the host can report them.</summary>
        internal static readonly List<string> Errors = new();
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) { Errors.Add(message?.ToString()); Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Errors.Add(exception.ToString()); Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityPlayer");
        public static bool isPlaying => true;
        internal static bool quitRequested;
        /// <summary>
        /// This only sets a flag for the host to read. In a Unity player, Quit shuts the
        /// application down.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here. Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        /// <summary>Kept in PlayerPrefs under Unity's own key, so it survives a restart as in a Unity player.</summary>
        public static bool fullScreen
        {
            get => PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) == 1;
            set => PlayerPrefs.SetInt("Screenmanager Fullscreen mode", value ? 1 : 0);
        }
    }

    /// <summary>Preferences in memory, written to PlayerPrefs.json under persistentDataPath by Save and read back at start.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new();
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            _values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new() : new();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();
        public static void SetInt(string key, int value) => _values[key] = (long)value;
        public static void SetFloat(string key, float value) => _values[key] = (double)value;
        public static void SetString(string key, string value) => _values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => _values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }
}
