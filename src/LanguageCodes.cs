/*
 * Maps Unity's SystemLanguage values to short language code strings and returns the code for the
 * device's current language. The static constructor builds the table once, before first use, and
 * System looks up Application.systemLanguage in it, falling back to en when the language has no
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     <see cref="http://msdn.microsoft.com/en-us/library/ms533052(v=vs.85).aspx#languageCodes" />
/// </summary>
public static class LanguageCodes {
    #region Fields

    /// <summary>
    /// Public constants shared with the table below, so callers can compare against the English and
    /// Chinese codes directly.
    /// </summary>
    public const string en = "en";
    public const string zh = "zh";
    /// <summary>
    /// Filled only by the static constructor and only read afterwards; languages missing from it
    /// fall through to the fallback in System.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> codes;

    #endregion Fields

    #region Constructors

    static LanguageCodes() {
        // Built in a local and assigned at the end, so codes is set only after every entry is
        // added; Add throws on a repeated key, which would make the type initializer fail and the
        // class unusable.
        Dictionary<SystemLanguage, string> table = new Dictionary<SystemLanguage, string>();
        table.Add(SystemLanguage.Afrikaans, "af");           //    Afrikaans
        table.Add(SystemLanguage.Arabic, "ar");               //    Arabic
        table.Add(SystemLanguage.Basque, "eu");               //    Basque
        table.Add(SystemLanguage.Belarusian, "be");           //    Belarusian
        table.Add(SystemLanguage.Bulgarian, "bg");            //    Bulgarian
        table.Add(SystemLanguage.Catalan, "ca");              //    Catalan
        // Chinese reuses the zh constant, while the simplified and traditional variants below get
        // their own script-tagged codes.
        table.Add(SystemLanguage.Chinese, zh);              //    Chinese
        table.Add(SystemLanguage.Czech, "cs");                //    Czech
        table.Add(SystemLanguage.Danish, "da");               //    Danish
        table.Add(SystemLanguage.Dutch, "nl");                //    Dutch
        table.Add(SystemLanguage.English, en);              //    English
        table.Add(SystemLanguage.Estonian, "et");             //    Estonian
        table.Add(SystemLanguage.Faroese, "fo");              //    Faroese
        table.Add(SystemLanguage.Finnish, "fi");              //    Finnish
        table.Add(SystemLanguage.French, "fr");               //    French
        table.Add(SystemLanguage.German, "de");               //    German
        table.Add(SystemLanguage.Greek, "el");                //    Greek
        table.Add(SystemLanguage.Hebrew, "he");               //    Hebrew
        table.Add(SystemLanguage.Hungarian, "hu");            //    Hungarian
        table.Add(SystemLanguage.Icelandic, "is");            //    Icelandic
        table.Add(SystemLanguage.Indonesian, "id");           //    Indonesian
        table.Add(SystemLanguage.Italian, "it");              //    Italian
        table.Add(SystemLanguage.Japanese, "ja");             //    Japanese
        table.Add(SystemLanguage.Korean, "ko");               //    Korean
        table.Add(SystemLanguage.Latvian, "lv");              //    Latvian
        table.Add(SystemLanguage.Lithuanian, "lt");           //    Lithuanian
        table.Add(SystemLanguage.Norwegian, "no");            //    Norwegian
        table.Add(SystemLanguage.Polish, "pl");               //    Polish
        table.Add(SystemLanguage.Portuguese, "pt");           //    Portuguese
        table.Add(SystemLanguage.Romanian, "ro");             //    Romanian
        table.Add(SystemLanguage.Russian, "ru");              //    Russian
        // A three-letter code, unlike the two-letter codes around it.
        table.Add(SystemLanguage.SerboCroatian, "hbs");       //    Serbo - Croatian
        table.Add(SystemLanguage.Slovak, "sk");               //    Slovak
        table.Add(SystemLanguage.Slovenian, "sl");            //    Slovenian
        table.Add(SystemLanguage.Spanish, "es");              //    Spanish
        table.Add(SystemLanguage.Swedish, "sv");              //    Swedish
        table.Add(SystemLanguage.Thai, "th");                 //    Thai
        table.Add(SystemLanguage.Turkish, "tr");              //    Turkish
        table.Add(SystemLanguage.Ukrainian, "uk");            //    Ukrainian
        table.Add(SystemLanguage.Vietnamese, "vi");           //    Vietnamese
        table.Add(SystemLanguage.ChineseSimplified, "zh-Hans");   //    Chinese(Simplified)
        table.Add(SystemLanguage.ChineseTraditional, "zh-Hant");  //    Chinese(Traditional)
        // Unknown is mapped explicitly to en, so an undetected language returns en without the
        // error log in System.
        table.Add(SystemLanguage.Unknown, en);                //     Unknown
        codes = table;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Returns the code for the running device's language, for example French gives fr; any
    /// language absent from the table is logged as an error and yields en.
    /// </summary>
    public static string System() {
        string result;
        if (codes.TryGetValue(Application.systemLanguage, out result)) return result;

        Debug.LogError("LanguageCodes.System failed");
        return en;
    }

    #endregion Methods
}
