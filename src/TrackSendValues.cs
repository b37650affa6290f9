using System.Collections.Generic;
using RaceCentral.Azure.Models;

/// <summary>
/// The track being tested before it is published, in the MapData strings MapDataApi.Send takes.
/// </summary>
public class TrackSendValues
{
    public string Blocks;
    public string Rotations;
    public string Types;
    public string Decorations;
    public int TrackValue;

    /// <summary>
    /// The player's track slot the track is published to.
    /// </summary>
    public int Slot;

    /// <summary>
    /// The reward cards the track's value earns.
    /// </summary>
    public List<CardData> TrackValueCards = new List<CardData>();

    public MapData GetMapData()
    {
        return new MapData()
        {
            BlockCharacters = Blocks,
            RotationCharacters = Rotations,
            TypeCharacters = Types,
            DecorationCharacters = Decorations,
            TrackValue = TrackValue
        };
    }
}
