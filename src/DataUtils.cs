using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the local PlayerData as JSON in PlayerPrefs.
/// </summary>
public static class DataUtils
{
    private const string PLAYER_DATA = "PLAYER_DATA";

    /// <summary>
    /// Saves what PlayerProgression holds now: cars, blocks, the tour and the rented event car.
    /// </summary>
    public static void SavePlayerData()
    {
        PlayerData data = new PlayerData()
        {
            LastUsedCar = PlayerProgression.LastUsedCar,
            PurchasedCars = PlayerProgression.PurchasedCars,
            TrackeditorBlocks = PlayerProgression.TrackeditorBlocks,
            ActiveTourData = PlayerProgression.ActiveTour,
            CarRentedEventId = PlayerProgression.CarRentedEventId
        };
        PlayerPrefs.SetString(PLAYER_DATA, JsonConvert.SerializeObject(data));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Hands the saved PlayerData to PlayerProgression.Load; with nothing saved it gets null, so
    /// the new-player defaults apply.
    /// </summary>
    public static void LoadPlayerData()
    {
        string json = PlayerPrefs.GetString(PLAYER_DATA);
        PlayerData data = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<PlayerData>(json);
        PlayerProgression.Load(data);
    }
}
