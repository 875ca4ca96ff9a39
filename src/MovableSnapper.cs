/*
 * Base for snapping events: on Awake it finds the T on this object or a parent, logs an error if
 * there is none, and sets lockInput.
 */
using UnityEngine;

public abstract class MovableSnapper<T> : ScriptableEvent where T: Movable
{
  protected T movable;
  [SerializeField]
  protected float value;

  protected void Awake()
  {
    movable = GetComponentInParent<T>();
    if (movable == null)
    {
      Debug.LogError("movable == null");
    }
    lockInput = true;
  }
}
