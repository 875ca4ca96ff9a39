/*
 * Handles localization. It holds a CSV-based Translator, chooses and persists the current
 * language, translates strings with optional wrapping and Arabic-script shaping, and updates its
 * table from a server. Init loads the cached copy from persistent storage, falls back to the
 * bundled table, hooks language changes, then requests the server file. A cached or downloaded
 * table replaces the current one only when its version is higher. A language switch retranslates
 * labels at once only where loadLang's scene check allows; otherwise it waits for the next scene
 * change.
 */
using System;
using ArabicSupport;
using Translation;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

public static class Loc
{        
    public const char delimeter = ';';
    public const string fileName = "localization";
    public const string fileNameCsv = fileName + ".csv";
    public const string localizationPage = "translation";

    static Translator translator;

    static readonly string serverFileUrl = InvitationModel.domain + "home/getlocalization";

    /// <summary>
    /// Cache location for the last server table that was accepted and saved.
    /// </summary>
    static readonly string localPath = Application.persistentDataPath + "/" + fileNameCsv;

    /// <summary>
    /// Incremented after each dictionary reload and persisted in player prefs.
    /// </summary>
    public static readonly Ref<int> State = PlayerPrefsX.SaveableInt("LocState",  0);

    static readonly Ref<string> LanguageSaver = PlayerPrefsX.SaveableString("CurrentLanguage", LanguageCodes.en);

    /// <summary>
    /// Persisted number of languages in the current table; its change handler re-chooses the
    /// language from the system language.
    /// </summary>
    static readonly Ref<int> LangCount = PlayerPrefsX.SaveableInt("LangCount",  0);

    /// <summary>
    /// Language waiting to be applied on the next scene change; empty means none is pending.
    /// </summary>
    static string needLoadLang = string.Empty;

    /// <summary>
    /// Right-to-left language codes whose text goes through ArabicFixer; a code also matches
    /// through its first two letters.
    /// </summary>
    static readonly string[] arabicLangs = new string[] { "ar", "fa", "he", "syr", "ur", "arc", "bcc", "bqi", "ckb", "dv", "glk", "lrc", "mzn", "pnb", "ps", "sd", "ug", "yi" };

    public static string Language
    {
        get
        {
            return LanguageSaver.Value;
        }
        set
        {
            LanguageSaver.Value = value;
        }
    }

    public static string Version
    {
        get
        {
            if (translator != null)
            {
                return translator.version;
            }
            else
            {
                // Fallback when no table is loaded, so the first table with a higher version is
                // accepted.
                return "1.0.0.0";
            }
        }
    }

    public static List<string> Helpers
    {
        get
        {
            var ret = new List<string>();
            if (translator != null)
            {
                var langs = GetLanguageCodes();
                var helpers = translator.translationHelpers;
                // Helpers are paired with language codes by position, so both lists must be the
                // same length; otherwise an empty list is returned.
                if (langs.Length == helpers.Count)
                {
                    for (int i = 0; i < langs.Length; i++)
                    {
                        ret.Add(fixIfNeeded(helpers[i], langs[i]));
                    }
                }
                else
                {
                    Debug.LogError("helpers.Count != langs.Length");
                }
            }
            else
            {
                Debug.LogError("Loc.Helpers: translator == null");
            }
            return ret;
        }
    }

    public static bool arabic
    {
        get; private set;
    }

