/*
 * Pans a grid camera rig by mouse drag or single touch, with an eased glide after release and a
 * springy return when it passes the grid bounds. Each Update turns the pointer into a world point
 * through UICamera and compares it with the previous frame's point. That change steers xSpeed and
 * ySpeed through SmoothDamp, and GridCameraParent is then translated by them. IsFirstFrameCheck
 * gates the motion: touch begin or end events and mouse press or release clear it, so the next
 * changed cursor only becomes the new baseline instead of causing a jump. Nothing moves while a
 * popup or dialog is open.
 */
using UnityEngine;
using RaceCentral;
using RaceCentral.UI;
using RaceCentral.Trackeditor;

public class GridScroll : MonoBehaviour
{
    private const float RETURNSPEED = 20F;

    public Transform GridCameraParent;
    public Camera UICamera;
    /// <summary>
    /// Base multiplier; CalculatedSens adds more as the rig moves further back along z.
    /// </summary>
    public float Sensitivity = 3F;
    public float SensChangeSpeed = 0.002F;
    public float SizeChange = 40.0F;
    [Header("5X5 Grid Limit")]
    public Vector2 MaxPosition = new Vector2(6000, -45);
    [Header("5X5 Grid Limit")]
    public Vector2 MinPosition = new Vector2(90, -5200);

    /// <summary>
    /// Scroll velocity, which keeps gliding after release until it decays to zero.
    /// </summary>
    private float xSpeed;
    private float ySpeed;

    /// <summary>
    /// SmoothDamp's internal velocities, which must persist between frames for the easing to stay
    /// continuous.
    /// </summary>
    private float refXSpeed;
    private float refYSpeed;

    private Vector3 cursor;
    private Vector3 oldCursor;
    private bool isDragging;
    /// <summary>
    /// When false, the next frame whose cursor differs only records oldCursor and does not move the
    /// grid.
    /// </summary>
    private bool IsFirstFrameCheck;

    private float CalculatedSens
    {
        get 
        {
            // Example: z = -940 gives zCurr = -1000, so the sensitivity is 3 + 1000 * 0.002 = 5.
            float zCurr = GridCameraParent.localPosition.z - 60;
            return Sensitivity + (-zCurr * SensChangeSpeed);
        }
    }
	
