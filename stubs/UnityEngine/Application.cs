// Plain stand-in for the Unity engine (UnityEngine.Application, Screen, PlayerPrefs): not the engine itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    /// <summary>The running player: a desktop build that is playing, not the editor.</summary>
    public static class Application
    {
        static string persistent;

        /// <summary>A writable folder that exists: local app data/companyName/productName, or under /tmp;
        /// tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    persistent = Path.Combine(root, companyName, productName);
                }
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; PlayerPrefs.Unload(); }
        }

        public static string productName => "Game";
        public static string companyName => "DefaultCompany";

        /// <summary>From the current UI culture; English when the culture names no language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                while (!c.IsNeutralCulture && !Equals(c, CultureInfo.InvariantCulture)) c = c.Parent;
                if (Equals(c, CultureInfo.InvariantCulture) || c.TwoLetterISOLanguageName == "iv") return SystemLanguage.English;
                string name = c.EnglishName;
                int cut = name.IndexOfAny(new[] { ' ', '(' });
                if (cut > 0) name = name.Substring(0, cut);
                return Enum.TryParse(name, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        /// <summary>Set once Quit has been called.</summary>
        public static bool quitRequested { get; private set; }
        public static event Action quitting;

        /// <summary>Saves PlayerPrefs, marks the application as quitting and raises quitting; the process keeps running.</summary>
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            quitRequested = true;
            PlayerPrefs.Save();
            quitting?.Invoke();
        }

        /// <summary>Opens nothing; logs the address.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    /// <summary>A 1920x1080 display; the full-screen setters store what they are given.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set { if (value != fullScreen) fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }
    }

    /// <summary>Preferences kept in memory, read from and written to PlayerPrefs.json in
    /// Application.persistentDataPath (loaded on first use, written by Save and on Quit).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer) prefs[p.Name] = (int)p.Value;
                            else if (p.Value.Type == JTokenType.Float) prefs[p.Name] = (float)p.Value;
                            else if (p.Value.Type == JTokenType.String) prefs[p.Name] = (string)p.Value;
                        }
                }
                catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                }
                return prefs;
            }
        }

        /// <summary>Drops the loaded preferences so the next use reads the file again.</summary>
        internal static void Unload() { lock (gate) prefs = null; }

        static T Get<T>(string key, T defaultValue) { lock (gate) return Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { lock (gate) Prefs[key] = value; }

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            lock (gate)
            {
                if (prefs == null) return;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
            }
        }
    }
}
