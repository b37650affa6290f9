namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Which players a scoreboard covers: the player's league or everyone.
    /// </summary>
    public enum FilterBy
    {
        League,
        Global
    }
}
