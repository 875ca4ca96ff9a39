using System;
using UnityEngine.UI;

/// <summary>
/// An InputField that tells when an edit begins.
/// </summary>
public class InputFieldExtended : InputField
{
	public event Action onBeginEdit = () => { };

	public new void ActivateInputField()
	{
		onBeginEdit();
		base.ActivateInputField();
	}
}
