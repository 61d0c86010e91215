// Stand-in for Unity's static services: Time, Input, Screen, Application, PlayerPrefs, Debug,
// SystemInfo, WWW and Handheld. Device actions (opening a URL, vibrating) write a line to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.Frame * timeScale;
        public static float unscaledDeltaTime => Engine.Frame;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        private static Vector2? press;

        public static int touchCount => press.HasValue ? 1 : 0;
        public static bool anyKeyDown => press.HasValue;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The index is ignored here and the one press is returned for any index, unlike Unity,
        /// which rejects an index that is not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            return new Touch { position = press.Value };
        }

        /// <summary>
        /// A touch and a mouse press at a screen point, for the next frame.
        /// </summary>
        public static void Tap(float x, float y)
        {
            press = new Vector2(x, y);
            mousePosition = new Vector3(x, y, 0f);
        }

        internal static void EndFrame()
        {
            press = null;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Application
    {
        public static string identifier => "com.studio.waterpark";

        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");

        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// A fixed name in this stub, unlike Unity, which reports the device's model.
        /// </summary>
        public static string deviceModel => "Stand-in device";
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Values kept in a file in the persistent data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, int> Read()
        {
            return System.IO.File.Exists(File)
                ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            System.IO.File.Delete(File);
        }
    }
}
