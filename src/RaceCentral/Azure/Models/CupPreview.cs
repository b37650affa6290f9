using System;
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// A preview of the cup. Contains information about the cup itself
    /// and participated maps.
    /// </summary>
    public class CupPreview
    {
        /// <summary>
        /// The Id of the cup.
        /// </summary>
        public string CupId { get; set; }
        
        /// <summary>
        /// Id of the cup + the current timestamp + pool id, that 
        /// e.g. represents the daily pool.
        /// </summary>
        public string CupPoolId { get; set; }

        /// <summary>
        /// Gets or sets the name of the cup.
        /// E.g Daily Cup.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Indicates, whether or not the preview was already participated.
        /// </summary>
        public bool Participated { get; set; }
        
        /// <summary>
        /// List of coin prizes, distributions are the same like [25%, 30%, 20%, 15%, 10%].
        /// </summary>
        public int[] CoinPrizes { get; set; }
        
        /// <summary>
        /// List of league score prizes, distributions are the same like [25%, 30%, 20%, 15%, 10%].
        /// </summary>
        public int[] LeaguePointPrizes { get; set; }
        
        /// <summary>
        /// List of experience prizes, distributions are the same like [25%, 30%, 20%, 15%, 10%].
        /// </summary>
        public int[] ExperiencePrizes { get; set; }

        /// <summary>
        /// List of Maps that are in the cup.
        /// </summary>
        public List<MapPreview> MapPreviews { get; set; }

        /// <summary>
        /// Indicates, whether or not the period of the cup has exipred.
        /// </summary>
        public bool Expired { get; set; }

        /// <summary>
        /// Time, that is left until the cup expires
        /// </summary>
        public TimeSpan TimeLeft { get; set; }
    }
}
