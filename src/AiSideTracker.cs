/*
 * Keeps a flag saying whether this object's trigger currently overlaps a collider tagged
 * RoadTags[3].
 */
using UnityEngine;
using static RaceCentral.Enums;

public class AiSideTracker : MonoBehaviour
{
    public bool CloseSand;

    /// <summary>
    /// Runs for each overlapping collider on each physics step, so with several overlaps the flag
    /// follows whichever callback ran last.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.tag.Equals(RoadTags[3]))
        {
            if (!CloseSand)
            {
                CloseSand = true;
            }
        }
        else
        {
            if (CloseSand)
            {
                CloseSand = false;
            }
        }
    }

    public bool IsCloseSand()
    {
        return CloseSand;
    }
}
