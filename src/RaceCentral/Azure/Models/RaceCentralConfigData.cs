/*
 * Wraps a RaceCentralConfig and presents its values in ready-to-use form. The constructor splits
 * thirteen comma-separated string fields into float, int or string arrays once and stores them in
 * private-set properties. The scalar properties instead read the wrapped config on every access.
 * Because the config reference is kept, later edits to its scalar fields show through this
 * wrapper. Edits to its list strings do not, until a new wrapper is built.
 */
namespace RaceCentral.Azure.Models
{
    public class RaceCentralConfigData
    {
        /// <summary>
        /// The forwarding properties all read this kept reference. Only the constructor assigns it.
        /// </summary>
        RaceCentralConfig config;

        /// <summary>
        /// A null conf throws NullReferenceException at the first field read. If any parse call
        /// throws, construction fails and no wrapper is returned.
        /// </summary>
        public RaceCentralConfigData(RaceCentralConfig conf)
        {
            config = conf;
            // Each list call passes the raw string and ',' as the delimiter, and the generic
            // argument picks the element type. TourTimeMultipliers becomes float[], and the other
            // tour lists become int[].
            TourTimeMultipliers = Bellaria.Utilities.GetArrayFromCommaSeparated<float>(conf.TourTimeMultipliers, ',');
            TourRewardCoins = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourRewardCoins, ',');
            TourRewardExperiences = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourRewardExperiences, ',');
            TourRewardLeaguePoints = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourRewardLeaguePoints, ',');
            TourFinishRewardCoins = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourFinishRewardCoins, ',');
            TourFinishRewardExperiences = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourFinishRewardExperiences, ',');
            TourFinishRewardLeaguePoints = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.TourFinishRewardLeaguePoints, ',');
            // RandomNames is split by GetListFromCommaSeparated, which always splits at commas,
            // unlike the numeric lists.
            RandomNames = Bellaria.Utilities.GetListFromCommaSeparated(conf.RandomNames);
            // Cup and event reward lists are parsed the same way as the tour lists, all as int
            // arrays.
            CupRewardLeaguePoints = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.CupRewardLeaguePoints, ',');
            CupRewardExperiences = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.CupRewardExperiences, ',');
            CupRewardCoins = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.CupRewardCoins, ',');
            EventRewardLeaguePoints = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.EventRewardLeaguePoints, ',');
            EventRewardExperiences = Bellaria.Utilities.GetArrayFromCommaSeparated<int>(conf.EventRewardExperiences, ',');
        }

        /// <summary>
        /// Forwarding properties like this one read config on each call. They hold no copy, so they
        /// always return the config's current value.
        /// </summary>
        public float CarPriceMultiplier { get { return config.CarPriceMultiplier; } }

        public float CarUpgradePriceMultiplier { get { return config.CarUpgradePriceMultiplier; } }

        public float IapCoinAmountMultiplier { get { return config.IapCoinAmountMultiplier;} }

        public float IapTicketAmountMultiplier { get { return config.IapTicketAmountMultiplier;} }

        /// <summary>
        /// Array properties have private setters, so only the constructor assigns them. Callers can
        /// still change elements of the returned arrays, because the same array instance is handed
        /// out each time.
        /// </summary>
        public float[] TourTimeMultipliers { get; private set; }

        public int[] TourRewardCoins { get; private set; }

        public int[] TourRewardExperiences { get; private set; }

        public int[] TourRewardLeaguePoints { get; private set; }

        public int[] TourFinishRewardCoins { get; private set; }

        public int[] TourFinishRewardExperiences { get; private set; }

        public int[] TourFinishRewardLeaguePoints { get; private set; }

        public string[] RandomNames { get; private set; }

        public int TourRetryFee { get { return config.TourRetryFee; } }

        public int EventRentFee { get { return config.EventRentFee; } }

        public int EventRetryFee { get { return config.EventRetryFee; } }

        public int EventMaxParticipants { get { return config.EventMaxParticipants; } }

        public int MapExpirationDays { get { return config.MapExpirationDays; } }

        public int NickNameChangesAllowed { get { return config.NickNameChangesAllowed; } }

        public int TourLeavePriceLeaguePoints { get { return config.TourLeavePriceLeaguePoints; } }

        public int CupUnlockLevel { get { return config.CupUnlockLevel; } }

        public int EventUnlockLevel { get { return config.EventUnlockLevel; } }

        public int TrackEditorUnlockLevel { get { return config.TrackEditorUnlockLevel; } }

        public int CupMaxParticipants { get { return config.CupMaxParticipants; } }

        public int CupEntryFee { get { return config.CupEntryFee; } }

        public int CupRetryFee { get { return config.CupRetryFee; } }

        public int[] CupRewardLeaguePoints { get; private set; }

        public int[] CupRewardCoins { get; private set; }

        public int[] CupRewardExperiences { get; private set; }

        public float CupExperienceMultiplier { get { return config.CupExperienceMultiplier; } }

        public int[] EventRewardLeaguePoints { get; private set; }

        public int[] EventRewardExperiences { get; private set; }

        public float EventExperienceMultiplier { get { return config.EventExperienceMultiplier; } }
    }
}
