/*
 * Base for singleton window controllers bound to a Window component on the same object.
 * InitController finds the Window, resets the opened and focused ScriptableEvent subscribers to
 * false, then runs the subclass hook. OnSetOpened and OnFocused then mirror state into those
 * subscribers, and the static Open, Hide and IsActive act on the singleton's window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class WindowController<T> : Singleton<T>, IWindowController where T : WindowController<T>
{
	public event Action<bool> OnSetOpenedEvent;

	protected Window window;

	public ScriptableEvent[] OnUnfocus = new ScriptableEvent[0];
	public ScriptableEvent[] OpenedStateSubscribers = new ScriptableEvent[0];
	public ScriptableEvent[] FocusedStateSubscribers = new ScriptableEvent[0];

	void IWindowController.InitController()
	{
		window = GetComponent<Window>();
		if (!window)
		{
			Debug.LogError("controller has no window", this);
		}
		setOpenedStateSubscribers(false);
		setFocusedStateSubscribers(false);
		initController();
	}

	protected virtual void initController()
	{
	}

	public virtual void OnSetOpened(bool opened)
	{
		setOpenedStateSubscribers(opened);
		if (OnSetOpenedEvent != null)
		{
			OnSetOpenedEvent(opened);
		}
	}

	public virtual void OnFocused(bool focused)
	{
		if (!focused)
		{
			// OnUnfocus events run before the focused subscribers are set to false.
			OnUnfocus.ForEachX(e => e.Execute());
		}
		setFocusedStateSubscribers(focused);
	}

	void setOpenedStateSubscribers(bool completed)
	{
		OpenedStateSubscribers.ForEachX(e => e.Completed = completed);
	}

	void setFocusedStateSubscribers(bool completed)
	{
		FocusedStateSubscribers.ForEachX(e => e.Completed = completed);
	}

	public virtual void OnBackButton()
	{
		Hide();
	}

	public static void Open()
	{
		Instance.window.Open();
	}

	public static void Hide()
	{
		Instance.window.Hide();
	}

	public static bool IsActive()
	{
		return Instance.window.IsActive();
	}
}
