/*
 * Wraps a MapData with its CompactPlayer creator, an integer score and a completion flag.
 * TourMapPreview derives from it.
 */
namespace RaceCentral.Azure.Models
{
    public class MapPreview
    {
        public MapPreview()
        {
        }

        public bool IsCompleted { get; set; }

        public MapData MapData { get; set; }

        public CompactPlayer Creator { get; set; }

        public int Score { get; set; }
    }
}
