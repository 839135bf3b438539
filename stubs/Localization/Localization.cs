// Stand-in for NGUI's Localization: a term table read from Resources/Localization (CSV: KEY,<languages>, then one line per key).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] _languages;
    static Dictionary<string, string[]> _terms;

    public static string language
    {
        get
        {
            Load();
            var chosen = PlayerPrefs.GetString("Language", "");
            return Array.IndexOf(_languages, chosen) >= 0 ? chosen : _languages.Length > 0 ? _languages[0] : "";
        }
        set
        {
            Load();
            if (Array.IndexOf(_languages, value) >= 0) PlayerPrefs.SetString("Language", value);
        }
    }

    public static string Get(string key, bool warnIfMissing = true)
    {
        string[] values;
        // warnIfMissing is ignored: a missing key is given back with no warning, while NGUI logs
        // one in the editor.
        if (string.IsNullOrEmpty(key) || !Terms.TryGetValue(key, out values)) return key;
        int index = Array.IndexOf(_languages, language);
        var value = index >= 0 && index < values.Length ? values[index] : "";
        return string.IsNullOrEmpty(value) && values.Length > 0 ? values[0] : value;
    }

    public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }

    static Dictionary<string, string[]> Terms { get { Load(); return _terms; } }

    static void Load()
    {
        if (_terms != null) return;
        _terms = new Dictionary<string, string[]>();
        _languages = new string[0];
        var asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) return;
        var rows = ReadCsv(asset.text);
        if (rows.Count == 0) return;
        _languages = rows[0].AsSpan(1).ToArray();
        for (int i = 1; i < rows.Count; i++)
            if (rows[i][0].Length > 0) _terms[rows[i][0]] = rows[i].AsSpan(1).ToArray();
    }

    static List<string[]> ReadCsv(string text)
    {
        var rows = new List<string[]>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (quoted && i < text.Length)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString().Replace("\\n", "\n")); field.Clear(); }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString().Replace("\\n", "\n"));
                field.Clear();
                if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
                row.Clear();
            }
            else field.Append(c);
        }
        return rows;
    }
}
