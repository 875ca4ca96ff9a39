/// <summary>
/// An animator of a transform value: the uncompleted end (StartValue) is the value the transform
/// has at init; the completed end is the DestValue the subclass sets.
/// </summary>
public abstract class TransformChangerAnimator<T> : ScriptableAnimator<T> {
	protected override void InitInternalNew() {
		base.InitInternalNew();
		if (animationValue != null) StartValue = animationValue.Value;
	}
}
