namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Preview of a player
    /// </summary>
    public class CompactPlayer
    {
        /// <summary>
        /// The player id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Player nickname
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// Player league score
        /// </summary>
        public int LeaguePoints { get; set; }

        /// <summary>
        /// The id of the facebook account that was linked during the signup process.
        /// </summary>
        public string FacebookId { get; set; }

        /// <summary>
        /// Code of the country flag, that should be loaded.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// The code for the avatar the player is wearing.
        /// </summary>
        public string AvatarCode { get; set; }
    }
}
