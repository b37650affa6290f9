/// <summary>
/// Game-wide values and PlayerPrefs keys.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Block codes a level-up can award. PlayerProgression draws with Random.Range(first, last + 1),
    /// so the last code can be drawn too.
    /// </summary>
    public static int[] REWARDBLOCKS = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    /// <summary>
    /// Target lap time factors per RewardTier, ascending. A lap under target × [i] reaches tier i;
    /// a lap slower than every factor gets the array length, so three factors cover the four tiers.
    /// </summary>
    public static float[] SingleRaceLapCheckDifference = new float[] { 1.0f, 1.1f, 1.25f };

    /// <summary>
    /// PlayerPrefs keys of the sound settings, stored as "TRUE" or "FALSE".
    /// </summary>
    public const string SFX_ENABLED = "SFX_ENABLED";
    public const string MUSIC_ENABLED = "MUSIC_ENABLED";
}
