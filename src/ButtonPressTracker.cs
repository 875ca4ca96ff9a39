using UnityEngine;
using UnityEngine.UI;
#if UNITY_5_3
using UnityEngine.SceneManagement;
#endif

// ReSharper disable once CheckNamespace
public class ButtonPressTracker : MonoBehaviour
{
	public AnalyticsCategory analyticsCategory;

	public void Awake()
	{
		var button = GetComponent<Button>();
		if (!button)
			button = GetComponentInParent<Button>();

		if (button)
		{
			button.onClick.AddListener(() => GaWrapper.ButtonPressed(analyticsCategory, button.name));
		}
		else
		{
			Debug.LogError("button not found!");
		}
	}
}
