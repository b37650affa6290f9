using DG.Tweening;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// A full-screen overlay shown while the next menu is prepared, for example while an event is
/// joined. It slides in with the header of its kind and hides itself again after a while.
/// </summary>
public class TransitionDialog : BaseDialog
{
    public enum HeaderType { Event }

    /// <summary>
    /// One header object per HeaderType, in the enum's order.
    /// </summary>
    public GameObject[] Headers;
    public RectTransform Panel;
    public float SlideTime = 0.3f;

    /// <summary>
    /// direction 1 slides the panel in from the right, -1 from the left and 0 shows it in place;
    /// the dialog hides itself closeDelay seconds later.
    /// </summary>
    public void Init(HeaderType header, int direction, float closeDelay)
    {
        for (int i = 0; i < Headers.Length; i++)
        {
            Headers[i].SetActive(i == (int)header);
        }

        Panel.anchoredPosition = new Vector2(0, Panel.anchoredPosition.y);
        if (direction != 0)
        {
            Panel.DOAnchorPosX(direction * Panel.rect.width, SlideTime).From();
        }
        Invoke("Close", closeDelay);
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
