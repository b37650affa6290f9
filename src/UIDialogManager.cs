using System;
using System.Collections.Generic;
using Bellaria.Localization;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using UnityEngine;

/// <summary>
/// The modal dialogs: opens and closes them by type and queues the level-ups to show.
/// </summary>
public class UIDialogManager : MonoBehaviour
{
    public static UIDialogManager instance;

    /// <summary>
    /// Every dialog the manager opens; GetDialog finds one by its type.
    /// </summary>
    public BaseDialog[] Dialogs;

    /// <summary>
    /// Blocks the input behind an open dialog: Update shows it while the level-up dialog or one of
    /// Dialogs is open, whoever opened it, and hides it once the last one has closed.
    /// </summary>
    public GameObject MaskButton;

    /// <summary>
    /// Seconds between the level-up dialog's card flips.
    /// </summary>
    private const float CARD_FLIP_INTERVAL = 0.5f;

    /// <summary>
    /// Hides every dialog and the mask.
    /// </summary>
    public void CloseAllDialogs()
    {
        for (int i = 0; i < Dialogs.Length; i++)
        {
            Dialogs[i].gameObject.SetActive(false);
        }
        MaskButton.SetActive(false);
    }

    public T GetDialog<T>() where T : BaseDialog
    {
        for (int i = 0; i < Dialogs.Length; i++)
        {
            if (Dialogs[i] is T)
            {
                return (T)Dialogs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Opens the transition overlay; the caller sets it up with Init.
    /// </summary>
    public TransitionDialog ToggleTransition()
    {
        TransitionDialog dialog = GetDialog<TransitionDialog>();
        dialog.gameObject.SetActive(true);
        return dialog;
    }

    /// <summary>
    /// Offers a paid (first) or free (second) retry; the paid one only when canPay.
    /// </summary>
    public void ToggleRetry(Action first, Action second, bool canPay, int ticketFee)
    {
        RetryDialog dialog = GetDialog<RetryDialog>();
        dialog.gameObject.SetActive(true);
        dialog.Init(first, second, canPay, ticketFee);
    }

    /// <summary>
    /// Opens the player's card, or closes it when it is open (LeaderboardItem.RefreshPlayerCard
    /// re-initializes an open card instead).
    /// </summary>
    public void TogglePlayerCard(string userId)
    {
        PlayerCardDialog dialog = GetDialog<PlayerCardDialog>();
        dialog.gameObject.SetActive(!dialog.gameObject.activeSelf);
        if (dialog.gameObject.activeSelf)
        {
            dialog.Initialize(userId);
        }
    }

    public void ClosePlayerCard()
    {
        GetDialog<PlayerCardDialog>().gameObject.SetActive(false);
    }

    public void ToggleEventResult(EventResultData result)
    {
        EventResultDialog dialog = GetDialog<EventResultDialog>();
        dialog.gameObject.SetActive(true);
        dialog.Init(result);
    }

    /// <summary>
    /// Opens the credits, or closes them when they are open.
    /// </summary>
    public void ToggleCreditsDialog()
    {
        GameObject dialog = GetDialog<CreditsDialog>().gameObject;
        dialog.SetActive(!dialog.activeSelf);
    }

    public void ToggleNameChangeDialog()
    {
        GameObject dialog = GetDialog<NameChangeDialog>().gameObject;
        dialog.SetActive(!dialog.activeSelf);
    }

    /// <summary>
    /// Opens the team's page and loads the team.
    /// </summary>
    public void ToggleTeamDialog(string teamId)
    {
        TeamDialog dialog = GetDialog<TeamDialog>();
        dialog.gameObject.SetActive(true);
        dialog.Initialize(teamId);
    }

    void Awake()
    {
        instance = this;
        PlayerProgression.LevelUpEvent += QueueLevelUp;
    }

    void OnDestroy()
    {
        PlayerProgression.LevelUpEvent -= QueueLevelUp;
    }

    void Update()
    {
        bool open = LevelUpDialog.activeSelf;
        for (int i = 0; i < Dialogs.Length; i++)
        {
            open = open || Dialogs[i].gameObject.activeSelf;
        }
        MaskButton.SetActive(open);
    }

    /// <summary>
    /// Level-ups not shown yet, oldest first. Each is a copy, because PlayerProgression clears the
    /// list it hands to LevelUpEvent after the event.
    /// </summary>
    public static List<List<LevelReward>> LevelUpQueue = new List<List<LevelReward>>();

    public GameObject LevelUpDialog;

    /// <summary>
    /// The rewards of the level-up on show.
    /// </summary>
    public List<LevelReward> ShownLevelUpRewards;

    /// <summary>
    /// The level-up dialog's card, and its list that holds one card per reward on show.
    /// </summary>
    public RewardCardItem RewardCardPrefab;
    public List RewardCardList;

    private void QueueLevelUp(List<LevelReward> rewards, StatsTransaction transaction)
    {
        LevelUpQueue.Add(new List<LevelReward>(rewards));
    }

    /// <summary>
    /// Closes the open level-up dialog, or opens it with the oldest queued level-up if there is one.
    /// </summary>
    public void ToggleLevelUp()
    {
        if (LevelUpDialog.activeSelf)
        {
            LevelUpDialog.SetActive(false);
        }
        else if (LevelUpQueue.Count > 0)
        {
            ShownLevelUpRewards = LevelUpQueue[0];
            LevelUpQueue.RemoveAt(0);
            LevelUpDialog.SetActive(true);
            ShowRewardCards();
        }
    }

    /// <summary>
    /// One card per shown reward with its description and value (a money or ticket amount), each
    /// flipped CARD_FLIP_INTERVAL after the one before.
    /// </summary>
    private void ShowRewardCards()
    {
        RewardCardList.ClearAndDestroyListItems();
        for (int i = 0; i < ShownLevelUpRewards.Count; i++)
        {
            LevelReward reward = ShownLevelUpRewards[i];
            RewardCardItem card = Instantiate(RewardCardPrefab);
            card.RewardDescriptionText.text = BellariaLanguageManager.GetText("LevelReward." + reward.LevelRewardType);
            card.ValueField.text = reward.RewardValue > 0 ? "+" + reward.RewardValue : string.Empty;
            RewardCardList.AddItem(card);
            card.FlipCard(CARD_FLIP_INTERVAL * (i + 1));
        }
    }

    /// <summary>
    /// Opens the level-up dialog for a queued level-up unless it is already open.
    /// </summary>
    public void CheckLevelUpQueue()
    {
        if (!LevelUpDialog.activeSelf)
        {
            ToggleLevelUp();
        }
    }
}
