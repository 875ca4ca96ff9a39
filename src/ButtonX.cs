using UnityEngine.UI;

/// <summary>
/// A Button that reaches its label (the Text below it) and its own Image.
/// </summary>
public class ButtonX : Button
{
	public Text label { get { return GetComponentInChildren<Text>(true); } }

	public Image image { get { return GetComponent<Image>(); } }
}
