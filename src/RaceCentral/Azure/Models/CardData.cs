/*
 * Pairs a LevelRewardType value with an integer Amount in two settable properties.
 */
using System;

namespace RaceCentral.Azure.Models
{
    public class CardData
    {
        public CardData()
        {
        }

        public LevelRewardType Type { get; set; }

        public int Amount { get; set; }
    }
}
