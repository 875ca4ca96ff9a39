/*
 * Helpers for locating and reading translation text. GetFile picks the first FileReference listing
 * the current platform, which GetPlatform always reports as ANDROID. Read loads a path from
 * Resources and caches the text by path, so later reads skip loading; ReadLinesFromFile stores
 * given text in the same cache and splits it into non-empty lines.
 */
namespace Translation {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    internal static class FileHelper {
        public static Dictionary<string, string> Cache = new Dictionary<string, string>();


        public static EPlatform GetPlatform() {
        
            return EPlatform.ANDROID;
        }

        /// <summary>
        /// Check whether the provided FileReferences match the global EPlatform and returns the matched one instead
        /// </summary>
        public static string GetFile(IEnumerable<FileReference> refs, string defaultFile) {
            if (refs == null) return defaultFile;

            FileReference matchedRef = null;

            var platform = GetPlatform();
            // The inner break ends only the platform loop; the outer check stops at the first
            // matching reference, so list order decides ties.
            foreach (var item in refs) {
                foreach (var itemPlatform in item.platforms) {
                    if (itemPlatform == platform) {
                        matchedRef = item;
                        break;
                    }
                }

                if (matchedRef != null) break;
            }

            if (matchedRef != null)
                return matchedRef.pathOrUrl;

            return defaultFile;
        }

        [Obsolete]
        public static string GetPath(string filename) {
            return Path.Combine(Application.dataPath, filename);
        }


        [Obsolete]
        public static bool Exists(string filename) {
            return File.Exists(GetPath(filename));
        }

        public static string Read(string pathOrUrl) {
            if (Cache.ContainsKey(pathOrUrl)) return Cache[pathOrUrl];

            string filecontent = string.Empty;

            // Paths containing a scheme separator are not fetched here; they only log and cache an
            // empty string, so later reads of that URL also return empty.
            if (pathOrUrl.Contains("://")) {
                Debug.Log("Load from server in FileHelper");
            } else {
                TextAsset t = Resources.Load<TextAsset>(pathOrUrl);
                // A missing resource throws before anything is cached, so the next call tries
                // loading again.
                if (t == null) {
                    throw new Exception("Can't find the file: " + pathOrUrl);
                } else {
                    filecontent = t.text;
                    try {
                        Resources.UnloadAsset(t);
                    } catch { }
                }
            }

            Cache[pathOrUrl] = filecontent;
            return filecontent;
        }

        public static string[] ReadLinesFromPath(string filename) {
            return ReadLinesFromFile(filename, Read(filename));
        }

        public static string[] ReadLinesFromFile(string filename, string file) {
            Cache[filename] = file;
            // Splitting on all three separators with empty entries removed drops blank lines, so
            // "a\r\n\r\nb" gives two lines.
            return file.Split(new string[] { "\r\n", "\n\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

    }

}
