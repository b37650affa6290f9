using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// The scoreboard panel of the results. Cup boards list total times, the others best laps, each
    /// under its own header.
    /// </summary>
    public class ResultPanelUI : MonoBehaviour
    {
        public GameObject CupHeader;
        public GameObject BestLapHeader;

        public void Init(bool isCup)
        {
            CupHeader.SetActive(isCup);
            BestLapHeader.SetActive(!isCup);
        }
    }
}
