using UnityEngine;

/// <summary>
/// The track editor's UI. While its Mask or a dialog's mask is shown the editor takes no input.
/// </summary>
public class TrackEditorUIManager : MonoBehaviour
{
    public static TrackEditorUIManager instance;

    public GameObject Mask;

    public bool isDialogOpen
    {
        get { return Mask.activeSelf || UIDialogManager.instance.MaskButton.activeSelf; }
    }

    void Awake()
    {
        instance = this;
    }
}