    public static void Init()
    {
        Level.SceneChanged += level => 
        {
            // Applies the language that loadLang postponed, then clears it.
            if (needLoadLang.Any())
            {
                loadLang_internal(needLoadLang);
                needLoadLang = string.Empty;
            }
        };

        // Subscribed before the first table is set, so the LangCount change made by setTranslator
        // can pick a language matching the system.
        LangCount.ChangedPassive += count => findBestMatchedLang();

        bool success = false;

        try
        {
            if (File.Exists(localPath))
            {
                // An empty cached file, or any read or parse exception, leaves success false and
                // falls back to the bundled table.
                var file = Utils.ByteArrayToStringUtf8(File.ReadAllBytes(localPath));
                if (file.Any())
                {
                    success = ReloadFromFile(localPath, file);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("local localization file not loaded: " + ex);
        }

        if(!success)
        {
            setTranslator(new Translator(ELangFormat.Csv, fileName, delimeter));
        }

        // Hooked only after the first table is installed, so a language chosen during that setup
        // is loaded by setTranslator itself.
        LanguageSaver.ChangedPassive += loadLang;

        LoadFromServer();
    }

    static void setTranslator(Translator t)
    {
        translator = t;
        // Set before loading, so a language re-chosen by the LangCount handler is the one loaded
        // below.
        LangCount.Value = GetLanguageCodes().Length;
        // Its words are read at once; a postponed load translates the labels on screen later.
        t.LoadDictionary(Language);
        loadLang(Language);
    }

    static void findBestMatchedLang()
    {
        string matchedLang = string.Empty;
        var langs = GetLanguageCodes();
        string systemLang = LanguageCodes.System();
        if (langs.Contains(systemLang))
        {
            matchedLang = systemLang;
        }
        else
        {
            var systemTwoLetters = twoFirstLetters(systemLang);
            // Falls back to the first table language sharing the system code's first two letters,
            // e.g. system "pt-BR" matches "pt".
            var twoFirstMatched = langs.FirstOrDefaultX(l => twoFirstLetters(l) == systemTwoLetters);
            if (twoFirstMatched.Any())
            {
                matchedLang = twoFirstMatched;
            }
        }

        if (matchedLang.Any())
        {
            Language = matchedLang;
        }
        else
        {
            Debug.Log("no matched lang");
        }
    }

    static string twoFirstLetters(string s)
    {
        // Codes shorter than two characters, or null, log an error and give an empty string.
        if (s != null && s.Length >= 2)
        {
            return s.Substring(0, 2);
        }
        Debug.LogError("twoFirstLetters failed: " + s);
        return string.Empty;
    }
        
    static void loadLang(string lang)
    {
        // Reloads at once only when the current-scene check passes, or in the editor with the
        // debug option on; otherwise only the last requested language is kept in needLoadLang.
        if (Level.IsCurrentMainOrStoryOrLoading() || allowReloadForDebug())
        {
            loadLang_internal(lang);
        }
        else
        {
            needLoadLang = lang;
        }
    }

    static bool allowReloadForDebug()
    {
        return Application.isEditor && ProjectSettings.DebugMode && ProjectSettings.DebugSettings.AllowLocReloadInEditor;
    }

    static void loadLang_internal(string lang)
    {
        arabic = isArabic(lang);
        translator.LoadDictionary(lang);
        TranslationEngine.Translate();
        // Bumped last, after the labels are translated.
        State.Value++;
    }

    static bool isArabic(string langCode)
    {
        // Checks the full code and its first two letters, e.g. "ar-EG" counts through "ar".
        return arabicLangs.Contains(langCode) || arabicLangs.Contains(twoFirstLetters(langCode));
    }

    public static bool IsChinese(string langCode)
    {
        return twoFirstLetters(langCode) == LanguageCodes.zh;
    }

    static string fixIfNeeded(string s, string langCode)
    {
        if (isArabic(langCode))
        {
            s = ArabicFixer.Fix(s, false, false);
        }
        return s;
    }

    public static void LoadFromServer(Action<bool> finished = null)
    {
        if (finished == null)
        {
            // A no-op default lets the rest call finished without null checks.
            finished = (a) => { };
        }

        // The error text is dropped; callers only learn that the request failed.
        Action<string> reportError = error=>{finished(false); };

        var project = ScriptableObjectSingleton<ProjectSettings>.Instance;
        // Nothing is fetched unless UseRealServer is set and ForChilds is not.
        if(!project.UseRealServer || project.ForChilds)
        {
            reportError("!ProjectSettings.Instance.UseRealServer or for childs");
            return;
        }

        Task.SendWWWRequest(new WWW(serverFileUrl), www=>{
            var str = www.text;

            if (str.Any())
            {
                var success = ReloadFromFile(serverFileUrl, str);
                // The download is cached only after it is accepted as a newer table; a failed
                // write reports false even though the new table is already active, and an older or
                // unparsable download also reports false.
                if(success)
                {
                    try
                    {
                        File.WriteAllBytes(localPath, System.Text.Encoding.UTF8.GetBytes(str));
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError("cant save localization: " + ex);
                        success = false;
                    }
                }
                finished(success);
            }
            else
            {
                reportError ("www.text is empty");
            }
        }, error=>
        {
            reportError(error);
        });
    }

    public static bool ReloadFromFile(string filePath, string file)
    {
        Translator newTranslator = null;
        System.Version curent, loaded;
        if (Translator.FromCsvFile(filePath, file, delimeter, ref newTranslator)
            && Utils.TryParseVersion(Version, out curent)
            && Utils.TryParseVersion(newTranslator.version, out loaded))
        {
            if (loaded > curent || allowReloadForDebug())
            {
                setTranslator(newTranslator);
                return true;
            }
        }
        return false;
    }

	public static string Trans(string key, int maxLength = -1)
    {
        if (translator == null)
        {
            Debug.LogError("Loc.Trans(): translator == null");
            return string.Empty;
        }
			// A maxLength of 0 or less skips wrapping; Arabic-script shaping is applied after
			// wrapping.
			var word = translator[key];	
			if(maxLength > 0)
			{
				word = word.WordWrap(maxLength);
			}

			if(arabic)
			{
				word = ArabicFixer.Fix(word, false, false);
			}
			return word;
    }

    public static string[] GetLanguageCodes()
    {
        return translator.GetAvailableLanguageCodes();
    }

    public static string GetNativeLangName(string langCode)
    {
        // Native names of Arabic-script languages are shaped before display.
        return fixIfNeeded(translator.GetLanguageName(langCode), langCode);
    }

    public static void LogCurrentLocalization()
    {
        Dict words = translator.Words;
    }
}
