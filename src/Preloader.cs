/*
 * On start, hands off to GameManager to load the scene held in GameManager.NextScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Preloader : MonoBehaviour {
    public Text LoadingText;
    public Text PercentageText;

    void Start()
    {
        GameManager.LoadScene(GameManager.NextScene, false);
    }
}
