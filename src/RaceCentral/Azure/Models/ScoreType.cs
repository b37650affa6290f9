namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Kind of race a score or ghost belongs to, e.g. League, Cup etc.
    /// </summary>
    public enum ScoreType
    {
        League,
        Cup,
        Event
    }
}
