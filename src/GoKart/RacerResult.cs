namespace GoKart
{
    /// <summary>
    /// One racer's result in an offline race (GameManager.RaceHighScore, leader first).
    /// </summary>
    public class RacerResult
    {
        public string Name;
        /// <summary>
        /// Laps completed; below GameManager.LapsInRace the racer has not finished.
        /// </summary>
        public int Lap;
        public float TotalRaceTime;
        public float bestSingleLapTime;
    }
}
