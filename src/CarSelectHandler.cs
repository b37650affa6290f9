using RaceCentral.Azure.Models;
using UnityEngine;

/// <summary>
/// Sets up the car the player races with.
/// </summary>
public class CarSelectHandler : MonoBehaviour
{
    public static CarSelectHandler instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Copies the vehicle's code and upgrades into the car and makes it the selected car.
    /// </summary>
    public void SetCarValues(Car car, VehicleData vehicle)
    {
        car.Code = vehicle.Code;
        car.GripUpgrades = vehicle.GripUpgrades;
        car.TopSpeedUpgrades = vehicle.TopSpeedUpgrades;
        car.TurnSpeedUpgrades = vehicle.TurnSpeedUpgrades;
        GameManager.selectedCar = car;
    }
}
