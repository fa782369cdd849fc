// Stand-in for the engine's application services (UnityEngine): Application paths, Screen, quality
// settings, Resources (files under any Assets/**/Resources folder), Debug (the log: standard output)
// and the inspector attributes, which only mark fields here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        /// <summary>
        /// Besides logging, the exception is added to Engine.exceptions, which Unity's
        /// Debug.LogException does not do.
        /// </summary>
        public static void LogException(Exception exception) => Engine.LogException(exception);
        /// <summary>
        /// Both DrawRay overloads do nothing here, unlike Unity, which draws a debug line in the
        /// editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The version is fixed at "1.0" here, unlike Unity, which returns the version set in the
        /// project's player settings.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>GAME_DATA_DIR, else a folder under the system's temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath => Path.GetFullPath("Assets");
        /// <summary>The language of the machine's user interface culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.Name == "zh-TW" || c.Name == "zh-HK" || c.Name.StartsWith("zh-Hant")) return SystemLanguage.ChineseTraditional;
                if (c.TwoLetterISOLanguageName == "zh") return SystemLanguage.ChineseSimplified;
                string lang = c.TwoLetterISOLanguageName == "iv" ? "" : new CultureInfo(c.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(lang, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// Nothing exits here: the call logs and sets Engine.quitRequested for the host to read,
        /// unlike a Unity player, which closes the application.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[engine] Application.Quit");
            Engine.quitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    // The display is a stand-in: the resolution asked for is the one the screen has.
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
            Debug.Log($"[engine] resolution {w}x{h}{(full ? " fullscreen" : "")}");
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // every Assets/**/Resources/<path> folder, with its sub-folders
        static IEnumerable<string> Files(string path)
        {
            if (!Directory.Exists(Application.dataPath)) return Enumerable.Empty<string>();
            return Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories)
                .Select(r => Path.Combine(r, path)).Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d, "*", SearchOption.AllDirectories))
                .Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
        }
        /// <summary>
        /// Only text files load: any other T gives null here, and LoadAll gives an empty array,
        /// unlike Unity, which also loads sprites, prefabs and other assets.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(path), file = Path.GetFileName(path);
            return LoadAll<T>(dir ?? "").FirstOrDefault(a => a.name == file);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return new T[0];
            return Files(path).Select(f => (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Serialization
{
    // the namespace is imported by a game file; nothing in it is used
    internal static class Placeholder { }
}
