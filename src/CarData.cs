/// <summary>
/// One car the player owns, kept in the saved PlayerData.
/// </summary>
[System.Serializable]
public class CarData
{
    public string Code;
}
