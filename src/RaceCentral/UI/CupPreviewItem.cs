/*
 * A list row that exposes three UI Text components for coin, XP and LP values.
 */
namespace RaceCentral.UI
{
    public class CupPreviewItem : ListItem
    {
        public UnityEngine.UI.Text CoinText;
        public UnityEngine.UI.Text XpText;
        public UnityEngine.UI.Text LpText;

    }
}
