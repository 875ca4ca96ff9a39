using System.Collections;
using UnityEngine;

/// <summary>
/// Eases animationValue toward DestValue when completing and back toward StartValue when
/// uncompleting (without pingPong every run goes toward DestValue), from wherever the value is,
/// over 1/Speed seconds with ease. FastForward sets the end value.
/// </summary>
public abstract class ScriptableAnimator<T> : ScriptableEvent {
	public T StartValue, DestValue;
	public EaserEase ease = EaserEase.InOutSine;
	public bool pingPong = true;

	protected Ref<T> animationValue;

	public T Value {
		get { Init(); return animationValue.Value; }
		set { Init(); animationValue.Value = value; }
	}

	private T endValue {
		get { return pingPong && !Completed ? StartValue : DestValue; }
	}

	protected abstract Ref<T> GetAnimationValue();

	protected abstract EaseFunc<T> getEaseFunc();

	/// <summary>Where subclasses set up, after animationValue is known.</summary>
	protected virtual void InitInternalNew() {
	}

	/// <summary>Inits with a value given from outside instead of GetAnimationValue().</summary>
	public void Init(Ref<T> value) {
		animationValue = value;
		Init();
	}

	protected override void InitInternal() {
		base.InitInternal();
		if (animationValue == null) animationValue = GetAnimationValue();
		// A float animator with no value of its own (AlphaAnimator) animates its CanvasGroup's alpha.
		var canvasGroup = animationValue == null && typeof(T) == typeof(float) ? GetComponent<CanvasGroup>() : null;
		if (canvasGroup) animationValue = (Ref<T>) (object) new Ref<float>(() => canvasGroup.alpha, a => canvasGroup.alpha = a);
		InitInternalNew();
	}

	/// <summary>
	/// Ease and speed; a float animator also takes destValue (ScriptableAnimatorFloat.SetDestValue)
	/// and from then on runs one way, toward the DestValue each run gets.
	/// </summary>
	public void SetAnimationData(AnimationData data) {
		ease = data.Ease;
		Speed = data.Speed;
		var floatAnimator = this as ScriptableAnimatorFloat;
		if (floatAnimator) {
			floatAnimator.SetDestValue(data.destValue);
			pingPong = false;
		}
	}

	protected override bool PrepareExecution() {
		if (animationValue != null) return base.PrepareExecution();
		Debug.LogError("no animation value " + name, this);
		return false;
	}

	protected override IEnumerable ContinuousExecution(object parameter) {
		var from = animationValue.Value;
		var to = endValue;
		var easeFunc = getEaseFunc();
		foreach (var t in Easer.LerpToOne(Speed, EaserEase.Linear)) {
			animationValue.Value = easeFunc(ease, from, to, t);
			yield return null;
		}
	}

	protected override void FastForwardInternal(object parameter) {
		if (animationValue != null) animationValue.Value = endValue;
	}
}
