using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// Fatal errors: logged, and shown to the player in an error popup.
/// </summary>
public static class ErrorManager
{
    public static void ShowFatalError(string message, string title = "Fatal error!")
    {
        Debug.LogError(title + " " + message);
        PopupManager.ShowNotification(title, message, PopupType.Error, null, Size.Large);
    }
}
