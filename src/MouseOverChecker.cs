/*
 * Records this object as the manager's MouseOverObj whenever the pointer enters its collider.
 */
using UnityEngine;
using RaceCentral.Trackeditor;

public class MouseOverChecker : MonoBehaviour 
{
    public void OnMouseEnter()
    {
        TrackEditorManager.instance.MouseOverObj = this.gameObject;
    }
}
