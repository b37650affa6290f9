/*
 * Fills the cup preview screen each time it is enabled, using the cup currently selected in
 * CupManager. It writes the per-place prize amounts, the entry fee, the track count and the
 * remaining cup time, and enables the Yes button only when the player has enough tickets.
 */
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;
using UnityEngine.UI;

public class CupPreviewUI : MonoBehaviour
{
    public CupPreviewItem[] PreviewItems;
    public Text FeeText, TrackAmountText, TimeLeftText;
    public Button YesButton;

    private void OnEnable()
    {
        SetPreviewInfo();
    }

    private void SetPreviewInfo()
    {
        var cup = CupManager.SelectedCup;

        // Each preview item reads the prize arrays at its own index, so each prize array must hold
        // at least PreviewItems.Length entries.
        for (int i = 0; i < PreviewItems.Length; i++)
        {
            PreviewItems[i].CoinText.text = cup.CoinPrizes[i].ToString();
            PreviewItems[i].XpText.text = cup.ExperiencePrizes[i].ToString();
            PreviewItems[i].LpText.text = cup.LeaguePointPrizes[i].ToString();
        }

        FeeText.text = ("-" + RaceCentralClient.Config.CupEntryFee);
        // With a fee of 5, holding 4 tickets leaves the button disabled and holding 5 enables it.
        YesButton.interactable = PlayerProgression.Tickets >= RaceCentralClient.Config.CupEntryFee;
        TrackAmountText.text = cup.MapPreviews.Count.ToString();
        TimeLeftText.text = CupManager.instance.GetRemainingCupTime();
    }
}
