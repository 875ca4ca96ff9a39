namespace Translation {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Words of a localization table. CSV layout, one row a line, cells split by the delimiter:
    /// a header "key;en;ru;ar..." naming the language codes, then one row per key with a text per
    /// language, kept as written (an empty cell falls back to the first language; "\n" stands for
    /// a line break; no text holds the delimiter).
    /// Three rows are special: "version" (the table's version, in the first language column),
    /// "language_name" (each language's native name) and "translators" (each language's
    /// translators, shown in the credits).
    /// </summary>
    public class Translator {
        const string headerKey = "key", versionKey = "version", nameKey = "language_name", translatorsKey = "translators";

        /// <summary>
        /// The translator whose dictionary was loaded last (TranslationEngine reads its keys).
        /// </summary>
        internal static Translator Current;

        public string version;
        public List<string> translationHelpers = new List<string>();
        public Dict Words { get; private set; }

        string[] languages;
        string[] names;
        readonly Dictionary<string, string[]> rows = new Dictionary<string, string[]>();

        public Translator(ELangFormat format, string fileName, char delimiter)
            : this(FileHelper.ReadLinesFromPath(fileName), delimiter) {
            if (languages == null) throw new Exception("not a localization table: " + fileName);
        }

        Translator(string[] lines, char delimiter) {
            Words = new Dict();
            var header = lines.Length > 0 ? split(lines[0], delimiter) : null;
            if (header == null || header.Length < 2 || header[0].Trim() != headerKey) return;
            var codes = header.Skip(1).Select(c => c.Trim()).ToArray();
            foreach (var line in lines.Skip(1)) {
                var cells = split(line, delimiter);
                var key = cells[0].Trim();
                if (key.Length > 0) {
                    rows[key] = Enumerable.Range(1, codes.Length).Select(i => i < cells.Length ? cells[i] : string.Empty).ToArray();
                }
            }
            if (!rows.ContainsKey(versionKey)) return;
            version = take(versionKey, codes.Length)[0];
            names = take(nameKey, codes.Length);
            translationHelpers = take(translatorsKey, codes.Length).ToList();
            languages = codes;
        }

        /// <summary>
        /// False, and translator unchanged, when the text is no localization table.
        /// </summary>
        public static bool FromCsvFile(string path, string text, char delimiter, ref Translator translator) {
            var t = new Translator(FileHelper.ReadLinesFromFile(path, text), delimiter);
            if (t.languages == null) return false;
            translator = t;
            return true;
        }

        public void LoadDictionary(string lang) {
            var column = Array.IndexOf(languages, lang);
            if (column < 0) {
                Debug.LogError("no language " + lang + " in the localization table");
                column = 0;
            }
            var words = new Dict();
            foreach (var row in rows) {
                var text = row.Value[column];
                words[row.Key] = text.Length > 0 ? text : row.Value[0];
            }
            Words = words;
            Current = this;
        }

        public string[] GetAvailableLanguageCodes() {
            return languages.ToArray();
        }

        public string GetLanguageName(string code) {
            var i = Array.IndexOf(languages, code);
            return i >= 0 && names[i].Length > 0 ? names[i] : code;
        }

        /// <summary>
        /// A key without a text reads as itself.
        /// </summary>
        public string this[string key] {
            get {
                string text;
                return Words.TryGetValue(key, out text) ? text : key;
            }
        }

        string[] take(string key, int count) {
            string[] row;
            var taken = rows.TryGetValue(key, out row) ? row : Enumerable.Repeat(string.Empty, count).ToArray();
            rows.Remove(key);
            return taken;
        }

        static string[] split(string line, char delimiter) {
            return line.Split(delimiter).Select(c => c.Replace("\\n", "\n")).ToArray();
        }
    }
}
