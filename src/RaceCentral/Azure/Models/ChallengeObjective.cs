namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// What a challenge asks of the player.
    /// </summary>
    public enum ChallengeObjective
    {
        BeatTime,
        BeatGhost
    }
}
