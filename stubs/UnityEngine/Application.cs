// Stand-in for UnityEngine.Application, Debug and PlayerPrefs (Unity engine, not available here):
// Quit ends the host's loop; the log goes to standard output; persistentDataPath and PlayerPrefs
// live under one data folder, set by the host or the GAME_DATA_DIR environment variable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public static class Application
    {
        private static string _dataFolder;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            // Always reports a Linux player, whatever system the host runs on, where Unity reports
            // the platform actually running.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder that holds saves and preferences: the host sets it, else the
        /// GAME_DATA_DIR environment variable, else a folder in the user's local data.</summary>
        public static string dataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    var fromEnv = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    _dataFolder = string.IsNullOrEmpty(fromEnv)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TrainGame")
                        : fromEnv;
                }
                return _dataFolder;
            }
            set
            {
                _dataFolder = value;
                PlayerPrefs.Reload();
            }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
        }

        public static void Quit()
        {
            if (PlayerLoop.QuitRequested) return;
            PlayerLoop.SendToAll("OnApplicationQuit");
            PlayerLoop.QuitRequested = true;
        }

        internal static void Log(LogType type, string message)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            // The stack trace is always empty here, where Unity passes one when its logging
            // settings produce a trace.
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(LogType.Log, message?.ToString() ?? "Null");
        }

        /// <summary>
        /// The context is ignored. In Unity it only links the console entry to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Application.Log(LogType.Warning, message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Application.Log(LogType.Error, message?.ToString() ?? "Null");
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(LogType.Exception, exception.ToString());
        }

        /// <summary>
        /// Draws nothing, as a built Unity player does. Unity draws such lines only in the editor's
        /// views.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f)
        {
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        internal static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Reload()
        {
            _values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var eq = line.IndexOf('=');
                        if (eq > 0) _values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                return _values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Writes the file on every change, where Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

    }
}
