using UnityEngine;

/// <summary>
/// Plays the scene's exit transition, then loads GameManager.NextScene.
/// </summary>
public class TransitionManager : MonoBehaviour
{
    public static TransitionManager instance;

    public Animator TransitionAnimator;
    /// <summary>
    /// Seconds the exit transition takes.
    /// </summary>
    public float CloseTime = 0.5f;

    void Awake()
    {
        instance = this;
    }

    public void CloseScene()
    {
        TransitionAnimator.Play("CloseScene");
        Invoke("LoadNextScene", CloseTime);
    }

    void LoadNextScene()
    {
        GameManager.LoadScene(GameManager.NextScene, false);
    }
}
