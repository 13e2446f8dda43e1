// Small replacement for NGUI, the UI package the game draws with (an editor asset that no
// registry serves): labels, panels and the localization table, without drawing anything.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public sealed class UILabel : MonoBehaviour
{
    public string text { get; set; } = "";
}

public sealed class UIPanel : MonoBehaviour
{
}

public sealed class UILocalize : MonoBehaviour
{
    public string key;
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}

// Reads the project's table Localization.txt: a header "KEY,<language>,..." and a line a key.
public static class Localization
{
    static string[] languages;
    static Dictionary<string, string[]> table;

    public static string language { get; set; } = "English";

    // The key's text in the current language; a key the table lacks gives the key itself.
    public static string Get(string key)
    {
        if (table == null)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt"));
            languages = lines[0].Split(',');
            table = lines.Skip(1).Select(line => line.Split(',')).ToDictionary(row => row[0]);
        }
        int column = Array.IndexOf(languages, language);
        return table.TryGetValue(key, out string[] row) && column > 0 && column < row.Length ? row[column] : key;
    }
}
