using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// The garage; during an event it offers the event's car for rent.
    /// </summary>
    public class GarageMenu : BaseMenu
    {
        public Text CarNameText;
        public Text PriceText;
        public Button RentButton;
        public Button PlayButton;

        /// <summary>
        /// Rent can be pressed while the car is not rented for the active event and the player has
        /// the coins; Play once it is rented.
        /// </summary>
        public void CheckButtons(string carCode, int cost)
        {
            bool rented = EventManager.IsCarRentedInEvent;
            CarNameText.text = carCode;
            PriceText.text = cost.ToString();
            RentButton.interactable = !rented && PlayerProgression.Coins >= cost;
            PlayButton.interactable = rented;
        }
    }
}
