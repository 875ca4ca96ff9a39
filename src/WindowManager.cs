/*
 * Opens the initial window at Init, pumps Window's static update each frame, and opens windows
 * that need a fresh user state. checkRegistrationAndOpen shows the loading window, waits 0.5 s and
 * refreshes InvitationModel state. It then hides loading and either opens the window on success or
 * shows the server error modal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowManager : Singleton<WindowManager>, IInitable
{
	public List<Window> stackForDebug = new List<Window>();
	public Window initialWindow;
	public float commandDelay = 0.5f;

	public void Init()
	{
		if (initialWindow)
		{
			initialWindow.Open();
		}
	}

	public void Update()
	{
		Window.UpdateStatic();
	}

	public void UpdateUserStateAndOpen(Window w)
	{
		new Task(checkRegistrationAndOpen(w));
	}

	IEnumerator checkRegistrationAndOpen(Window w)
	{
		LoadingWindowController.Open();
		yield return new WaitForSeconds(0.5f);
		InvitationModel.UpdateCurrentUserState(error =>
		{
			LoadingWindowController.Hide();
			if (error.IsNullOrEmpty())
			{
				w.Open();
			}
			else
			{
				ModalWindowController.Show(InvitationModel.serverErrorMessage);
			}
		}, ScriptableObjectSingleton<ProjectSettings>.Instance.wwwRequestTimeout);
	}

	public void CheckInternetConnectionAndOpen(Window window)
	{
		Debug.LogError("this method is obsolete");
	}
}
