/*
 * Turns a two-finger pinch into movement of CameraTrans along its local z axis, limited to
 * MIN_SCALE through MAX_SCALE. Each pinch frame compares the world-space finger distance with the
 * previous frame's and sets zoomStep. Every frame then adds the step to the camera and eases it
 * toward zero with SmoothDamp, so motion glides on after the fingers lift. Pinches are ignored
 * while a popup or dialog is open.
 */
using UnityEngine;
using RaceCentral.UI;

public class TrackeditorZoomControl : MonoBehaviour {
    private const float ZOOM_SPEED = 0.05f;
    private const float MOVE_SPEED = 100f;

    public const float MIN_SCALE = -30;
    public const float MAX_SCALE = 60;

    private Touch touchZero;
    private Touch touchOne;

    private Vector2 oldTouchPositionZero;
    private Vector2 oldTouchPositionOne;

    private Vector3 zoomStep = Vector3.zero;
    private Vector3 pinchVelocity;
    private Vector3 pinchTranslate;
    public Transform CameraTrans;

    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;
    private Vector2 touchZeroCurrentPos;
    private Vector2 touchOneCurrentPos;
    private Vector2 oldCursor;
    /// <summary>
    /// Set whenever there are not exactly two touches, so the first frame of a new pinch uses its
    /// own distance as the previous one and yields no step.
    /// </summary>
    private bool firstFrame;

    private float prevTouchDeltaMag;

    void Update() {
        var cursor = Vector2.zero;
        if (Input.touchCount == 2) {
            if (!PopupManager.instance.IsPopUpOpen && !TrackEditorUIManager.instance.isDialogOpen) {
                touchZero = Input.GetTouch(0);
                touchOne = Input.GetTouch(1);

                touchZeroCurrentPos = Camera.main.ScreenToWorldPoint(touchZero.position);
                touchOneCurrentPos = Camera.main.ScreenToWorldPoint(touchOne.position);
                cursor = Camera.main.ScreenToViewportPoint((touchOne.position + touchZero.position) * 0.5f);

                float touchDeltaMag = ((touchZeroCurrentPos - touchOneCurrentPos)).magnitude;

                if (firstFrame) {
                    prevTouchDeltaMag = touchDeltaMag;
                    firstFrame = false;
                }
                // Positive when the fingers close, negative when they spread.
                float deltaMagnitudeDiff = (prevTouchDeltaMag - touchDeltaMag);

                Debug.Log("cursor: " + cursor);

                // A new step is set only when the target z stays strictly inside the limits.
                // Otherwise zoomStep keeps its last value.
                if (CameraTrans.localPosition.z - deltaMagnitudeDiff * ZOOM_SPEED > MIN_SCALE) {
                    if (CameraTrans.localPosition.z - deltaMagnitudeDiff * ZOOM_SPEED < MAX_SCALE) {
                        // Worked numbers: a distance going from 5 to 4 gives diff 1, scaled to
                        // 0.05. With localScale.y of 1 the step is 0.95 × -0.05 = -0.0475, which
                        // MOVE_SPEED turns into -4.75 on z this frame.
                        zoomStep = new Vector3(0, 0, CameraTrans.localScale.y - deltaMagnitudeDiff * ZOOM_SPEED) * -(deltaMagnitudeDiff * ZOOM_SPEED);
                    }
                }


                touchZeroPrevPos = touchZeroCurrentPos;
                touchOnePrevPos = touchOneCurrentPos;
                prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            }
        } else {
            firstFrame = true;
        }

        if (zoomStep != Vector3.zero) {
            CameraTrans.localPosition += (zoomStep * MOVE_SPEED);
            // pinchTranslate carries SmoothDamp's velocity between frames; 0.25 is roughly the
            // time the step takes to settle.
            zoomStep = Vector3.SmoothDamp(zoomStep, Vector3.zero, ref pinchTranslate, 0.25f);
        }

        // The hard clamp catches overshoot from gliding steps, which are still applied after the
        // limit check above.
        if (CameraTrans.localPosition.z < MIN_SCALE) {
            CameraTrans.localPosition = new Vector3(CameraTrans.localPosition.x, CameraTrans.localPosition.y, MIN_SCALE);
        }
        else if (CameraTrans.localPosition.z > MAX_SCALE) {
            CameraTrans.localPosition = new Vector3(CameraTrans.localPosition.x, CameraTrans.localPosition.y, MAX_SCALE);
        }
    }
}
