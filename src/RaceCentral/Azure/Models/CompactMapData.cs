using System;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Compact map information
    /// </summary>
    public class CompactMapData
    {
        /// <summary>
        /// The shortened byte-mapped id of the map.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the map.
        /// E.g. Autumn Forest
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The lock time for every player to set highscores on.
        /// Will be null by default and set, after a map was regularly created.
        /// </summary>
        public TimeSpan? LockTime { get; set; }
    }
}
