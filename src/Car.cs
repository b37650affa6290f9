/// <summary>
/// The car chosen for the next race (GameManager.selectedCar): its code, upgrade counts, rent or
/// purchase cost and performance class.
/// </summary>
public class Car
{
    public string Code;
    public int GripUpgrades;
    public int TopSpeedUpgrades;
    public int TurnSpeedUpgrades;
    public int Cost;
    public int CarPerformanceClass;
}
