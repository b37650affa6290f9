using UnityEngine;

/// <summary>
/// Rates cars by their upgrades.
/// </summary>
public class TuningManager : MonoBehaviour
{
    public static TuningManager instance;

    /// <summary>
    /// Upgrades (grip, top speed and turn speed together) that lift a car by one class.
    /// </summary>
    public int UpgradesPerClass = 10;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Class 1 plus one for every UpgradesPerClass upgrades. A negative count stands for the
    /// selected car's own value, so (-1, -1, -1) rates GameManager.selectedCar as it is; 14, 14 and
    /// 14 upgrades give class 5.
    /// </summary>
    public int GetCarPerformanceClass(int grip, int topSpeed, int turnSpeed)
    {
        Car car = GameManager.selectedCar;
        if (grip < 0)
        {
            grip = car.GripUpgrades;
        }
        if (topSpeed < 0)
        {
            topSpeed = car.TopSpeedUpgrades;
        }
        if (turnSpeed < 0)
        {
            turnSpeed = car.TurnSpeedUpgrades;
        }
        return 1 + (grip + topSpeed + turnSpeed) / UpgradesPerClass;
    }
}
