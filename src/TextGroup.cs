using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts that share one font size: the smallest among them, so that the group reads alike.
/// </summary>
public class TextGroup : MonoBehaviour
{
	public List<Text> texts = new List<Text>();

	/// <summary>
	/// Called when the texts' rects change; sets the shared size again.
	/// </summary>
	public void SendRectChangeMessage()
	{
		var live = texts.Where(t => t).ToList();
		if (live.Any())
		{
			var size = live.Min(t => t.fontSize);
			live.ForEach(t => t.fontSize = size);
		}
	}
}
