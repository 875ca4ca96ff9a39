/*
 * Lets the player type or paste a friend's referral code and checks its format locally. A valid
 * code goes to InvitationModel for asynchronous validation, while the window content is locked and
 * a loading indicator runs. On success the window closes, and a reward notice follows a second
 * later if the full version is not yet available. On failure the returned error is shown and input
 * is unlocked again. Each time the window opens, the error and the input are cleared and the field
 * is focused after a one-second delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnterCodeWindowController : WindowController<EnterCodeWindowController> {

    public EventSequence CodeLoadingIndicator;
    public Text ErrorText;
    public InputFieldExtended InputField;
    public CanvasGroup WindowContent;
    
    protected override void initController() {
        base.initController();
        // Finishing an edit submits the text. Starting an edit wipes the field, so each entry
        // begins empty.
        InputField.onEndEdit.AddListener(codeInputFinished);
        InputField.onBeginEdit += clearInputField;
    }

    public override void OnSetOpened(bool opened) {
        base.OnSetOpened(opened);
        if (opened) {
            clearError();
            clearInputField();
            Task.DoDelayed(1, ActivateInputField);
        }
    }

    public void PasteFromClipboard() {
        UniPasteBoard.GetClipBoardString(clipboardText => {
            // Pasted text is trimmed before the check. An empty paste shows its own message. Any
            // other invalid paste shows at most 20 of its characters, with whitespace removed.
            clipboardText = clipboardText.Trim();
            if (InvitationModel.IsValidReferralCode(clipboardText)) codeInputFinished(clipboardText);
            else {
                string errorText;
                if (clipboardText.IsNullOrEmpty()) errorText = Loc.Trans("clipboard_empty");
                else errorText = Loc.Trans("error_invalid") + ": " + clipboardText.Truncate(20).RemoveAllWhitespaces();
                setErrorText(errorText);
            }
        });
    }

    public void ActivateInputField() {
        InputField.ActivateInputField();
    }

    private void codeInputFinished(string code) {
        if (code.IsNullOrEmpty()) return;
        // The player's own code is rejected before the format check.
        if (code == InvitationModel.InviteCode.Value) setErrorText(InvitationModel.youEnteredYourOwnCode);
        else if (InvitationModel.IsValidReferralCode(code)) {
            clearError();
            Debug.Log("user entered code: " + code);
            InputField.text = code;
            // Locking the content blocks a second submission while the callback is pending. The
            // error branch unlocks it.
            WindowContent.interactable = false;
            CodeLoadingIndicator.Completed = true;
            InvitationModel.ValidateReferralCode(code, error => {
                CodeLoadingIndicator.Completed = false;
                // An empty or null error string means validation succeeded.
                if (error.IsNullOrEmpty()) {
                    if (!Products.GetFullVersionAvailable())
                        Task.DoDelayed(1, () => {
                            ModalWindowController.Show(Loc.Trans("key_reward_cond").SetTag(0,
                                    ServerSettings.Data.keyRewardChapter.ToString())
                            );
                        });
                    Hide();
                }
                else {
                    WindowContent.interactable = true;
                    setErrorText(error);
                }
            });
        }
        else setErrorText(Loc.Trans("error_wrong_code"));
    }

    private void clearError() { setErrorText(string.Empty); }
    private void setErrorText(string error) { ErrorText.text = error; }
    private void clearInputField() { InputField.text = string.Empty; }
}
