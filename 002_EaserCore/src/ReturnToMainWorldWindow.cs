using UnityEngine;

public class ReturnToMainWorldWindow : WindowController<ReturnToMainWorldWindow>
{
	public void ReturnToMainChapter()
	{
		// "Yes" calls Level.Finished. "No" only closes the dialog.
		ModalWindowController.Show(Loc.Trans("return_back"), new ButtonData(Loc.Trans("yes"), Level.Finished), new ButtonData(Loc.Trans("no")));
	}
}
