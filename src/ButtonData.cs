/*
 * Pairs a button label with an optional click action, which defaults to none.
 */
using UnityEngine.Events;

public class ButtonData {
	public UnityAction OnClick;
	public string Text;

	public ButtonData(string text, UnityAction onClick = null) {
		Text = text;
		OnClick = onClick;
	}
}
