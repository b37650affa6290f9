namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// A member's role within a team.
    /// </summary>
    public enum TeamRole
    {
        Member,
        Leader
    }
}
