using UnityEngine;

/// <summary>
/// Plays the animations of the in-race UI.
/// </summary>
public class InGameAnimationHandler : MonoBehaviour
{
    public Animator RewardScreenAnimator;

    /// <summary>
    /// Brings in the time-attack reward screen.
    /// </summary>
    public void AnimateRewardScreen()
    {
        RewardScreenAnimator.Play("RewardScreen");
    }
}
