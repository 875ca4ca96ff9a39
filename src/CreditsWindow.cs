/*
 * Builds the credits text from the text captured at init plus a translator list for each language,
 * and rebuilds it on every localization change. Opening the window resets the scroll view to the
 * top and animates it down to the bottom.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CreditsWindow : WindowController<CreditsWindow> {

    public ScrollRect ScrollRect;
    public FieldAnimatorFloat ScrollAnimator;
    public Text CreditsText;
    public Color highlighColor;
    
    private string initialText;
    
    protected override void init() {
        // Captured once, so each rebuild starts from the original text and does not append to the
        // previous result.
        initialText = CreditsText.text;
        Loc.State.Changed += updateText;
    }
    
    public override void OnDestroy() {
        Loc.State.Changed -= updateText;
    }
    
    private void updateText(int _) {
        var helpers = Loc.Helpers;
        var langs = Loc.GetLanguageCodes();
        // Translators are matched to language codes by index. If the counts differ, the text is
        // left unchanged.
        if (helpers.Count != langs.Length) {
            Debug.LogError("helpers.Count != langs.Length");
            return;
        }
        var sb = new StringBuilder(initialText).Append("\n\n\n\n\nTranslation:\n");
        for (int i = 0; i < langs.Length; i++) {
            var translators = helpers[i];
            // Languages with no translators get no heading.
            if (translators.Any()) {
                sb.Append(Loc.GetNativeLangName(langs[i])).Append(":\n");
                sb.Append(translators.AddTags(highlighColor)).Append("\n\n");
            }
        }
        CreditsText.text = sb.ToString();
    }
    
    public override void OnSetOpened(bool opened) {
        if (opened) {
            ScrollAnimator.Value = 0;
            // 1 is the top of the scroll view. The animator then drives the position from 1 down
            // to 0, the bottom.
            ScrollAnimator.StartValue = ScrollRect.verticalNormalizedPosition = 1;
            ScrollAnimator.DestValue = 0;
            ScrollAnimator.Execute(this);
        }
    }
}
