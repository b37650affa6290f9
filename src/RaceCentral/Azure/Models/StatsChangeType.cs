namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Why a player's stats change.
    /// </summary>
    public enum StatsChangeType
    {
        Default,
        Undefined,
        Debug,
        UsedCurrency
    }
}
