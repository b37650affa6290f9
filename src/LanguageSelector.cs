/*
 * Cycles through the languages in LanguageStrings with previous and next buttons, shows the flag
 * at the same index in FlagSprites, and passes the chosen string to BellariaLanguageManager.
 */
using System;
using System.Collections.Generic;
using Bellaria.Localization;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour
{
    public Button PreviousButton;
    public Button NextButton;
    public Sprite[] FlagSprites;
    public string[] LanguageStrings;
    public Image CurrentFlag;

    private List<string> languages;
    private int index;

    #region MonoBehaviour Callbacks
    void Awake()
    {
        PreviousButton.onClick.AddListener(() => OnPreviousLanguageClick());
        NextButton.onClick.AddListener(() => OnNextLanguageClick());
    }

    /// <summary>
    /// Removes every listener on both buttons, not only the two added in Awake.
    /// </summary>
    void OnDestroy()
    {
        NextButton.onClick.RemoveAllListeners();
        PreviousButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The current language must appear in LanguageStrings, because its index picks the first flag
    /// shown.
    /// </summary>
    void Start()
    {
        languages = new List<string>(LanguageStrings);
        index = languages.IndexOf(BellariaLanguageManager.CurrentLanguage);
        CurrentFlag.sprite = FlagSprites[index];
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// The index wraps in both directions. Next from the last entry goes to 0, and previous from 0
    /// goes to the last entry.
    /// </summary>
    private void OnNextLanguageClick()
    {
        index++;
        if (index >= languages.Count)
        {
            index = 0;
        }

        ChangeLanguage(index);
    }

    private void OnPreviousLanguageClick()
    {
        index--;
        if (index < 0)
        {
            index = languages.Count - 1;
        }

        ChangeLanguage(index);
    }

    private void ChangeLanguage(int value)
    {
        CurrentFlag.sprite = FlagSprites[value];
        BellariaLanguageManager.ChangeLanguage(LanguageStrings[value]);
    }

    #endregion
}
