using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the user interface by key, from the table in Resources (one line a key: the key, a
/// tab, the text). A key missing from the table is returned as it is.
/// </summary>
public static class Translate
{
    private const string TablePath = "Translations";

    private static Dictionary<string, string> _texts;

    public static string GetTranslate(string key)
    {
        if (_texts == null)
        {
            _texts = LoadTable();
        }

        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }

    private static Dictionary<string, string> LoadTable()
    {
        var texts = new Dictionary<string, string>();
        var table = Resources.Load(TablePath) as TextAsset;
        if (table == null)
        {
            Tools.GoTrianLog.LogError("[Translate]: translation table not found");
            return texts;
        }

        foreach (var line in table.text.Split('\n'))
        {
            var parts = line.TrimEnd('\r').Split('\t');
            if (parts.Length == 2)
            {
                texts[parts[0]] = parts[1].Replace("\\n", "\n");
            }
        }

        return texts;
    }
}
