/*
 * Shows one modal message with buttons taken from ButtonsHolder's child buttons found at init, and
 * queues requests that arrive while it is open. Static Show calls reach the singleton instance. If
 * the window is already active the request is queued, and each close makes OnSetOpened dequeue one
 * entry and re-show it after 0.5 s. Each show rewires the buttons: all are cleared and hidden,
 * then the first datas.Length are enabled with the click sound, Hide and the caller's action.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ModalWindowController : WindowController<ModalWindowController>
{
	public Text Message;
	public RectTransform ButtonsHolder;
	Button[] buttons;
	Text[] texts;

	TextGroup textGroup;
	readonly Queue<ModalWindowData> queue = new Queue<ModalWindowData>();

	protected override void initController()
	{
		if (ButtonsHolder)
		{
			buttons = ButtonsHolder.GetComponentsInChildren<Button>();
			// texts is index-aligned with buttons, and an entry is null when a button has no Text
			// child, which show checks.
			texts = buttons.Select(b => b.GetComponentInChildren<Text>()).ToArray();
			textGroup = ButtonsHolder.GetComponent<TextGroup>();
			if (textGroup)
			{
				textGroup.texts = ButtonsHolder.GetComponentsInChildren<Text>().ToList();
				textGroup.SendRectChangeMessage();
			}
		}
		else
		{
			Debug.LogError("ButtonsHolder == null", this);
		}
	}

	public override void OnSetOpened(bool opened)
	{
		// Only a close dequeues, one entry per close, so queued messages appear one after another.
		if (!opened && queue.Any())
		{
			this.Log("queue.Dequeue()");
			var data = queue.Dequeue();
			Task.DoDelayed(0.5f, () => Show(data.Message, data.ButtonDatas));
		}
	}

	public static void Show(string message)
	{
		Show(message, new ButtonData(Loc.Trans("ok")));
	}

	public static void Show(string message, params ButtonData[] datas)
	{
		checkInstanceAndShow(message, false, datas);
	}

	public static void ShowAndAllowBackButtonClose(string message, params ButtonData[] datas)
	{
		checkInstanceAndShow(message, true, datas);
	}

	static void checkInstanceAndShow(string message, bool closeOnBackButton, params ButtonData[] datas)
	{
		if (HasInstance())
		{
			Instance.show(message, closeOnBackButton, datas);
		}
		else
		{
			Debug.Log("no instance of " + nameof(ModalWindowController));
		}
	}

	void show(string message, bool backButtonClose, params ButtonData[] datas)
	{
		if (IsActive())
		{
			this.Log("already active");
			queue.Enqueue(new ModalWindowData(message, datas));
			return;
		}

		if (datas.Length <= buttons.Length)
		{
			// Back may close the window only with a single button or when the caller asked for it,
			// e.g. two buttons with backButtonClose false gives false.
			window.respondToBackButton = datas.Length == 1 || backButtonClose;
			Message.text = message;
			// Clearing listeners first keeps handlers from an earlier show from firing on reused
			// buttons.
			buttons.ForEachX(
				b =>
				{
					b.onClick.RemoveAllListeners();
					b.gameObject.SetActive(false);
				});
			datas.ForEachX((data, index) =>
			{
				var button = buttons[index];
				button.gameObject.SetActive(true);
				button.onClick.AddListener(SoundManager.PlayClickSound);
				// Hide is added before the caller's action, so the window closes first and an
				// action that calls Show is not queued behind it.
				button.onClick.AddListener(Hide);
				var action = data.OnClick;
				if (action != null)
				{
					button.onClick.AddListener(action);
				}
				var text = texts[index];
				if (text)
				{
					text.text = data.Text;
				}
				else
				{
					Debug.LogError("button has no text", button);
				}
			});
			Open();
		}
		else
		{
			Debug.LogError("datas.Length > buttons.Length");
		}
	}

	public void ShowTest()
	{
		test("oeiwgowegjhweiohgwoejhg");
	}

	void test(string msg)
	{
		Show(msg, new ButtonData("Yes", () => Debug.Log("Yes")), new ButtonData("No", () => Debug.Log("No")), new ButtonData("Cancel", () => Debug.Log("Cancel")));
	}

	public void TestQueue()
	{
		for (int i = 0; i < 5; i++)
		{
			test("queue test " + i);
		}
	}

	class ModalWindowData
	{
		public readonly string Message;
		public readonly ButtonData[] ButtonDatas;

		public ModalWindowData(string msg, ButtonData[] datas)
		{
			Message = msg;
			ButtonDatas = datas;
		}
	}
}
