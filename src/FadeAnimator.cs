/*
 * Event for a faded object. On Awake it sets the CanvasGroup alpha to zero, initializes every
 * child event and deactivates the object. Executing it runs the EventSequence on the same object
 * and waits for it to finish.
 */
using System;
using UnityEngine;
using System.Collections;
using Object=UnityEngine.Object;

public class FadeAnimator : ScriptableEvent
{
  private EventSequence sequence;

  public void Awake()
  {
    var canvasGroup = GetComponent<CanvasGroup>();
    if (canvasGroup)
    {
      canvasGroup.alpha = 0;
    }
    // StartFromCompleted is cleared while the children, this component included, are initialized.
    // The saved value is then applied afterwards by executing and fast-forwarding.
    var wasCompleted = StartFromCompleted;
    StartFromCompleted = false;
    GetComponentsInChildren<ScriptableEvent>().ForEachX(e=>e.Init());
    sequence = GetComponent<EventSequence>();
    gameObject.SetActive(false);


    if (wasCompleted)
    {
      Execute(0,null, this);
      FastForward();
    }
  }


  protected override IEnumerable ContinuousExecution(object parameter)
  {
    // Without an EventSequence the execution finishes at once.
    if (sequence)
    {
      sequence.Execute(0, null, this);
      while (sequence.IsRunning)
      {
        yield return null;
      }
    }
  }

  protected override void FastForwardInternal(object parameter)
  {
    if (sequence)
    {
      sequence.FastForward();
    }
  }
}
