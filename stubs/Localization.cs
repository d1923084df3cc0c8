// Stand-in for the game's Localization: words added by name, "$word" tokens put in their place,
// the selected language, and the language menu that raises OnLanguageChange.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

public class Localization
{
    private static Localization s_instance;
    private readonly Dictionary<string, string> m_words = new Dictionary<string, string>();
    private string m_language = "";

    public static event Action OnLanguageChange;

    /// <summary>Made and set up with "English" when first asked for.</summary>
    public static Localization instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new Localization();
                s_instance.SetupLanguage("English");
            }
            return s_instance;
        }
    }

    public string Localize(string text) =>
        Regex.Replace(text, @"\$(\w+)", token => m_words.TryGetValue(token.Groups[1].Value, out string word) ? word : token.Value);

    public string GetSelectedLanguage() => m_language;

    /// <summary>The game's language menu.</summary>
    public void SetLanguage(string language)
    {
        SetupLanguage(language);
        OnLanguageChange?.Invoke();
    }

    private void AddWord(string key, string text) => m_words[key] = text;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetupLanguage(string language)
    {
        m_language = language;
        m_words.Clear();
    }
}
