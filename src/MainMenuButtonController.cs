using UnityEngine;
using UnityEngine.UI;

public class MainMenuButtonController : WindowController<MainMenuButtonController> {

    public Button MainMenuButton;

    public override void OnBackButton() {
        // On desktop builds outside the editor, back acts as the menu button; everywhere else it
        // asks to quit.
        if (SystemInfo.deviceType == DeviceType.Desktop && !Application.isEditor)
            MainMenuButton.onClick.Invoke(); //с десктопа вернуться в меню через кнопку назад
        else WindowController<MainMenuController>.Instance.QuitTheGame(); //остановить игру
    }
}
