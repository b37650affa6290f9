/*
 * Scrolls a UI bar horizontally by touch and eases it to a stop after release. Each frame Update
 * reads the first touch and converts it to world space. While a touch that began low enough on
 * screen is down, it moves the bar by the touch's horizontal world delta; otherwise the last speed
 * decays toward zero. Movement is clamped between the left and right points, and all of it pauses
 * while the editor mask is active. Other code can set the drag flag, which switches the bar to
 * easing even under a finger.
 */
using UnityEngine;
using RaceCentral.UI;
using RaceCentral.Azure.Models;

public class BarScrollControl : MonoBehaviour
{
    float mouseStartX;
    float mouseStarty;
    float scrollCurrentSpeed;
    float scrollRefSpeed;
    private float scrollSpeed = 0.001f;
    public RectTransform MyTransform;

    bool isDrag = false;
    bool isScrolling;
    public float BarWidthRightPoint;
    public float BarWidthLeftPoint = 837;
    float ScrollYLimit = 100;


    Vector3 cursor;
    Vector3 oldCursor;

    void Start()
    {

        // Twice the bar's screen height, e.g. a bar drawn at screen y 150 accepts touches that
        // begin below y 300; a main camera must exist when Start runs.
        ScrollYLimit = Camera.main.WorldToScreenPoint(MyTransform.position).y * 2;
        print("scrollYLimit: " + ScrollYLimit.ToString("f2"));
    }
    bool firstFrame;
    Vector2 touchPosition = Vector2.zero;
    void Update()
    {
        if (!TrackEditorUIManager.instance.Mask.activeSelf)
        {
            if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved))
            {

                touchPosition = Input.GetTouch(0).position;
                // Taken once per touch: resetting oldCursor to the new touch keeps the first
                // frame's delta at zero instead of jumping from where the previous touch ended.
                if (firstFrame)
                {
                    oldCursor = Camera.main.ScreenToWorldPoint(touchPosition);
                    mouseStarty = touchPosition.y;
                    firstFrame = false;


                }
                // Only the touch's start height decides scrolling, so a finger that moves above
                // the limit keeps scrolling.
                if (mouseStarty < ScrollYLimit)
                {
                    isScrolling = true;
                }


            }
            else
            {
                firstFrame = true;
            }

            // touchPosition keeps the last touch position after release, so the cursor stops
            // moving and only the easing branch changes speed.
            cursor = Camera.main.ScreenToWorldPoint(touchPosition);

            if (!isDrag && isScrolling)
            {
                // Speed is the world-space x change since last frame, so the bar follows the
                // finger one to one.
                scrollCurrentSpeed = cursor.x - oldCursor.x;
            }
            else
            {
                if (scrollCurrentSpeed != 0)
                {
                    // Eases to rest over about a quarter second; scrollRefSpeed holds SmoothDamp's
                    // velocity between frames.
                    scrollCurrentSpeed = Mathf.SmoothDamp(scrollCurrentSpeed, 0f, ref scrollRefSpeed, 0.25f);
                }
            }

            oldCursor = cursor;

            // Tests the position after this frame's step; on overshoot the bar is pinned a hair
            // inside the bound and stopped, so the Translate below moves nothing.
            if (MyTransform.localPosition.x + scrollCurrentSpeed > BarWidthLeftPoint)
            {
                MyTransform.localPosition = new Vector3(BarWidthLeftPoint - 0.0001f, MyTransform.localPosition.y, MyTransform.localPosition.z);
                scrollCurrentSpeed = 0;
            }
            else if (MyTransform.localPosition.x + scrollCurrentSpeed < -BarWidthRightPoint)
            {
                MyTransform.localPosition = new Vector3(-BarWidthRightPoint + 0.0001f, MyTransform.localPosition.y, MyTransform.localPosition.z);
                scrollCurrentSpeed = 0;
            }
            MyTransform.Translate(Vector3.right * scrollCurrentSpeed);

            // Cleared every frame, so scrolling continues only while a qualifying touch keeps
            // setting it.
            isScrolling = false;



        }
    }

    public void setIsDrag(bool value)
    {
        isDrag = value;
    }

    /// <summary>
    /// Overwritten again on the first frame of the next touch.
    /// </summary>
    public void setStartMouseY(float paramStartY)
    {
        mouseStarty = paramStartY;
    }

    public float getScrollspeed()
    {
        return scrollSpeed;
    }

    public float getScorllXSpeed()
    {
        return scrollCurrentSpeed;
    }

    /// <summary>
    /// The right point is a distance left of zero, so the bar's x stays between -paramRight and
    /// paramLeft.
    /// </summary>
    public void SetWidthPoints(float paramLeft, float paramRight)
    {
        BarWidthLeftPoint = paramLeft;
        BarWidthRightPoint = paramRight;
    }
}
