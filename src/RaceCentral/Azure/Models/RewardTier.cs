namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Reward tier of a tour result; First is 0 and the tiers are consecutive, so an index casts to a tier.
    /// </summary>
    public enum RewardTier
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3
    }
}
