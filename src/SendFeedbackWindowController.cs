/*
 * Lets the user type feedback and send it through InvitationModel.SendFeedback, passing Hide and
 * ModalWindowController.Show as callbacks. The send button follows the field's length, and each
 * opening clears the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendFeedbackWindowController : WindowController<SendFeedbackWindowController>
{
	public InputField FeedbackInputField;
	public Button SendFeedbackButton;

	protected override void initController()
	{
		FeedbackInputField.onValueChange.AddListener(updateSendFeedbackButton);
		// The text is read when the button is clicked, so the latest edit is what gets sent.
		SendFeedbackButton.onClick.AddListener(() => InvitationModel.SendFeedback(FeedbackInputField.text, Hide, ModalWindowController.Show));
		// This sets the button state before any edit happens.
		updateSendFeedbackButton(FeedbackInputField.text);
	}

	public override void OnSetOpened(bool opened)
	{
		if (opened)
		{
			FeedbackInputField.text = string.Empty;
		}
	}

	void updateSendFeedbackButton(string text)
	{
		// Sending needs at least four characters.
		SendFeedbackButton.interactable = text.Length > 3;
	}
}
