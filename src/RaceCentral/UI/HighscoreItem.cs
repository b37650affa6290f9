/*
 * A highscore list row that holds a player's best lap, total, position, vehicle and avatar code,
 * plus the Text and Image components that display them.
 */
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class HighscoreItem : ListItem
    {
        public string NickName { get; set; }

        public CompactPlayer Player { get; set; }
        public string AvatarCode { get; set; }
        public float BestLap { get; set; }
        public float Total { get; set; }

        public int Position { get; set; }
        public VehicleData PlayerVehicle { get; set; }

        public Text PositionText;
        public Text NameText;
        public Text TimeText;
        public Text TimeORPointsText;

        public Image AvatarImage;

        /// <summary>
        /// Applies a loaded avatar sprite, but only when AvatarImage is assigned.
        /// </summary>
        public void PictureCallback(Sprite sprite)
        {
            if (AvatarImage != null)
                AvatarImage.sprite = sprite;
        }
    }
}
