/*
 * Stops the target event when the left mouse button is pressed; without a target it logs an error
 * and disables itself, so Update no longer runs.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class ScriptableEventBreaker: MonoBehaviour
{
  public ScriptableEvent target;
  public void Awake()
  {
    if (!target)
    {
      Debug.LogError("no target");
      enabled = false;
    }
  }
  public void Update()
  {
    if (target && Input.GetMouseButtonDown(0))
    {
      target.Stop();
    }
  }
}
