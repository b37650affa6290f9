/*
 * A cup score list row that holds a player's points, league and race points, position and avatar
 * code, alongside the Text and Image components that show them. It can open that player's card
 * through the shared UIDialogManager.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class CupscoreItem : ListItem
    {
        public string NickName { get; set; }
        public Player Player { get; set; }

        public int Points { get; set; }
        public int LeaguePoints { get; set; }
        public int RacePoints { get; set; }

        public int Position { get; set; }
        public string AvatarCode { get; set; }

        public Text NameText;
        public Text PointsText;
        public Text RacePointsText;
        public Text PositionText;
        public Text LeaguePointsText;

        public Image Avatar, LeagueIcon;
        public void OpenPlayerCard()
        {
            UIDialogManager.instance.TogglePlayerCard(Player.Id);
        }

        /// <summary>
        /// Receives a loaded avatar sprite. The null check skips the update when no Avatar image is
        /// assigned.
        /// </summary>
        public void PictureCallback(Sprite sprite)
        {
            if (Avatar != null)
                Avatar.sprite = sprite;
        }
    }
}
