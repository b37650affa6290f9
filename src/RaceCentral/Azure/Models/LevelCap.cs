/*
 * Holds an Id, a level, a reward-type code and an ExperienceNeeded count. Unlike CardData.Type,
 * LevelRewardType here is a plain int.
 */
namespace RaceCentral.Azure.Models
{
    public class LevelCap
    {
        public LevelCap()
        {
        }

        public string Id { get; set; }

        public int Level { get; set; }

        public int LevelRewardType { get; set; }

        public int ExperienceNeeded { get; set; }
    }
}
