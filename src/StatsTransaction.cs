/*
 * Immutable record of coin, ticket, experience and league-point amounts; each instance gets a new
 * GUID string as its Id in the constructor.
 */
using System;

public class StatsTransaction
{
	/// <summary>
	/// Declares Gained and Used; the class itself stores no Type value.
	/// </summary>
	public enum Type
	{
		Gained,
		Used
	}

	public StatsTransaction(int coins, int tickets, int experience, int leaguePoints) {
		Id = Guid.NewGuid().ToString();
		Coins = coins;
		Tickets = tickets;
		Experience = experience;
		LeaguePoints = leaguePoints;
	}

	public string Id { get; private set; }
	public int Coins { get; private set; }
	public int Tickets { get; private set; }
	public int Experience { get; private set; }
	public int LeaguePoints { get; private set; }
}
