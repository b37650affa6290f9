/*
 * Serializable group of player fields, including purchased cars and track editor blocks.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
	public float GameTime;
	public string LastUsedCar;
	/// <summary>
	/// Both lists start empty rather than null.
	/// </summary>
	public List<CarData> PurchasedCars = new List<CarData>();
	public List<TrackBlockData> TrackeditorBlocks = new List<TrackBlockData>();
	public ActiveTourData ActiveTourData;
	public string CarRentedEventId;
}
