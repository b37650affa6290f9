namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Whether the backend serves the game or is down for maintenance.
    /// </summary>
    public enum ServerState
    {
        Online,
        Maintenance
    }
}
