namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Whether a team can be found and joined by everyone.
    /// </summary>
    public enum TeamVisibility
    {
        Public,
        Private
    }
}
