using UnityEngine;

/// <summary>
/// Calls recalculate() when the object starts and whenever a watched rect changes its size.
/// </summary>
public abstract class UILerper<T> : MonoBehaviour, IUIEventsObserver where T : Component {
	protected abstract void recalculate();

	protected void Start() {
		recalculate();
	}

	public void RectTransformDimensionsChange(RectTransform rectTransform) {
		recalculate();
	}
}
