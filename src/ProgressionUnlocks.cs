/*
 * Builds lookup tables from player level to unlocked car or class tier by pairing parallel arrays.
 * PlayerProgression.Init calls InitUnlocks once, and CheckClassLevels counts how many keys of each
 * class table lie at or below the player's level. The track-editor levels come from the level caps
 * that carry a track-size upgrade reward, so Levels must be loaded before this class initializes.
 */
using RaceCentral.Azure.Models;
using System.Collections.Generic;
public static class ProgressionUnlocks
{
    public static Dictionary<int, string> CarUnlocks = new Dictionary<int, string>();
    public static Dictionary<int, int> StreetClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> RallyClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> RaceClassUnlocks = new Dictionary<int, int>();
    public static Dictionary<int, int> TrackeditorClassUnlocks = new Dictionary<int, int>();

    private static int[] ClassUpgradeLevels = new int[] { 1, 2, 3, 4, 5 };

    private static int[] StreetClassUnlockLevels = new int[] { 1, 2, 3, 4, 8 };
    private static int[] RallyClassUnlockLevels = new int[] { 1, 6, 7, 9, 10 };
    private static int[] RaceClassUnlockLevels = new int[] { 1, 11, 12, 13, 14 };
    public static int[] TrackEditorLevels = new int[] { 1, 2, 3, 4, 5 };
    /// <summary>
    /// Filled when the class initializes. It needs at least five entries, one per tier, or
    /// InitUnlocks throws on the index.
    /// </summary>
    private static int[] TrackEditorUnlockLevels = PlayerProgression.GetLevelsForType(LevelRewardType.TrackSizeUpgrade);

    private static int[] CarUnlockLevels = new int[] { 0, 1 };
    private static string[] UnlockableCars = new string[] { "STREET1", "STREET2"};

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so a second call, or two equal unlock levels in one
    /// array, throws ArgumentException.
    /// </summary>
    public static void InitUnlocks()
    {
        for (int i = 0; i < CarUnlockLevels.Length; i++)
        {
            CarUnlocks.Add(CarUnlockLevels[i], UnlockableCars[i]);
        }

        for (int i = 0; i < ClassUpgradeLevels.Length; i++)
        {
            StreetClassUnlocks.Add(StreetClassUnlockLevels[i], ClassUpgradeLevels[i]);
            RallyClassUnlocks.Add(RallyClassUnlockLevels[i], ClassUpgradeLevels[i]);
            RaceClassUnlocks.Add(RaceClassUnlockLevels[i], ClassUpgradeLevels[i]);
            TrackeditorClassUnlocks.Add(TrackEditorUnlockLevels[i], TrackEditorLevels[i]);
        }
    }

}
