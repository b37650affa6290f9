using RaceCentral.Azure.Models;

/// <summary>
/// One level-up reward shown to the player. RewardValue is the money or ticket amount; a block
/// reward names its block code and type instead.
/// </summary>
public class LevelReward
{
    public LevelRewardType LevelRewardType { get; set; }
    public int RewardValue { get; set; }
    public int TrackBlockSprite { get; set; }
    public int TrackBlockType { get; set; }
}
