namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Everything uploaded together when a track is published.
    /// </summary>
    public class PublishData
    {
        public PublishData()
        {
        }

        public MapData MapData { get; set; }

        public BaseHighscore Highscore { get; set; }

        public GhostCarData GhostCarData { get; set; }

        /// <summary>
        /// Slot picks which of the player's public track places is used; MaxPlayerPublicMaps in the
        /// config caps how many there are.
        /// </summary>
        public int Slot { get; set; }
    }
}
