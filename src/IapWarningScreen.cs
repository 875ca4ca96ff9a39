/*
 * ShowIfNeeded waits two seconds and then decides whether to show the in-app purchase warning. It
 * loads scene index 1 additively at most once per session, only if the full version is not owned
 * and the project is not paid-with-trial. In the loaded scene, Start initializes the child events
 * and runs a coroutine. The coroutine disables input, runs the fade, waits for a left mouse button
 * release and fades again. It then restores input and destroys the warning.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class IapWarningScreen : MonoBehaviour
{

    private static bool shownInSession = false;
    public FadeAnimator Fade;
    public IapWarningMode iapWarningMode;

	protected void Start()
	{
		GetComponentsInChildren<ScriptableEvent>().ForEachX(e => e.Init());

		new Task(showWarning(), false, true);
    }

	private static void setShowIapWarning(bool show)
	{
		Saves.ShowIapWarning.Value = show.ToInt();
	}

    private IEnumerator showWarning()
    {
	    GameController.SetInput(false, this);
	    Fade.Execute(this);

	    // Each wait loop checks once per frame, so the click is only accepted after the first fade
	    // has stopped running.
	    while (Fade.IsRunning)
	    {
		    yield return null;
	    }

	    while (!Input.GetMouseButtonUp(0))
	    {
		    yield return null;
	    }

	    Fade.Execute(this);

	    while (Fade.IsRunning)
	    {
		    yield return null;
	    }
	    
	    GameController.SetInput(true, this);
	    Destroy(gameObject);
    }

    public static void ShowIfNeeded()
    {
        Task.DoDelayed(2f, showIfNeeded_internal);
    }

    private static void showIfNeeded_internal()
    {
        // A saved value of -1 means no decision yet. The choice made here is saved, so later calls
        // skip this block and reuse it.
        if (Saves.ShowIapWarning.Value == -1)
        {
            var project = ScriptableObjectSingleton<ProjectSettings>.Instance;
	        var mode = project.iapWarningMode;

	        if (mode == IapWarningMode.Random)
	        {
		        // Random.Range over 0 to 1 compared with 0.5 gives roughly even odds of showing.
		        setShowIapWarning(Random.Range(0f, 1f) > 0.5f);
	        }
	        else
	        {
				setShowIapWarning(mode == IapWarningMode.Show);
	        }
        }

	    if (!shownInSession && !Products.GetFullVersionAvailable() && Saves.ShowIapWarning.Value == 1 &&
	        !ScriptableObjectSingleton<ProjectSettings>.Instance.PaidWithTrial)
	    {
		    shownInSession = true;
		    Application.LoadLevelAdditive(1);
	    }
    }
}
