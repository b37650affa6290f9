/*
 * Shows the top three scores of the active event on podium items. ResetEventInfo hides every
 * podium item. UpdateEventInfo does nothing when no event is active, hides all items when the list
 * is empty, and otherwise fills and shows one item per kept score.
 */
using System.Collections.Generic;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
namespace RaceCentral.UI
{
    using Bellaria.Facebook;
    using UnityEngine;
    using UnityEngine.UI;

    public class EventInfo : MonoBehaviour
    {
        [Header("Podium Items")]

        public LeaderboardItem[] PodiumLeaderboardItems;

        public void ResetEventInfo()
        {
            for (int i = 0; i < PodiumLeaderboardItems.Length; i++)
            {
                PodiumLeaderboardItems[i].gameObject.SetActive(false);
            }
        }

        public void UpdateEventInfo(List<BaseHighscore> eventScores)
        {
            if (EventManager.ActiveEvent != null)
            {
                if (eventScores.Count > 0)
                {
                    if (eventScores.Count > 3)
                    {
                        // This trims the caller's own list in place, so after the call it holds at
                        // most three entries. PodiumLeaderboardItems therefore needs at least that
                        // many items.
                        eventScores.RemoveRange(3, eventScores.Count - 3);
                    }

                    for (int i = 0; i < eventScores.Count; i++)
                    {
                        // A zero total shows dashes for the name and time. The item's avatar and
                        // player data keep whatever earlier values they had, but the item is still
                        // shown.
                        if (eventScores[i].Total != 0)
                        {
                            PodiumLeaderboardItems[i].AvatarCode = eventScores[i].Player.AvatarCode;
                            PodiumLeaderboardItems[i].BestLap = eventScores[i].BestLap;
                            PodiumLeaderboardItems[i].Player = eventScores[i].Player;
                            PodiumLeaderboardItems[i].NameText.text = PodiumLeaderboardItems[i].Player.Nickname;
                            PodiumLeaderboardItems[i].TimeText.text = GameManager.FloatToTime(PodiumLeaderboardItems[i].BestLap, "#0:00.00");
                            // The avatar is requested at size 80 together with the item's
                            // PictureCallback. The sprite returned by the call is assigned right
                            // away.
                            PodiumLeaderboardItems[i].AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(PodiumLeaderboardItems[i].AvatarCode, PodiumLeaderboardItems[i].Player.FacebookId, 80, PodiumLeaderboardItems[i].PictureCallback);
                        }
                        else
                        {
                            PodiumLeaderboardItems[i].NameText.text = "-";
                            PodiumLeaderboardItems[i].TimeText.text = "-";
                        }
                        PodiumLeaderboardItems[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < PodiumLeaderboardItems.Length; i++)
                    {
                        PodiumLeaderboardItems[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
