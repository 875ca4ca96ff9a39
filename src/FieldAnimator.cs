/*
 * Animates a field or property that is looked up by name on any component, handing it to the base
 * animator as a Ref. The Color and float subclasses only supply the ease function.
 */
using UnityEngine;

public abstract class FieldAnimator<T> : ScriptableAnimator<T>
{
  public Component target;
  public string fieldName;
  PropertyOrFieldInfo<T> propertyOrField;

  protected override  void InitInternal()
  {
    // Without a target, no accessor is built and GetAnimationValue returns null.
    if (target!=null)
    {
      propertyOrField = new PropertyOrFieldInfo<T>(target, fieldName);
    }
    else
    {
      this.Log("no target ");
    }
    base.InitInternal();
  }

  protected override Ref<T> GetAnimationValue()
  {
    return propertyOrField == null ? null : propertyOrField.ToRef();
  }
}

public class FieldAnimatorColor : FieldAnimator<Color>
{
  protected override EaseFunc<Color> getEaseFunc()
  {
    return Easer.Ease;
  }
}
public class FieldAnimatorFloat : FieldAnimator<float>
{
  protected override EaseFunc<float> getEaseFunc()
  {
    return Easer.Ease;
  }
}
