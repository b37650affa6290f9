using UnityEngine;

/// <summary>
/// Music and sound effects, and whether each is on. The scene gives the sources (the music source
/// holds the music's clip) and the effects' clips.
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

    public AudioSource MusicSource;
    public AudioSource SFXSource;
    public AudioClip LevelUpCardClip;
    public AudioClip CashRegisterClip;

    void Awake()
    {
        instance = this;
        SFXEnabled = PlayerPrefs.GetString(Constants.SFX_ENABLED) != "FALSE";
        MusicEnabled = PlayerPrefs.GetString(Constants.MUSIC_ENABLED) != "FALSE";
    }

    void Start()
    {
        if (MusicEnabled)
        {
            MusicSource.Play();
        }
    }

    /// <summary>
    /// Pauses the music (true) or resumes it (false), for example around a video ad.
    /// </summary>
    public void TogglePause(bool pause)
    {
        if (pause)
        {
            MusicSource.Pause();
        }
        else
        {
            MusicSource.UnPause();
        }
    }

    public void PlayLevelUpCard()
    {
        PlaySFX(LevelUpCardClip);
    }

    /// <summary>
    /// Played when coins or tickets change.
    /// </summary>
    public void PlayCashRegister()
    {
        PlaySFX(CashRegisterClip);
    }

    private void PlaySFX(AudioClip clip)
    {
        if (SFXEnabled)
        {
            SFXSource.PlayOneShot(clip);
        }
    }
}
