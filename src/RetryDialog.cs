using System;
using RaceCentral.UI;
using UnityEngine.UI;

/// <summary>
/// Asks how to start a retry: PayButton pays the ticket fee, FreeButton starts without it. Either
/// button closes the dialog before its action runs.
/// </summary>
public class RetryDialog : BaseDialog
{
    public Button PayButton;
    public Button FreeButton;
    public Text FeeText;

    /// <summary>
    /// PayButton can be pressed only when canPay is true.
    /// </summary>
    public void Init(Action pay, Action free, bool canPay, int ticketFee)
    {
        FeeText.text = ticketFee.ToString();
        PayButton.interactable = canPay;
        PayButton.onClick.RemoveAllListeners();
        PayButton.onClick.AddListener(() => Choose(pay));
        FreeButton.onClick.RemoveAllListeners();
        FreeButton.onClick.AddListener(() => Choose(free));
    }

    void Choose(Action action)
    {
        gameObject.SetActive(false);
        action();
    }
}
