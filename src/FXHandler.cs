using UnityEngine;

/// <summary>
/// Starts and stops the reward effects of the result screen.
/// </summary>
public class FXHandler : MonoBehaviour
{
    public static FXHandler instance;

    public GameObject[] RewardEffects;

    void Awake()
    {
        instance = this;
    }

    public void PlayRewardFX()
    {
        SetEffectsActive(true);
    }

    public void StopAllSystems()
    {
        SetEffectsActive(false);
    }

    private void SetEffectsActive(bool active)
    {
        for (int i = 0; i < RewardEffects.Length; i++)
        {
            RewardEffects[i].SetActive(active);
        }
    }
}
