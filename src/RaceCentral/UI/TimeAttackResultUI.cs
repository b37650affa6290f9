using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// The time-attack reward screen: the tier reached with its rewards over the player's totals
    /// from before the race, and the time of each tier.
    /// </summary>
    public class TimeAttackResultUI : MonoBehaviour
    {
        public GameObject RewardPanel;
        public Image TierImage;
        public Sprite[] TierTrophieSprites;
        public Text CoinText, XpText, LpText;
        public Text CoinTotalText, XpTotalText, LpTotalText;
        /// <summary>
        /// One per Constants.SingleRaceLapCheckDifference factor.
        /// </summary>
        public Text[] TierTimeTexts;
        public Text SessionTimeText;
        public GameObject GlobalRecordNotifier, PersonalRecordNotifier;
        public GameObject RecordBlink;

        private int cachedCoins, cachedExperience, cachedLeaguePoints;

        public void CacheCurrentProgression()
        {
            cachedCoins = PlayerProgression.Coins;
            cachedExperience = PlayerProgression.Experience;
            cachedLeaguePoints = PlayerProgression.LeaguePoints;
        }

        /// <summary>
        /// Only a better tier than before (First is best) earns that tier's tour rewards.
        /// </summary>
        public void SetRewardTierValues(RewardTier newTier, RewardTier? tierBefore)
        {
            int tier = (int)newTier;
            TierImage.sprite = TierTrophieSprites[tier];
            if (tierBefore.HasValue && tierBefore.Value <= newTier)
            {
                SetNoRewardsFinishValues();
            }
            else
            {
                SetRewards(RaceCentralClient.Config.TourRewardCoins[tier], RaceCentralClient.Config.TourRewardExperiences[tier], RaceCentralClient.Config.TourRewardLeaguePoints[tier]);
            }
        }

        /// <summary>
        /// Tier i is reached under the target time times the i-th factor; the reached one is green.
        /// </summary>
        public void SetTierTimes(int tierIndex, float sessionBestLap)
        {
            for (int i = 0; i < TierTimeTexts.Length; i++)
            {
                TierTimeTexts[i].text = GameManager.FloatToTime(GameManager.selectedTrackTargetTime * Constants.SingleRaceLapCheckDifference[i], "#0:00.00");
                TierTimeTexts[i].color = i == tierIndex ? Color.green : Color.white;
            }
            SessionTimeText.text = GameManager.FloatToTime(sessionBestLap, "#0:00.00");
        }

        public void SetNoRewardsFinishValues()
        {
            SetRewards(0, 0, 0);
        }

        public void SetNewRecordNotifier(Enums.TimeAttackResults result)
        {
            GlobalRecordNotifier.SetActive(result == Enums.TimeAttackResults.GlobalRecord);
            PersonalRecordNotifier.SetActive(result == Enums.TimeAttackResults.PersonalRecord);
        }

        public void SetRecordBlinkActive(bool on)
        {
            RecordBlink.SetActive(on);
        }

        private void SetRewards(int coins, int experience, int leaguePoints)
        {
            CoinText.text = "+" + coins;
            XpText.text = "+" + experience;
            LpText.text = "+" + leaguePoints;
            CoinTotalText.text = (cachedCoins + coins).ToString();
            XpTotalText.text = (cachedExperience + experience).ToString();
            LpTotalText.text = (cachedLeaguePoints + leaguePoints).ToString();
        }
    }
}
