/*
 * Syncs a pause-menu sound toggle with SoundManager and executes a ScriptableEvent when the back
 * button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour
{
	public Toggle SoundToggle;
	public ScriptableEvent PopUpExecuter;

	void Awake()
	{
		// This is set before the listener is attached, so it doesn't call SetAllSounds, and it
		// shows on if sound or music is on.
		SetSoundToggle(SoundManager.SoundEnabled.Value || SoundManager.MusicEnabled.Value);
		SoundToggle.onValueChanged.AddListener(SoundManager.SetAllSounds);
	}

	public void SetSoundToggle(bool isOn)
	{
		if (SoundToggle)
		{
			SoundToggle.isOn = isOn;
		}
	}

	public void Update()
	{
		if (Window.BackButtonPressed())
		{
			PopUpExecuter.Execute(this);
		}
	}
}
