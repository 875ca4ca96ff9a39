using UnityEngine;

public class ReturnToMainWorldWindow : WindowController<ReturnToMainWorldWindow>
{
	public void ReturnToMainChapter()
	{
		// "Yes" quits to the main level. "No" only closes the dialog.
		ModalWindowController.Show(Loc.Trans("return_back"), new ButtonData(Loc.Trans("yes"), Level.QuitToMainLevel), new ButtonData(Loc.Trans("no")));
	}
}
