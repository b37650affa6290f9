/*
 * A leaderboard row carrying a player's total, best lap, position and league points, with the UI
 * components that display them. Its methods go through the shared UIDialogManager to show or
 * reinitialize that player's card dialog, and clear the card's league score list each time.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class LeaderboardItem : ListItem
    {
        public string NickName { get; set; }
        public CompactPlayer Player { get; set; }
        public float Total { get; set; }
        public string AvatarCode { get; set; }
        public int Position { get; set; }
        public float BestLap { get; set; }
        public int LeaguePoints { get; set; }

        public Text NameText;
        public Text TimeText;
        public Text LeaguePointsText;
        public Text PositionText;

        public Image AvatarImage, LeagueIcon;

        public void OpenPlayerCard()
        {
            UIDialogManager.instance.TogglePlayerCard(Player.Id);
            // After toggling, this removes and destroys the items in the league score list on the
            // card's league tab.
            UIDialogManager.instance.GetDialog<PlayerCardDialog>().LeagueTab._leagueCardUI.LeagueScoreList.ClearAndDestroyListItems();
        }

        public void RefreshPlayerCard()
        {
            // Reinitializes the card dialog for this player's Id instead of toggling it, then
            // clears the same league score list.
            UIDialogManager.instance.GetDialog<PlayerCardDialog>().Initialize(Player.Id);
            UIDialogManager.instance.GetDialog<PlayerCardDialog>().LeagueTab._leagueCardUI.LeagueScoreList.ClearAndDestroyListItems();
        }
        public void PictureCallback(Sprite sprite)
        {
            if (AvatarImage != null)
                AvatarImage.sprite = sprite;
        }
    }
}
