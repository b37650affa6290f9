using Bellaria.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// One of the player's published track slots. It loads the slot's track from the backend,
    /// shows its name and votes and raises OnMyTrackReady with the track (null for an empty slot).
    /// </summary>
    public class PublicTrackSlot : MonoBehaviour
    {
        public delegate void MyTrackReadyEventHandler(int slot, MyTrack track);
        public static event MyTrackReadyEventHandler OnMyTrackReady;

        public Text TrackNameText;
        public Text VotesText;
        public GameObject EmptySlot;

        /// <summary>
        /// The map of the slot's track, null for an empty slot.
        /// </summary>
        private MapData trackMap;

        public void SetMyTrackData(string userId, int slot)
        {
            RaceCentralClient.PlayerApi.GetMyTrack(userId, slot, result => MyTrackCallback(slot, result));
        }

        void MyTrackCallback(int slot, Result<MyTrack> result)
        {
            MyTrack track = result.Success ? result.Data : null;
            if (!result.Success)
            {
                Debug.LogError("My track " + slot + ": " + result.Error.Message);
            }
            bool hasTrack = track != null;
            trackMap = hasTrack ? track.MapData : null;
            TrackNameText.text = hasTrack ? track.MapData.Name : string.Empty;
            VotesText.text = hasTrack ? track.TotalVotes + "/" + track.MaxVotes : string.Empty;
            EmptySlot.SetActive(!hasTrack);

            if (OnMyTrackReady != null)
            {
                OnMyTrackReady(slot, track);
            }
        }

        /// <summary>
        /// The slot's play button: races the slot's track in MyTracks mode.
        /// </summary>
        public void PlayButton()
        {
            GameManager.CurrentGameMode = Enums.GameModes.MyTracks;
            GameManager.StartRace(trackMap);
        }
    }
}
