using System.Collections.Generic;

/// <summary>
/// What a new player starts with: the first street car and a track editor inventory that lists
/// every block code in asphalt, gravel and decoration. Asphalt and decoration blocks start with a
/// few pieces each; gravel ones start at none and are won through level-ups.
/// </summary>
public class BaseData
{
    private const string DEFAULT_CAR = "STREET1";
    /// <summary>
    /// Block codes 0 to 17; 18 is the blank piece, which is never counted.
    /// </summary>
    private const int BLOCK_CODES = 18;
    private const int STARTER_PIECES = 4;

    public string LastUsedCar { get; private set; }
    public List<TrackBlockData> TrackeditorBlocks { get; private set; }

    public BaseData()
    {
        LastUsedCar = DEFAULT_CAR;
        TrackeditorBlocks = new List<TrackBlockData>();
        for (int type = 0; type < 3; type++)
        {
            for (int code = 0; code < BLOCK_CODES; code++)
            {
                TrackeditorBlocks.Add(new TrackBlockData() { Code = code, Type = type, Own = type == 1 ? 0 : STARTER_PIECES });
            }
        }
    }

    public CarData GetDefaultCar()
    {
        return new CarData() { Code = DEFAULT_CAR };
    }
}
