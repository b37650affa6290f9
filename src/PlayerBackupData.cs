/// <summary>
/// Empty class in the global namespace with only a parameterless constructor.
/// </summary>
public class PlayerBackupData
{
	public PlayerBackupData()
	{
	}
}
