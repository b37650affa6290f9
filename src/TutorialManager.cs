using UnityEngine;

/// <summary>
/// The tutorial steps. The done flags mirror the PlayerPrefs keys InitScene reads.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public enum SingleTutorialStages { TrackPublish }

    public static int TrackPublishDone;
    public static int TrackEditorDone;

    /// <summary>
    /// The guide object of each single stage, in enum order.
    /// </summary>
    public GameObject[] SingleTutorialObjects;

    void Awake()
    {
        instance = this;
        TrackEditorDone = PlayerPrefs.GetInt("TUTORIAL_TRACKEDITOR_DONE", 0);
        TrackPublishDone = PlayerPrefs.GetInt("KEY_TUTORIAL_TRACK_PUBLISH_DONE", 0);
    }

    /// <summary>
    /// Shows the stage's guide and hides the others.
    /// </summary>
    public void StartSingleTutorial(SingleTutorialStages stage)
    {
        for (int i = 0; i < SingleTutorialObjects.Length; i++)
        {
            SingleTutorialObjects[i].SetActive(i == (int)stage);
        }
    }
}
