// Plain stand-in for NGUI (Localization): not the toolkit itself.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Localized strings read from Resources/Localization.csv: a header row "KEY,&lt;language&gt;,..." then one row
/// per key with a value per language.
/// </summary>
public static class Localization
{
    public delegate void OnLocalizeNotification();

    /// <summary>Raised after the language changes.</summary>
    public static OnLocalizeNotification onLocalize;

    static Dictionary<string, string[]> mDictionary;
    static string[] mLanguages;
    static string mLanguage;

    static void EnsureLoaded()
    {
        if (mDictionary != null) return;
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        var asset = Resources.Load<TextAsset>("Localization");
        if (asset != null) LoadCSV(asset.text);
    }

    /// <summary>Replaces the loaded table with the given CSV text.</summary>
    public static void LoadCSV(string csv)
    {
        mDictionary = new Dictionary<string, string[]>();
        var rows = ParseCSV(csv ?? "");
        if (rows.Count == 0) { mLanguages = new string[0]; return; }
        var header = rows[0];
        mLanguages = new string[System.Math.Max(0, header.Count - 1)];
        for (int i = 1; i < header.Count; i++) mLanguages[i - 1] = header[i].Trim();
        for (int r = 1; r < rows.Count; r++)
        {
            var row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            var values = new string[mLanguages.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : null;
            mDictionary[row[0]] = values;
        }
    }

    /// <summary>Rows of fields; quoted fields may hold commas, doubled quotes and line breaks.</summary>
    static List<List<string>> ParseCSV(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false, any = false;
        if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') { quoted = true; any = true; }
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
                row = new List<string>(); field.Clear(); any = false;
            }
            else { field.Append(c); any = true; }
        }
        if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
        return rows;
    }

    /// <summary>The languages named in the header row.</summary>
    public static string[] knownLanguages { get { EnsureLoaded(); return mLanguages; } }

    /// <summary>The current language (kept in PlayerPrefs "Language"); setting it raises onLocalize and sends OnLocalize down every UIRoot.</summary>
    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
            {
                EnsureLoaded();
                mLanguage = PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : "English");
            }
            return mLanguage;
        }
        set
        {
            if (string.IsNullOrEmpty(value) || value == language) return;
            mLanguage = value;
            PlayerPrefs.SetString("Language", value);
            onLocalize?.Invoke();
            UIRoot.Broadcast("OnLocalize");
        }
    }

    static int LanguageIndex => System.Array.IndexOf(knownLanguages, language);

    /// <summary>
    /// The entry for the key in the current language (an empty cell falls back to the first language's), or the key
    /// itself where there is none.
    /// </summary>
    public static string Get(string key, bool warnIfMissing = true)
    {
        if (string.IsNullOrEmpty(key)) return key;
        return Lookup(key) ?? key;
    }

    static string Lookup(string key)
    {
        EnsureLoaded();
        int i = LanguageIndex;
        if (key == null || i < 0 || !mDictionary.TryGetValue(key, out var vals)) return null;
        if (!string.IsNullOrEmpty(vals[i])) return vals[i];
        return string.IsNullOrEmpty(vals[0]) ? null : vals[0];
    }

    public static string Format(string key, params object[] parameters) => string.Format(Get(key), parameters);
}
