/// <summary>
/// State of the race's score exchange with the backend.
/// </summary>
public class GameManagerBackendHandler
{
    /// <summary>
    /// True when the backend returned scores for the race just run.
    /// </summary>
    public static bool FindHighScores;
}
