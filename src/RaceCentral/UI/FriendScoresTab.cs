/*
 * Shows the Facebook connect button when Facebook is not connected and hides it when it is,
 * checking again each time the menu is enabled and doing nothing if no button is assigned.
 */
using UnityEngine;
using Bellaria.Azure;
using RaceCentral.Azure.Models;

namespace RaceCentral.UI
{
    public class FriendScoresTab : BaseMenu
    {
        public GameObject FacebookConnectButton;
        
        void OnEnable()
        {
            if (Bellaria.Facebook.FacebookUtil.Connected && FacebookConnectButton != null)
            {
                FacebookConnectButton.SetActive(false);
            }
            else if (FacebookConnectButton != null)
            {
                FacebookConnectButton.SetActive(true);
            }
        }
    }
}
