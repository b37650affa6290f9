namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// How a scoreboard is ordered: by total race time or by best lap.
    /// </summary>
    public enum SortBy
    {
        Total,
        BestLap
    }
}
