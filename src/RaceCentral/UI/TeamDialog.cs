using Bellaria.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// One team's page: its name and score from TeamApi.Get and a row per member.
    /// </summary>
    public class TeamDialog : BaseDialog
    {
        public Text NameText;
        public Text ScoreText;
        public List MemberList;
        public TeamMemberItem MemberPrefab;

        public void Initialize(string teamId)
        {
            // Old rows are cleared first, because TeamCallback only adds rows; the name and score
            // keep their old text until the answer arrives.
            MemberList.ClearAndDestroyListItems();
            RaceCentralClient.TeamApi.Get(teamId, TeamCallback);
        }

        void TeamCallback(Result<TeamData> result)
        {
            if (!result.Success)
            {
                Debug.Log("Team failed! " + result.Error.Message);
                return;
            }
            NameText.text = result.Data.Name;
            ScoreText.text = result.Data.Score.ToString();
            for (int i = 0; i < result.Data.TeamMembers.Count; i++)
            {
                TeamMemberItem item = Instantiate(MemberPrefab);
                // Members are numbered from 1 in the order TeamApi returns them.
                item.Init(i + 1, result.Data.TeamMembers[i]);
                MemberList.AddItem(item);
            }
        }
    }
}