    private void Update()
    {
        // While the mouse is held with no touches, the mouse is the cursor.
        Vector2 inputPos = Input.touchCount == 0 && isDragging ? (Vector2)Input.mousePosition : Vector2.zero;
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began
                || Input.touches[0].phase == TouchPhase.Moved 
                || Input.touches[0].phase == TouchPhase.Stationary)
            {
                // The screen has been touched so store the touch 
                inputPos = Input.GetTouch(0).position;
            }
        }

        // zero magnitude touch was caused by zooming with two fingers
        // because the first frame touch count is 2, and the second frame touch count is 1.
        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
        {
            IsFirstFrameCheck = false;
        }
        else if (Input.touchCount == 2
            && (Input.touches[0].phase == TouchPhase.Ended
                || Input.touches[1].phase == TouchPhase.Ended))
        {
            IsFirstFrameCheck = false;
        }
        else if (Input.touchCount == 2
            && (Input.touches[0].phase == TouchPhase.Began
                || Input.touches[1].phase == TouchPhase.Began))
        {
            IsFirstFrameCheck = false;
        }

        // Returning here also freezes any glide until the popup or dialog closes.
        if (PopupManager.instance.IsPopUpOpen || TrackEditorUIManager.instance.isDialogOpen)
        {
            return;
        }

        // With more than one touch, or a single touch that has ended, inputPos stays at the
        // screen origin, so the cursor jumps there.
        cursor = UICamera.ScreenToWorldPoint(inputPos);

        if (IsFirstFrameCheck)
        {
            if (!TrackEditorManager.instance.startDragBlock)
            {
                if (isDragging)
                {
                    // The per-frame world delta is negated and scaled by 100, so the camera moves
                    // against the pointer and the grid appears to follow it.
                    xSpeed = Mathf.SmoothDamp(xSpeed, (cursor.x - oldCursor.x) * -100, ref refXSpeed, 0.1f);
                    ySpeed = Mathf.SmoothDamp(ySpeed, (cursor.y - oldCursor.y) * -100, ref refYSpeed, 0.1f);
                }
                else
                {
                    //Decelation when finish dragging without touching the screen
                    xSpeed = Mathf.SmoothDamp(xSpeed, 0f, ref refXSpeed, 0.2f);
                    ySpeed = Mathf.SmoothDamp(ySpeed, 0f, ref refYSpeed, 0.2f);
                }

                // The baseline is stored every frame, so the next delta covers only one frame of
                // movement.
                oldCursor = cursor;

                //Bounce back when the scrolling exceed the Grid range
                if (GridCameraParent.localPosition.x < MinPosition.x)
                {
                    // Past a limit, the target becomes the overshoot distance, eased with a short
                    // 0.03 s time; e.g. x = 50 with a minimum of 90 pulls toward +40.
                    xSpeed = Mathf.SmoothDamp(xSpeed, MinPosition.x - GridCameraParent.localPosition.x, ref refXSpeed, 0.03f);
                }
                else if (GridCameraParent.localPosition.x > MaxPosition.x)
                {
                    xSpeed = Mathf.SmoothDamp(xSpeed, MaxPosition.x - GridCameraParent.localPosition.x, ref refXSpeed, 0.03f);
                }
                if (GridCameraParent.localPosition.y < MinPosition.y)
                {
                    ySpeed = Mathf.SmoothDamp(ySpeed, MinPosition.y - GridCameraParent.localPosition.y, ref refYSpeed, 0.03f);
                }
                else if (GridCameraParent.localPosition.y > MaxPosition.y)
                {
                    ySpeed = Mathf.SmoothDamp(ySpeed, MaxPosition.y - GridCameraParent.localPosition.y, ref refYSpeed, 0.03f);
                }

                if (GridCameraParent != null)
                {
                    // Speed is scaled by the depth-dependent sensitivity and by frame time, so the
                    // pan rate does not depend on the frame rate.
                    GridCameraParent.Translate(new Vector3(CalculatedSens * xSpeed * Time.deltaTime, 0, 0));
                    GridCameraParent.Translate(new Vector3(0, CalculatedSens * ySpeed * Time.deltaTime, 0));
                }

                // Only combined speeds above 15 mark the grid as scrolling; nothing here sets the
                // flag back to false.
                if (CalculateScrollingSpeed() > 15f)
                {
                    TrackEditorManager.instance.ScrollingGrid = true;
                }
            }
            else
            {
                // Zeroing the speeds ensures no stored glide resumes once the block lifts.
                xSpeed = 0f;
                ySpeed = 0f;
            }
        }
        else if (oldCursor != cursor)
        {
            //Do not scroll when the new finger is touch
            //Update the position
            oldCursor = cursor;
            IsFirstFrameCheck = true;
        }
    }

    /// <summary>
    /// Clearing the speeds makes a fresh press start from rest instead of continuing the previous
    /// glide.
    /// </summary>
    void OnMouseDown()
    {
        IsFirstFrameCheck = false;
        isDragging = true;
        xSpeed = 0f;
        ySpeed = 0f;
    }

    void OnMouseUp()
    {
        IsFirstFrameCheck = false;
        isDragging = false;
    }

    /// <summary>
    /// Adds the absolute values: xSpeed -10 and ySpeed 8 give 18.
    /// </summary>
    private float CalculateScrollingSpeed()
    {
        float val = 0;
        if (xSpeed < 0)
        {
            val -= xSpeed;
        }
        else
        {
            val += xSpeed;
        }
        if (ySpeed < 0)
        {
            val -= ySpeed;
        }
        else
        {
            val += ySpeed;
        }
        return val;
    }

    /// <summary>
    /// Adds to the current limits, so repeated calls compound; level 2 adds 80, turning 6000 into
    /// 6080 and -5200 into -5280.
    /// </summary>
    public void CalculateGridLimits(int paramLevel)
    {
        MaxPosition = new Vector2(MaxPosition.x + (SizeChange * paramLevel), MaxPosition.y);
        MinPosition = new Vector2(MinPosition.x, MinPosition.y - (SizeChange * paramLevel));
    }
}
