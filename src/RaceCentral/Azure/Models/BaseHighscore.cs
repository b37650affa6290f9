using System;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Base Highscore object, used for sending Highscores to the server
    /// </summary>
    public class BaseHighscore
    {
        /// <summary>
        /// The id of the Scrore object.
        /// Will be set by the server and is null by default.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Byte-mapped id of the Map this highscore was set on.
        /// </summary>
        public string MapId { get; set; }

        /// <summary>
        /// The CompactPlayer the highscore belongs to.
        /// </summary>
        public CompactPlayer Player { get; set; }

        /// <summary>
        /// The vehicle the score was set with.
        /// </summary>
        public VehicleData VehicleData { get; set; }

        /// <summary>
        /// Shortest Lap of the highscore in seconds.
        /// </summary>
        public float BestLap { get; set; }

        /// <summary>
        /// Total time of a run, which equals the score.
        /// </summary>
        public float Total { get; set; }
    }
}
