/*
 * Runs the settings tab. It toggles sound effects and music through SoundManager, saves each state
 * to PlayerPrefs as the string "TRUE" or "FALSE", shows the nickname and version, and opens the
 * credits and name-change dialogs. OnEnable adds click listeners and subscribes to player updates
 * and Facebook login and logout. OnDisable removes the same ones, so re-enabling does not stack
 * duplicate handlers. The nickname button is hidden while Facebook is connected, and the login and
 * logout handlers keep it in step afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using RaceCentral.Azure.Models;
using Bellaria.Facebook;

namespace RaceCentral.UI
{
    public class SettingsTab : BaseTab
    {
        /// <summary>
        /// Header attributes only group these fields in the Unity inspector.
        /// </summary>
        [Header("Buttons")]
        public Image MusicButton;
        public Image SoundButton;
        public Button ChangeNicknameButton;
        public Button CreditsButton;

        [Header("Headers")]
        public Text NickNameText;
        public Text TextVersionNumber;

        public Sprite SoundON;
        public Sprite SoundOFF;
        public Sprite MusicON;
        public Sprite MusicOFF;

        void OnEnable()
        {
            UpdateSoundButtons();

            CreditsButton.onClick.AddListener(OnCreditsButtonClick);
            ChangeNicknameButton.onClick.AddListener(OnChangeNicknameClick);

            RaceCentralClient.OnPlayerUpdateEvent += UpdatePlayerName;

            FacebookUtil.OnLogout += FacebookLogoutHandler;
            FacebookUtil.OnLogin += FacebookLoginHandler;

            // Read once on enable; later changes arrive through UpdatePlayerName.
            NickNameText.text = RaceCentralClient.CurrentPlayer.Nickname;

            if (TextVersionNumber != null)
            {
                TextVersionNumber.text = Bellaria.Azure.MobileApp.VersionString;
            }

            // This only hides the button. If the tab is enabled while disconnected, the button
            // keeps whatever active state it already had.
            if (FacebookUtil.Connected)
            {
                ChangeNicknameButton.gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            CreditsButton.onClick.RemoveListener(OnCreditsButtonClick);
            ChangeNicknameButton.onClick.RemoveListener(OnChangeNicknameClick);

            RaceCentralClient.OnPlayerUpdateEvent -= UpdatePlayerName;

            FacebookUtil.OnLogout -= FacebookLogoutHandler;
            FacebookUtil.OnLogin -= FacebookLoginHandler;

        }

        /// <summary>
        /// Flips the flag, then UpdateSoundButtons both swaps the sprite and persists the new
        /// state.
        /// </summary>
        public void ToggleSound()
        {
            if (SoundManager.SFXEnabled)
            {
                SoundManager.SFXEnabled = false;
                UpdateSoundButtons();
            }
            else
            {
                SoundManager.SFXEnabled = true;
                UpdateSoundButtons();
            }
        }

        public void ToggleMusic()
        {
            if (SoundManager.MusicEnabled)
            {
                SoundManager.MusicEnabled = false;
                UpdateSoundButtons();
            }
            else
            {
                SoundManager.MusicEnabled = true;
                UpdateSoundButtons();
            }
        }

        public void OnCreditsButtonClick()
        {
            UIDialogManager.instance.ToggleCreditsDialog();
        }

        /// <summary>
        /// Writes both PlayerPrefs keys on every call, even when only one setting changed, so the
        /// stored strings always match SoundManager.
        /// </summary>
        private void UpdateSoundButtons()
        {
            if (SoundManager.SFXEnabled)
            {
                SoundButton.sprite = SoundON;
                PlayerPrefs.SetString(Constants.SFX_ENABLED, "TRUE");
            }
            else
            {
                SoundButton.sprite = SoundOFF;
                PlayerPrefs.SetString(Constants.SFX_ENABLED, "FALSE");
            }

            if (SoundManager.MusicEnabled)
            {
                MusicButton.sprite = MusicON;
                PlayerPrefs.SetString(Constants.MUSIC_ENABLED, "TRUE");
            }
            else
            {
                MusicButton.sprite = MusicOFF;
                PlayerPrefs.SetString(Constants.MUSIC_ENABLED, "FALSE");
            }
        }

        private void FacebookLoginHandler(string fbId)
        {
            ChangeNicknameButton.gameObject.SetActive(false);
        }

        private void FacebookLogoutHandler()
        {
            ChangeNicknameButton.gameObject.SetActive(true);
        }

        public void OnChangeNicknameClick()
        {
            UIDialogManager.instance.ToggleNameChangeDialog();
        }

        private void UpdatePlayerName(Player player)
        {
            NickNameText.text = player.Nickname;
        }

        public void OpenBellariaPrivacyLink()
        {
            Application.OpenURL("http://www.studio.example/");
        }

        /// <summary>
        /// Sends fixed amounts to the stats API from a UI button.
        /// </summary>
        public void OnExpButtonClicked()
        {
            RaceCentralClient.StatsApi.CheatStats(0, 0, 1000, 0);
        }

        public void OnLPButtonClicked()
        {
            RaceCentralClient.StatsApi.CheatStats(0, 0, 0, 100);
        }
    }
}
