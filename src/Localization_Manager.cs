using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Translations from Resources/Localization.csv: one row a key, then English (0) and Russian (1).
/// The settings' language control calls ChangeLanguage with the language's index; the choice is
/// kept in PlayerPrefs, so the next start keeps it.
/// </summary>
public class Localization_Manager : MonoBehaviour
{
    public delegate void LanguageChangeHandler();
    public static event LanguageChangeHandler OnLanguageChange;

    private const string LanguagePref = "Language"; // ключ языка в PlayerPrefs

    private static Dictionary<string, string[]> table; // читается один раз, при первом переводе

    public void ChangeLanguage(int language)
    {
        PlayerPrefs.SetInt(LanguagePref, language);
        OnLanguageChange?.Invoke();
    }

    public static string GetTranslate(string key)
    {
        return GetTranslate(key, -1);
    }

    /// <summary>
    /// Language -1 is the current one. A key with no entry comes back unchanged.
    /// </summary>
    public static string GetTranslate(string key, int language)
    {
        if (table == null)
            table = LoadTable();

        if (language == -1)
            language = PlayerPrefs.GetInt(LanguagePref); // нет ключа - 0, английский

        if (key == null || !table.TryGetValue(key, out string[] texts) || language < 0 || language >= texts.Length)
            return key;

        return texts[language];
    }

    static Dictionary<string, string[]> LoadTable()
    {
        var result = new Dictionary<string, string[]>();

        // Первая строка - заголовок (key,en,ru).
        string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "")
                continue;

            List<string> cells = SplitCsvLine(lines[i]);
            result[cells[0]] = cells.GetRange(1, cells.Count - 1).ToArray();
        }
        return result;
    }

    /// <summary>
    /// Cells are split by commas; a cell in quotes keeps its commas and spaces, and "" in it is one quote.
    /// </summary>
    static List<string> SplitCsvLine(string line)
    {
        var cells = new List<string>();
        var cell = new System.Text.StringBuilder();
        bool quoted = false;

        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                    quoted = false;
                else
                    cell.Append(c);
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Clear();
            }
            else
                cell.Append(c);
        }
        cells.Add(cell.ToString());
        return cells;
    }
}
