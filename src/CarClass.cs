/// <summary>
/// The car classes; each has its own class level unlocked by player level.
/// </summary>
public enum CarClass
{
    Street,
    Rally,
    Race
}
