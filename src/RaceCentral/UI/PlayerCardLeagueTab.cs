using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// The league tab of the player card.
    /// </summary>
    public class PlayerCardLeagueTab : MonoBehaviour
    {
        public LeagueCardUI _leagueCardUI;
    }
}
