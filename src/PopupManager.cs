using System;
using System.Collections.Generic;
using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// The notification popups, newest on top, over a mask that blocks the input behind them.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    /// <summary>
    /// One notification: what it shows and what runs when it is closed.
    /// </summary>
    public class Notification
    {
        public string Header;
        public string Text;
        public PopupType Type;
        public Size Size;
        public Action OnClose;
    }

    /// <summary>
    /// Blocks the input behind the popups; active while one is open.
    /// </summary>
    public GameObject MaskButton;

    /// <summary>
    /// Shows the popup on top; hidden while none is open.
    /// </summary>
    public RaceCentral.UI.Popup NotificationPopup;

    public Sprite ErrorIcon;
    public Sprite InformationIcon;

    private readonly List<Notification> openPopups = new List<Notification>();

    public bool IsPopUpOpen
    {
        get { return openPopups.Count > 0; }
    }

    /// <summary>
    /// The popup on top, null when none is open.
    /// </summary>
    public Notification CurrentNotification
    {
        get { return IsPopUpOpen ? openPopups[openPopups.Count - 1] : null; }
    }

    /// <summary>
    /// Opens a popup over the open ones. onClose (may be null) runs when the player closes it.
    /// </summary>
    public static void ShowNotification(string header, string text, PopupType type, Action onClose, Size size = Size.Medium)
    {
        instance.openPopups.Add(new Notification() { Header = header, Text = text, Type = type, Size = size, OnClose = onClose });
        instance.ShowTopPopup();
    }

    /// <summary>
    /// The popup's close button: closes the top popup, then runs its onClose.
    /// </summary>
    public void ClosePopup()
    {
        Notification popup = CurrentNotification;
        if (popup == null)
        {
            return;
        }
        openPopups.Remove(popup);
        ShowTopPopup();
        if (popup.OnClose != null)
        {
            popup.OnClose();
        }
    }

    /// <summary>
    /// Closes every popup without running their callbacks.
    /// </summary>
    public void CloseAllPopups()
    {
        openPopups.Clear();
        ShowTopPopup();
    }

    /// <summary>
    /// The mask and the popup follow whether one is open; the popup shows the top one.
    /// </summary>
    private void ShowTopPopup()
    {
        if (MaskButton != null)
        {
            MaskButton.SetActive(IsPopUpOpen);
        }
        NotificationPopup.gameObject.SetActive(IsPopUpOpen);
        if (IsPopUpOpen)
        {
            Notification popup = CurrentNotification;
            NotificationPopup.SetInformation(popup.Header, popup.Text, popup.Type == PopupType.Error ? ErrorIcon : InformationIcon);
            NotificationPopup.SetPopUpSize(popup.Size);
        }
    }

    void Awake()
    {
        instance = this;
    }
}
