/*
 * Sets 60 fps, asks GameManager for InitScene when its static flag is unset, and after three
 * seconds loads MenuScene through the async path, since Awake sets isPro.
 */
using System.Collections;
using UnityEngine;

public class SplashScene : MonoBehaviour
{
	private AsyncOperation operation;
	private float timeOut;

    private bool isPro = false;
    // Use this for initialization
    void Awake()
    {
        isPro = true;

        Application.targetFrameRate = 60;
    }

    void Start()
    {
        if (!InitScene.Initialized)
        {
            GameManager.LoadScene("InitScene", true);
        }

        // Invoke finds DelayedStart by its name, so renaming that method silently stops the menu
        // load.
        Invoke("DelayedStart", 3);
    }

    void DelayedStart()
    {
        if (isPro)
        {
            StartCoroutine(AsyncStart());
        }
        else
        {
            GameManager.LoadScene("MenuScene", false);
        }
    }

    IEnumerator AsyncStart()
    {
        operation = GameManager.LoadSceneAsync("MenuScene", false); 

        yield return null;
    }

    void HackStart()
    {
        GameManager.LoadScene("SplashScene", false);
    }
}
