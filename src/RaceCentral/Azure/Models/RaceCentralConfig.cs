/*
 * Flat set of tuning values: a ServerState, price and in-app multipliers, fees, unlock levels,
 * limits, timings and reward tables. Reward tables and the name list are stored as comma-separated
 * strings. RaceCentralConfigData wraps an instance, parses thirteen of these strings into arrays
 * and forwards many of the scalar values.
 */
namespace RaceCentral.Azure.Models
{
    public class RaceCentralConfig
    {
        public RaceCentralConfig()
        {
        }

        /// <summary>
        /// RaceCentralConfigData does not expose ServerState, so code that holds only the wrapper
        /// cannot read it.
        /// </summary>
        public ServerState ServerState { get; set; }

        public float CarPriceMultiplier { get; set; }

        public float CarUpgradePriceMultiplier { get; set; }

        public float IapCoinAmountMultiplier { get; set; }

        public float IapTicketAmountMultiplier { get; set; }

        /// <summary>
        /// RaceCentralConfigData parses this one as floats. The six Tour reward strings below are
        /// parsed as ints.
        /// </summary>
        public string TourTimeMultipliers { get; set; }

        public string TourRewardCoins { get; set; }

        public string TourRewardExperiences { get; set; }

        public string TourRewardLeaguePoints { get; set; }

        public string TourFinishRewardCoins { get; set; }

        public string TourFinishRewardExperiences { get; set; }

        public string TourFinishRewardLeaguePoints { get; set; }

        public int TourLeavePriceLeaguePoints { get; set; }

        public int TourRetryFee { get; set; }

        public string RandomNames { get; set; }

        public string CupRewardLeaguePoints { get; set; }

        public string CupRewardCoins { get; set; }

        public string CupRewardExperiences { get; set; }

        public int CupMaxParticipants { get; set; }

        /// <summary>
        /// RaceCentralConfigData forwards the cup and event fees and participant caps unchanged.
        /// Edits made here after wrapping are therefore visible through the wrapper.
        /// </summary>
        public int CupEntryFee { get; set; }

        public int CupRetryFee { get; set; }

        public float CupExperienceMultiplier { get; set; }

        public string EventRewardLeaguePoints { get; set; }

        public string EventRewardCards { get; set; }

        public string EventRewardExperiences { get; set; }

        public int EventRentFee { get; set; }

        public int EventRetryFee { get; set; }

        public int EventMaxParticipants { get; set; }

        public float EventExperienceMultiplier { get; set; }

        public string ValidBlocks { get; set; }

        public int TicketExpirationMins { get; set; }

        public int MapExpirationDays { get; set; }

        public int NickNameChangesAllowed { get; set; }

        public int LeaguePoolMaxSize { get; set; }

        public int MaxPlayerPublicMaps { get; set; }

        public int StartCoins { get; set; }

        public int StartTickets { get; set; }

        public int EventLengthHours { get; set; }

        public int EventSessionLengthSeconds { get; set; }

        public int CupUnlockLevel { get; set; }

        public int EventUnlockLevel { get; set; }

        public int TrackEditorUnlockLevel { get; set; }
    }
}
