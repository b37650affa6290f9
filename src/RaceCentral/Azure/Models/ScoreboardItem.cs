/*
 * Pairs a BaseHighscore with its integer scoreboard position.
 */
namespace RaceCentral.Azure.Models
{
    public class ScoreboardItem
    {
        public ScoreboardItem()
        {
        }

        public int Position { get; set; }

        public BaseHighscore Highscore { get; set; }
    }
}
