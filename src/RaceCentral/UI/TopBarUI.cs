/*
 * Keeps the top bar's coins, tickets, level bar, league icon and avatar in step with
 * PlayerProgression and AvatarManager. Start subscribes to the avatar, player-update, stats and
 * login events, and only OnDestroy removes them, so the handlers also run while the bar is
 * disabled. Every refresh goes through UpdateUserCurrencies, which rewrites all fields. With
 * animation on, the coin and ticket setters compare the old on-screen number with the new value
 * and show the difference in an effect text.
 */
using System;
using RaceCentral.Azure;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
	public class TopBarUI : MonoBehaviour
	{
		#region Fields
		public GameObject ButtonsMask;
		
		#region Buy Buttons
		public GameObject CoinsBuyButton;
		public GameObject TicketsBuyButton;
		#endregion

		#region Avatar Image & Level Bar
		public Image PlayerAvatar;
		public Image LeagueIcon;
		public RectTransform LevelBar; //LevelBar, used as reference to calculate real size of BarFill
		public RectTransform BarFill; //Level bar filling
		#endregion

		#region Currency Text Fields
		public Text CoinsText; //How many ingame coins userhave
		public Text TicketsText; //How many Tickets user have
		#endregion

		#region Reward Fields
		public Text CoinsEffectText;
		public Text TicketsEffectText;

		public Text LPEffectsText;
		public Text XPEffectText;

		public Text LvlText;

		public Font CurrencyReceivedFont;
		public Font CurrencyLostFont;

		/// <summary>
		/// Assigned in Start, so AnimatePanel only works once Start has run.
		/// </summary>
		private Animator topbarAnimator;

		#endregion
		#endregion
		#region Methods

		// Use this for initialization
		private void Start()
		{
			topbarAnimator = GetComponent<Animator>();
			AvatarManager.OnAvatarChange += ChangePicture;
			RaceCentralClient.OnPlayerUpdateEvent += UpdatePlayerCallback;
			PlayerProgression.OnStatsUpdate += UiUpdateUserCurrencies;
			LoginManager.OnPlayerLogin += LoginEventHandler;
			// Without a current player the fields stay untouched until the login event calls
			// UpdateUserCurrencies.
			if (RaceCentralClient.CurrentPlayer != null)
			{
				UpdateUserCurrencies(false);
			}

		}

		private void OnEnable()
		{
			// Refreshes without animation on each re-enable, since UpdatePlayerCallback skips
			// refreshing while the bar is inactive.
			if (RaceCentralClient.CurrentPlayer != null)
			{
				UpdateUserCurrencies(false);
			}
		}

		private void OnDisable()
		{
			// Hides the effect texts so that an old delta is not still showing when the bar is
			// next enabled.
			ResetUIEffects();
		}

		private void OnDestroy()
		{
			AvatarManager.OnAvatarChange -= ChangePicture;
			RaceCentralClient.OnPlayerUpdateEvent -= UpdatePlayerCallback;
			PlayerProgression.OnStatsUpdate -= UiUpdateUserCurrencies;
			LoginManager.OnPlayerLogin -= LoginEventHandler;
		}

		private void ChangePicture(Sprite newAvatar)
		{
			PlayerAvatar.sprite = newAvatar;
		}

		/// <summary>
		/// The on-screen text serves as the previous coin count. If it does not parse as an int, it
		/// is first overwritten with the current coins, so no delta shows. With animate on, a
		/// display of 120 and 100 coins shows "-20" in the lost font, and a display of 100 and 150
		/// coins shows "+50" in the received font. The text always ends as the current coins.
		/// </summary>
		private void SetCoinsText(bool animate = false)
		{
			int currentCoins = 0;
			try
			{
				currentCoins = int.Parse(CoinsText.text);
			}
			catch (Exception)
			{
				CoinsText.text = PlayerProgression.Coins.ToString();
				currentCoins = PlayerProgression.Coins;
			}

			if (animate)
			{
				if (currentCoins != PlayerProgression.Coins)
				{
					if (currentCoins > PlayerProgression.Coins)
					{
						SwitchEffectFont(false);
						CoinsEffectText.text = (PlayerProgression.Coins - currentCoins).ToString();
						CoinsEffectText.gameObject.SetActive(true);

					}
					else if (currentCoins < PlayerProgression.Coins)
					{
						SwitchEffectFont(true);
						CoinsEffectText.text = "+" + (PlayerProgression.Coins - currentCoins);
						CoinsEffectText.gameObject.SetActive(true);
					}
				}
			}
			CoinsText.text = PlayerProgression.Coins.ToString();
		}

		/// <summary>
		/// Same steps as SetCoinsText, using Tickets, TicketsText and TicketsEffectText.
		/// </summary>
		private void SetTickets(bool animate = false)
		{
			int currentTickets = 0;
			try
			{
				currentTickets = int.Parse(TicketsText.text);
			}
			catch (Exception)
			{
				TicketsText.text = PlayerProgression.Tickets.ToString();
				currentTickets = PlayerProgression.Tickets;
			}
			
			if (animate)
			{
				if (currentTickets != PlayerProgression.Tickets)
				{
					if (currentTickets > PlayerProgression.Tickets)
					{
						SwitchEffectFont(false);

						TicketsEffectText.text = (PlayerProgression.Tickets - currentTickets).ToString();
						TicketsEffectText.gameObject.SetActive(true);
					}
					else if (currentTickets < PlayerProgression.Tickets)
					{
						SwitchEffectFont(true);
						TicketsEffectText.text = "+" + (PlayerProgression.Tickets - currentTickets);
						TicketsEffectText.gameObject.SetActive(true);
					}
				}
			}
			TicketsText.text = PlayerProgression.Tickets.ToString();
		}

		private void SetAvatar()
		{
			PlayerAvatar.sprite = AvatarManager.instance.CurrentAvatar;
		}

		/// <summary>
		/// Fills the bar by the share of XP earned inside the current level. With thresholds of 100
		/// for the current level and 300 for the next, and 250 XP, progress is 150 / 200 = 0.75, so
		/// BarFill gets 75% of LevelBar's width. Mathf.Lerp clamps the fraction to 0..1. Levels
		/// needs entries at both the current and the next level index.
		/// </summary>
		private void SetPlayerStats()
		{
			//Level & Experience Bar
			//Rescale level progress bar
			BarFill.sizeDelta = new Vector2(0, BarFill.rect.height);
			LvlText.text = "LVL. " + PlayerProgression.CurrentUserLevel.ToString();

			float nextLevelXPDifference =
				PlayerProgression.Levels[PlayerProgression.CurrentUserNextLevel].ExperienceNeeded - PlayerProgression.Levels[PlayerProgression.CurrentUserLevel].ExperienceNeeded;
			float playerCurrentXPDifference = PlayerProgression.Experience -
				PlayerProgression.Levels[PlayerProgression.CurrentUserLevel].ExperienceNeeded;
			float progressValue = (playerCurrentXPDifference / nextLevelXPDifference);

			float newSize = Mathf.Lerp(0, LevelBar.rect.width, progressValue);

			BarFill.sizeDelta = new Vector2(newSize, BarFill.rect.height);

			LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(PlayerProgression.LeaguePoints);
		}

		#region Event Handlers
		private void LoginEventHandler(Azure.Models.LoginPlayerResult value)
		{
			UpdateUserCurrencies(false);
		}

		private void UpdatePlayerCallback(Azure.Models.Player player)
		{
			// Animates only while this object is active in the hierarchy; otherwise OnEnable
			// refreshes without animation.
			if (gameObject.activeInHierarchy)
				UpdateUserCurrencies(true);
		}
		#endregion Event Handlers

		//Call when entering the scene to show data
		public void UpdateUserCurrencies(bool animate = true)
		{
			SetCoinsText(animate);
			SetTickets(animate);
			SetPlayerStats();
			SetAvatar();
		}

		//Update coin UI(If needed... ie, has been refunded, lost,...)
		private void UiUpdateUserCurrencies(StatsTransaction transaction, StatsTransaction oldAmount)
		{
			// Each nonzero coin, ticket and league point change is shown in its effect text:
			// negatives as they are, positives with a leading plus. The refresh at the end runs
			// without animation, so the setters do not show the same change a second time.
			if (transaction.Coins < 0)
			{
				SwitchEffectFont(false);
				CoinsEffectText.text = transaction.Coins.ToString(); //Print value
				CoinsEffectText.gameObject.SetActive(true);

			}
			else if (transaction.Coins > 0)
			{
				SwitchEffectFont(true);
				CoinsEffectText.text = "+" + transaction.Coins; //Print value
				CoinsEffectText.gameObject.SetActive(true);
			}

			//Update for tickets overdraft/refund/reward
			if (transaction.Tickets < 0)
			{
				SwitchEffectFont(false);
				TicketsEffectText.text = transaction.Tickets.ToString();
				TicketsEffectText.gameObject.SetActive(true);
			}
			else if (transaction.Tickets > 0)
			{
				SwitchEffectFont(true);
				TicketsEffectText.text = "+" + transaction.Tickets;
				TicketsEffectText.gameObject.SetActive(true);
			}

			if (transaction.LeaguePoints < 0)
			{
				SwitchEffectFont(false);
				LPEffectsText.text = transaction.LeaguePoints.ToString();
				LPEffectsText.gameObject.SetActive(true);
			}
			else if (transaction.LeaguePoints > 0)
			{
				SwitchEffectFont(true);
				LPEffectsText.text = "+" + transaction.LeaguePoints;
				LPEffectsText.gameObject.SetActive(true);
			}
			UpdateUserCurrencies(false);
		}

		public void AnimatePanel()
		{
			topbarAnimator.Play("TopBarDown");
		}

		public void ToggleButtonsMask(bool open)
		{
			ButtonsMask.SetActive(open);
		}
		#region UI Methods

		private void ResetUIEffects()
		{
			if (CoinsEffectText != null)
			{
				CoinsEffectText.gameObject.SetActive(false);
			}
			if (TicketsEffectText != null)
			{
				TicketsEffectText.gameObject.SetActive(false);
			}
			if (LPEffectsText != null)
			{
				LPEffectsText.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Sets the font on all three effect texts at once, so when one update shows several
		/// changes, all of them carry the font from the last call.
		/// </summary>
		private void SwitchEffectFont(bool currencyReceived)
		{
			if (currencyReceived)
			{
				CoinsEffectText.font = CurrencyReceivedFont;
				TicketsEffectText.font = CurrencyReceivedFont;
				LPEffectsText.font = CurrencyReceivedFont;
			}
			else
			{
				CoinsEffectText.font = CurrencyLostFont;
				TicketsEffectText.font = CurrencyLostFont;
				LPEffectsText.font = CurrencyLostFont;
			}


		}
		#endregion
		#endregion Methods
	}
}
