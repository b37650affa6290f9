namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Highscore data that is needed to transferred to the Server,
    /// when uploading a score. It extends from BaseHighscore and has the cup specifc
    /// poperties CupId and CupPoolId set.
    /// </summary>
    public class CupHighscoreData : BaseHighscore
    {
        /// <summary>
        /// The Id of the cup
        /// </summary>
        public string CupId { get; set; }

        /// <summary>
        /// The Id of the respective cup pool.
        /// </summary>
        public string CupPoolId { get; set; }
    }
}
