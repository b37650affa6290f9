using Bellaria.Azure;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine.UI;

/// <summary>
/// Shows the result of a finished event: its name, the place, the time and the coins won.
/// </summary>
public class EventResultDialog : BaseDialog
{
    public Text NameText;
    public Text PositionText;
    public Text TimeText;
    public Text CoinsText;

    private EventResultData shownResult;

    public void Init(EventResultData result)
    {
        shownResult = result;
        NameText.text = result.Name;
        PositionText.text = result.Position.ToString();
        TimeText.text = GameManager.FloatToTime(result.Time, "#0:00.00");
        CoinsText.text = result.RewardData != null ? result.RewardData.Coins.ToString() : "0";
    }

    /// <summary>
    /// The close button: the shown result's reward is claimed; once it is, the result leaves the
    /// mailbox, so the next one (or the event itself) comes on the next open.
    /// </summary>
    public void Close()
    {
        EventResultData result = shownResult;
        RaceCentralClient.MailboxApi.TryClaimReward(result.RewardData.RewardId, claim =>
        {
            if (claim.Success)
            {
                GameManager.instance.Mailbox.EventResults.Remove(result);
            }
            else
            {
                ErrorManager.ShowFatalError(claim.Error.Message);
            }
        });
        gameObject.SetActive(false);
    }
}
