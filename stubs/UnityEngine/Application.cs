// Stand-in for Unity's Application, Debug, Time, PlayerPrefs, Random, Resources, SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static void LoadLevel(string name) => Host.LoadLevel(name);

        /// <summary>Only asks the host to stop.</summary>
        public static void Quit() => Host.QuitRequested = true;

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            try { logMessageReceived?.Invoke(message, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("log handler failed: " + e.Message); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);

        public static void LogError(object message) => Application.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Error);

        public static void LogException(Exception exception) =>
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>Held in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;

        public static void SetString(string key, string value) => values[key] = value;

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key) => values.Remove(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is left out.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    /// <summary>Reads the game's data from the Resources folder beside the build.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            // A matching file is always read as text into a TextAsset, so asking for any other T
            // gives null even when the file exists, while Unity would load that asset type.
            return files.Length == 0 ? null : new TextAsset(File.ReadAllText(files[0])) as T;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => RuntimeInformation.OSDescription;
        public static string deviceType => "Desktop";
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// The machine name stands in for the unique identifier, so every copy on one machine
        /// shares it, unlike Unity, which reports an identifier for the device.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceType => "Null";
        public static string graphicsDeviceVendor => string.Empty;
        public static bool graphicsMultiThreaded => false;
        public static int graphicsShaderLevel => 0;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int maxTextureSize => 0;
        public static bool supportsShadows => false;
        public static int graphicsMemorySize => 0;
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed, unlike Unity, which reports the current screen or window
        /// resolution.
        /// </summary>
        public static int width => 640;
        public static int height => 480;
    }
}
