/*
 * Holds one track's map and reward data, its slot, whether it is in a cup or event, and its vote
 * counts.
 */
using UnityEngine;

namespace RaceCentral.Azure.Models
{
	public class MyTrack
	{
		public MyTrack ()
		{
		}

		public MapData MapData {get;set;}
		public RewardData RewardData {get;set;}

		public int Slot {get;set;}
		public bool IsInCup {get;set;}
		public bool IsInEvent {get;set;}
		public int TotalVotes   {get;set;}
		public int MaxVotes   {get;set;}

	}
}
