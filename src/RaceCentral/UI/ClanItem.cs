/*
 * Holds a clan row's name and player-count text, plus the UI Text components that display them.
 */
namespace RaceCentral.UI
{
    public class ClanItem : ListItem
    {
        public string Name { get; set; }
        public string Players { get; set; }

        public UnityEngine.UI.Text NameText;
        public UnityEngine.UI.Text PlayersText;
    }
}
