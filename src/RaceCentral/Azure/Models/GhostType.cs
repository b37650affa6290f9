namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Whose run a ghost records.
    /// </summary>
    public enum GhostType
    {
        Personal,
        Target,
        Friend
    }
}
