using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;
using static RaceCentral.Enums;

/// <summary>
/// The menu scene's windows and main-menu tabs, and the track chosen in the race menu.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Button PlayButton;
    /// <summary>
    /// The map preview prefab, and the panel of the online track select that holds the previews;
    /// the panel's grandparent has the ScrollRectSnap.
    /// </summary>
    public GameObject OnlinePreview;
    public Transform OnlineTrackPanel;

    /// <summary>
    /// The windows over the main menu, and the main menu's tabs in MenuTabTypes order.
    /// </summary>
    public BaseMenu[] Menus;
    public GameObject MainMenu;
    public GameObject[] MainMenuTabs;

    public T GetMenu<T>() where T : BaseMenu
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            if (Menus[i] is T)
            {
                return (T)Menus[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the window of type T and hides the other windows and the main menu.
    /// </summary>
    public void ToggleWindow<T>() where T : BaseMenu
    {
        MainMenu.SetActive(false);
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].gameObject.SetActive(Menus[i] is T);
        }
    }

    /// <summary>
    /// Hides every window and shows the main menu on the given tab; the start menu becomes the
    /// current window. A tracks tab is initialized with the signed-in player's id each time it is
    /// shown.
    /// </summary>
    public void ToggleMainMenu(MenuTabTypes tab)
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].gameObject.SetActive(false);
        }
        MainMenu.SetActive(true);
        for (int i = 0; i < MainMenuTabs.Length; i++)
        {
            MainMenuTabs[i].SetActive(i == (int)tab);
        }
        MenuTracksTab tracks = MainMenuTabs[(int)tab].GetComponent<MenuTracksTab>();
        if (tracks != null)
        {
            tracks.Initialize(GameManager.UserId);
        }
        GameManager.PreviousWindow = GameManager.CurrentWindow;
        GameManager.CurrentWindow = Window.StartMenu;
    }

    /// <summary>
    /// Makes the map the race's track and scrolls its preview (the panel's child named by the map
    /// id) to the centre.
    /// </summary>
    public void SelectTrack(string mapId)
    {
        GameManager.CurrentTrackId = mapId;
        Transform preview = OnlineTrackPanel.FindChild(mapId);
        if (preview != null)
        {
            OnlineTrackPanel.parent.parent.GetComponent<ScrollRectSnap>().SetBarXposition(-preview.GetComponent<RectTransform>().anchoredPosition.x);
        }
    }

    void Awake()
    {
        instance = this;
    }
}
