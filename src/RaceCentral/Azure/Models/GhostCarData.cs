using System;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Ghost Data that is getting transferred from and to server.
    /// It includes the key data (name of the ghost),
    /// a Highscore object and the zip compressed ghost data.
    /// </summary>
    public class GhostCarData
    {
        /// <summary>
        /// Shortened Id of Ghost.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Highscore the ghost was recorded for.
        /// </summary>
        public BaseHighscore Highscore { get; set; }

        /// <summary>
        /// Current version of Ghost Data, so previous recorded
        /// and incompatible versions get overridden.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Actual data to write to a file.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Score Type, e.g.: League, Cup etc.
        /// </summary>
        public ScoreType ScoreType { get; set; }

        /// <summary>
        /// Used for identification of the type of ghost.
        /// </summary>
        public GhostType GhostType { get; set; }
    }
}
