/*
 * Loads one user's tracks into up to three slots. Initialize shows the container, then gives each
 * assigned, active slot its index from 0 to 2. While enabled, the container listens to the slots'
 * static ready event.
 */
using UnityEngine;
using SmartLocalization;
using RaceCentral.Azure.Models;

namespace RaceCentral.UI {
	public class SlotContainer : MonoBehaviour {
		public PublicTrackSlot FirstSlot;
		public PublicTrackSlot SecondSlot;
		public PublicTrackSlot ThirdSlot;

		void OnEnable() {
			PublicTrackSlot.OnMyTrackReady += MyTrackReadyHandler;
		}

		void OnDisable() {
			// Unsubscribing here stops the static event from keeping this object referenced after
			// it is disabled.
			PublicTrackSlot.OnMyTrackReady -= MyTrackReadyHandler;
		}

		public void Initialize(string userId) {
			gameObject.SetActive(true);
			if (FirstSlot != null && FirstSlot.gameObject.activeSelf) {
				FirstSlot.SetMyTrackData(userId, 0);
			}
			if (SecondSlot != null && SecondSlot.gameObject.activeSelf) {
				SecondSlot.SetMyTrackData(userId, 1);
			}
			if (ThirdSlot != null && ThirdSlot.gameObject.activeSelf) {
				ThirdSlot.SetMyTrackData(userId, 2);
			}
		}

		public void MyTrackReadyHandler(int slot, MyTrack track) {

		}

	}
}
