using System;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Preview data of an Event.
    /// Gives information about length, reward and vehicle to use.
    /// </summary>
    public class EventPreview
    {
        /// <summary>
        /// The Id of the Event.
        /// </summary>
        public string EventId { get; set; }

        /// <summary>
        /// Id of the event and the current timestamp.
        /// </summary>
        public string EventPoolId { get; set; }

        /// <summary>
        /// The map on which the event is going to take place on.
        /// </summary>
        public MapPreview MapPreview { get; set; }

        /// <summary>
        /// Name of the event, e.g.: Weekly Challenge
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Length of one session in seconds.
        /// </summary>
        public int SessionLengthSeconds { get; set; }

        /// <summary>
        /// The vehicle data, only if the event is a premium event.
        /// Default is null.
        /// </summary>
        public VehicleData VehicleData { get; set; }

        /// <summary>
        /// Indicates, whether or not the player has participated in the event.
        /// </summary>
        public bool Participated { get; set; }

        /// <summary>
        /// Specifies how long the event is going to last.
        /// </summary>
        public TimeSpan TimeLeft { get; set; }
    }
}
