namespace Translation {
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Brings the scene's labels into the loaded language: a Text whose text is a key shows that
    /// key's text, and its key is remembered for later switches while the label still shows it.
    /// From the first pass on every scene change runs one too. A scene load takes effect after the
    /// call that asks for it, so while the current level's scene is not yet in, the pass is made
    /// again once it is.
    /// </summary>
    public static class TranslationEngine {
        class Entry {
            public string key, shown;
        }

        static readonly Dictionary<Text, Entry> labels = new Dictionary<Text, Entry>();
        static bool followsScenes;

        public static void Translate() {
            if (!followsScenes) {
                followsScenes = true;
                Level.SceneChanged += level => Translate();
            }
            translateNow();
            var level = Level.currentLevel;
            if (level != null && level.sceneName != Utils.LoadedSceneName()) {
                Task.WaitForCondition(() => Utils.LoadedSceneName() == level.sceneName, translateNow, false);
            }
        }

        static void translateNow() {
            var words = Translator.Current.Words;
            labels.Keys.Where(t => !t).ToList().ForEach(t => labels.Remove(t));
            foreach (var label in Object.FindObjectsOfType<Text>()) {
                Entry entry;
                var text = label.text;
                if (!labels.TryGetValue(label, out entry) || entry.shown != text) {
                    if (text == null || !words.ContainsKey(text)) {
                        labels.Remove(label);
                        continue;
                    }
                    entry = labels[label] = new Entry { key = text };
                }
                label.text = entry.shown = Loc.Trans(entry.key);
            }
        }
    }
}
