using System;

namespace RaceCentral.Azure.Models
{
    /// <summary>
    /// Kinds of level-up and card rewards; one bit each, so a level cap can combine them in an int mask.
    /// </summary>
    [Flags]
    public enum LevelRewardType
    {
        Car = 1,
        Money = 2,
        TrackTheme = 4,
        TrackBlock = 8,
        TrackSizeUpgrade = 16,
        Tickets = 32
    }
}
