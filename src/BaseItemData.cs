/// <summary>
/// Plain holder of an item's price, coin rate, their per-upgrade increments and upgrade limits; the
/// constructor sets strings empty, numbers zero, the upgrade cap to 6 and FirstUpgrade true.
/// </summary>
public class BaseItemData {

	public string Name;
	public string StaffName;
	public float Cost;
	public float CoinRate;
	public float CostIncrement;
	public float CoinRateIncrement;
	public int CoinsPerSecondUpgrade;
	public int MaxUpgrades = 6;
	public bool IsItem;
	public bool FirstUpgrade;

	public bool IsBought;

	public BaseItemData(){
		Name = string.Empty;
		StaffName = string.Empty;
		Cost = 0f;
		CoinRate = 0f;
		CostIncrement = 0f;
		CoinRateIncrement = 0f;
		CoinsPerSecondUpgrade = 0;
		MaxUpgrades = 6;
		IsItem = false;
		FirstUpgrade = true;
	}
}
