/*
 * Shows one team member row with name, position, league points, avatar and league icon, and opens
 * that player's card when clicked.
 */
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class TeamMemberItem : ListItem
    {
        TeamMember currentTeamMember;
        public Text PositionText;
        public Text NameText;
        public Text LeaguePointsText;
        public Image AvatarImage;
        public Image LeagueIcon;

        public void Init(int position, TeamMember member)
        {
            currentTeamMember = member;
            NameText.text = member.Player.Nickname;
            PositionText.text = position.ToString();
            LeaguePointsText.text = member.Player.LeaguePoints.ToString();
            // PictureCallback is passed to the avatar lookup together with the size 80. The
            // returned sprite is shown at once, and the callback can replace it when invoked.
            AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(member.Player.AvatarCode, member.Player.FacebookId, 80, PictureCallback);
            LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(member.Player.LeaguePoints);
        }

        public void btnOnOpenPlayerClicked()
        {
            UIDialogManager.instance.TogglePlayerCard(currentTeamMember.Player.Id);
        }

        /// <summary>
        /// Unity's null check is false for a destroyed Image, so a picture that arrives after the
        /// row is gone is dropped.
        /// </summary>
        public void PictureCallback(Sprite sprite)
        {
            if (AvatarImage != null)
            {
                AvatarImage.sprite = sprite;
            }
        }
    }
}
