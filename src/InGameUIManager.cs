using RaceCentral.UI;
using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// The in-race UI: the HUD and the ways back to the menu.
/// </summary>
public class InGameUIManager : MonoBehaviour
{
    public static InGameUIManager instance;

    public InGameHUD HUD;
    public InGameAnimationHandler AnimationHandler;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Leaves the race for the menu scene's start menu; a frozen game runs again first, so the
    /// exit transition can play.
    /// </summary>
    public void BackToMainMenu()
    {
        Time.timeScale = 1;
        GameManager.IsPaused = false;
        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = Window.StartMenu;
        GameManager.NextScene = Scene.MenuScene;
        TransitionManager.instance.CloseScene();
    }

    /// <summary>
    /// The pause button (open) and the pause menu's resume button: freezes or resumes the game
    /// and shows or hides the mode's pause panel.
    /// </summary>
    public void PauseButton(bool open)
    {
        GameManager.IsPaused = open;
        Time.timeScale = open ? 0 : 1;
        HUD.TogglePause(open);
    }

    /// <summary>
    /// The pause menu's button: closes the pause panel, then leaves like BackToMainMenu.
    /// </summary>
    public void BackToMenuButton()
    {
        HUD.TogglePause(false);
        BackToMainMenu();
    }
}
