/*
 * Shows the track editor's result screen: map preview, surface icon and value bar from
 * GameManager.SendTrackValues, plus the best lap and publish button once a test run is reported.
 */
using RaceCentral;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
	public class TrackEditorResultUI : MonoBehaviour
	{
		const int TRACK_TYPE_TARMAC = 0;
		const int TRACK_TYPE_GRAVEL = 1;

		public Sprite[] TrackTypes;
		public GameObject PublishButton;
		public Text BestLapField;
		public Image MapType;
		
		public MapPreviewManager MapPreview;
		public TrackValueContainer TrackValueContainer;

		private void OnEnable()
		{
			MapPreview.SetMapPreview(GameManager.SendTrackValues.GetMapData(), null);

			SetTrackTypePreview(GameManager.SendTrackValues.GetMapData().TypeCharacters);

            TrackValueContainer.SetTrackValueBar(GameManager.SendTrackValues.TrackValue, GameManager.SendTrackValues.TrackValueCards);
			
			if(TutorialManager.instance != null) 
				if(TutorialManager.TrackPublishDone == 0 && TutorialManager.TrackEditorDone == 1) {
					TutorialManager.instance.StartSingleTutorial(TutorialManager.SingleTutorialStages.TrackPublish);
				}
		}

		public void SetTrackTestResults()
		{
			BestLapField.text = GameManager.FloatToTime(GameManager.RaceBestLap, "#0:00.00");
			PublishButton.SetActive(true);
		}

		private void SetTrackTypePreview(string paramTypes)
		{
			// Entries are parsed as ints, and the first 0 or 1 picks tarmac or gravel, so "2,1"
			// gives gravel. A non-number throws, and with no match the sprite stays unchanged.
			string[] trackTypes = paramTypes.Split(new char[] { ',' });

			for(int i = 0; i < trackTypes.Length; i++) {
				if(int.Parse(trackTypes[i]) == TRACK_TYPE_TARMAC){
					MapType.sprite = TrackTypes[TRACK_TYPE_TARMAC];
					break;
				}else if(int.Parse(trackTypes[i]) == TRACK_TYPE_GRAVEL){
					MapType.sprite = TrackTypes[TRACK_TYPE_GRAVEL];
					break;
				}
			}
		}

	}
}
