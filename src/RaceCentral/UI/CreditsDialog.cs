namespace RaceCentral.UI
{
    /// <summary>
    /// The credits panel opened from the settings tab; UIDialogManager finds it by this type.
    /// </summary>
    public class CreditsDialog : BaseDialog
    {
    }
}
