/// <summary>
/// One track editor inventory entry: a block code of one type (0 asphalt, 1 gravel, 2 decoration)
/// and how many of it the player owns.
/// </summary>
[System.Serializable]
public class TrackBlockData
{
    public int Code;
    public int Type;
    public int Own;
}
