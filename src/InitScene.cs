/*
 * Sets a static flag other scenes read, then spawns the tutorial prefab once whenever any of four
 * PlayerPrefs tutorial keys is still 0, its default when unset.
 */
using UnityEngine;
public class InitScene: MonoBehaviour
{

	public GameObject TutorialObject;


	private static bool m_Initialized=false;


	public static bool Initialized{
		get{ return m_Initialized; }
		private set{ m_Initialized = value; }
	}


	// Use this for initialization
	void Awake ()
	{
		m_Initialized = true;

		int hasDoneTutorial=PlayerPrefs.GetInt("TUTORIAL_DONE",0);
		int hasEditTrackDone = PlayerPrefs.GetInt("TUTORIAL_TRACKEDITOR_DONE", 0);
		int hasTourProgress = PlayerPrefs.GetInt("KEY_TUTORIAL_TOUR_PROGRESS_DONE", 0);
		int hasTrackPublishDone = PlayerPrefs.GetInt("KEY_TUTORIAL_TRACK_PUBLISH_DONE", 0);
		if(hasDoneTutorial==0){
			Instantiate(TutorialObject);
		}else{
			 // Even with the main tutorial done, the prefab still spawns until the tour, track
			 // editor and publish steps are all done.
			 if(hasTourProgress==0 || hasEditTrackDone==0 || hasTrackPublishDone==0){
				Instantiate(TutorialObject);
			}
		}
	}
}
