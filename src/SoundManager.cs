using UnityEngine;

/// <summary>
/// Music and sound effects, and whether each is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    /// <summary>
    /// The settings, loaded in Awake from the "TRUE"/"FALSE" PlayerPrefs that SettingsTab saves;
    /// a missing key means on.
    /// </summary>
    public static bool MusicEnabled;
    public static bool SFXEnabled;

    /// <summary>
    /// Nothing is played here: LastPlayed names the last sound effect asked for while effects are
    /// on, and MusicPaused tells whether the music is paused.
    /// </summary>
    public string LastPlayed { get; private set; }
    public bool MusicPaused { get; private set; }

    void Awake()
    {
        instance = this;
        SFXEnabled = PlayerPrefs.GetString(Constants.SFX_ENABLED) != "FALSE";
        MusicEnabled = PlayerPrefs.GetString(Constants.MUSIC_ENABLED) != "FALSE";
    }

    /// <summary>
    /// Pauses the music (true) or resumes it (false), for example around a video ad.
    /// </summary>
    public void TogglePause(bool pause)
    {
        MusicPaused = pause;
    }

    public void PlayLevelUpCard()
    {
        PlaySFX("LevelUpCard");
    }

    /// <summary>
    /// Played when coins or tickets change.
    /// </summary>
    public void PlayCashRegister()
    {
        PlaySFX("CashRegister");
    }

    private void PlaySFX(string clip)
    {
        if (SFXEnabled)
        {
            LastPlayed = clip;
        }
    }
}
