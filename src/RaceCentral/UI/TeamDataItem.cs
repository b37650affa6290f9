/*
 * Shows one team row with its position, name, score and avatar, and opens the team dialog for that
 * team when clicked.
 */
using RaceCentral.Azure.Models;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class TeamDataItem : ListItem
    {
        TeamCompactData currentTeamData;
        public Text TextPosition;
        public Text TextName;
        public Text TextScore;

        public Image ImageTeamAvatar;
        public Image ImageCountry;

        /// <summary>
        /// A position of 0 leaves the position text blank. Init must run before the click handler,
        /// which reads the stored team's Id.
        /// </summary>
        public void Init(TeamCompactData data, int position = 0)
        {
            if (position != 0)
            {
                TextPosition.text = position.ToString();
            }
            else
            {
                TextPosition.text = string.Empty;
            }

            currentTeamData = data;

            TextName.text = data.Name;
            TextScore.text = data.Score.ToString();
            ImageTeamAvatar.sprite = AvatarManager.instance.GetTeamAvatar(data.AvatarCode);
        }

        public void btnOnOpenTeamDialogClick()
        {
            UIDialogManager.instance.ToggleTeamDialog(currentTeamData.Id);
        }
    }
}
