namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// What currency was spent on.
    /// </summary>
    public enum Item
    {
        Default,
        Undefined,
        Retry,
        Rent
    }
}
