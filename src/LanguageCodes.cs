using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     <see cref="http://msdn.microsoft.com/en-us/library/ms533052(v=vs.85).aspx#languageCodes" />
/// </summary>
public static class LanguageCodes {
    #region Fields

    /// <summary>
    /// Shared constants, so callers compare against the same strings the table returns.
    /// </summary>
    public const string en = "en";
    public const string zh = "zh";
    /// <summary>
    /// Filled once by the static constructor and only read afterwards.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> codes;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each SystemLanguage may appear only once; a
    /// throw here would leave the whole type unusable.
    /// </summary>
    static LanguageCodes() {
        Dictionary<SystemLanguage, string> temp = new Dictionary<SystemLanguage, string>();
        temp.Add(SystemLanguage.Afrikaans, "af");           //    Afrikaans
        temp.Add(SystemLanguage.Arabic, "ar");               //    Arabic
        temp.Add(SystemLanguage.Basque, "eu");               //    Basque
        temp.Add(SystemLanguage.Belarusian, "be");           //    Belarusian
        temp.Add(SystemLanguage.Bulgarian, "bg");            //    Bulgarian
        temp.Add(SystemLanguage.Catalan, "ca");              //    Catalan
        // Generic Chinese maps to plain zh, while the simplified and traditional variants below
        // carry script subtags.
        temp.Add(SystemLanguage.Chinese, zh);              //    Chinese
        temp.Add(SystemLanguage.Czech, "cs");                //    Czech
        temp.Add(SystemLanguage.Danish, "da");               //    Danish
        temp.Add(SystemLanguage.Dutch, "nl");                //    Dutch
        temp.Add(SystemLanguage.English, en);              //    English
        temp.Add(SystemLanguage.Estonian, "et");             //    Estonian
        temp.Add(SystemLanguage.Faroese, "fo");              //    Faroese
        temp.Add(SystemLanguage.Finnish, "fi");              //    Finnish
        temp.Add(SystemLanguage.French, "fr");               //    French
        temp.Add(SystemLanguage.German, "de");               //    German
        temp.Add(SystemLanguage.Greek, "el");                //    Greek
        temp.Add(SystemLanguage.Hebrew, "he");               //    Hebrew
        temp.Add(SystemLanguage.Hungarian, "hu");            //    Hungarian
        temp.Add(SystemLanguage.Icelandic, "is");            //    Icelandic
        temp.Add(SystemLanguage.Indonesian, "id");           //    Indonesian
        temp.Add(SystemLanguage.Italian, "it");              //    Italian
        temp.Add(SystemLanguage.Japanese, "ja");             //    Japanese
        temp.Add(SystemLanguage.Korean, "ko");               //    Korean
        temp.Add(SystemLanguage.Latvian, "lv");              //    Latvian
        temp.Add(SystemLanguage.Lithuanian, "lt");           //    Lithuanian
        temp.Add(SystemLanguage.Norwegian, "no");            //    Norwegian
        temp.Add(SystemLanguage.Polish, "pl");               //    Polish
        temp.Add(SystemLanguage.Portuguese, "pt");           //    Portuguese
        temp.Add(SystemLanguage.Romanian, "ro");             //    Romanian
        temp.Add(SystemLanguage.Russian, "ru");              //    Russian
        // Serbo-Croatian gets the three-letter code hbs, so codes are not always two characters
        // long.
        temp.Add(SystemLanguage.SerboCroatian, "hbs");       //    Serbo - Croatian
        temp.Add(SystemLanguage.Slovak, "sk");               //    Slovak
        temp.Add(SystemLanguage.Slovenian, "sl");            //    Slovenian
        temp.Add(SystemLanguage.Spanish, "es");              //    Spanish
        temp.Add(SystemLanguage.Swedish, "sv");              //    Swedish
        temp.Add(SystemLanguage.Thai, "th");                 //    Thai
        temp.Add(SystemLanguage.Turkish, "tr");              //    Turkish
        temp.Add(SystemLanguage.Ukrainian, "uk");            //    Ukrainian
        temp.Add(SystemLanguage.Vietnamese, "vi");           //    Vietnamese
        temp.Add(SystemLanguage.ChineseSimplified, "zh-Hans");   //    Chinese(Simplified)
        temp.Add(SystemLanguage.ChineseTraditional, "zh-Hant");  //    Chinese(Traditional)
        // Unknown falls back to English, so an unrecognised device language still yields a code.
        temp.Add(SystemLanguage.Unknown, en);                //     Unknown
        codes = temp;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Returns the code for the device language; any SystemLanguage not listed in the table logs an
    /// error and falls back to en.
    /// </summary>
    public static string System() {
        string result;
        if (codes.TryGetValue(Application.systemLanguage, out result)) return result;

        Debug.LogError("LanguageCodes.System failed");
        return en;
    }

    #endregion Methods
}
