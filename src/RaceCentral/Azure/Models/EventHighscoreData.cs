namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Highscore data that is needed to transferred to the Server,
    /// when uploading a score. It extends from BaseHighscore and has the event specifc
    /// poperties EventId and EventPoolId set.
    /// </summary>
    public class EventHighscoreData : BaseHighscore
    {
        /// <summary>
        /// The Id of the event.
        /// </summary>
        public string EventId { get; set; }

        /// <summary>
        /// The Id of the respective event pool.
        /// </summary>
        public string EventPoolId { get; set; }
    }
}
