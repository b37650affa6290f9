namespace RaceCentral.UI
{
    /// <summary>
    /// The nickname entry opened from the settings tab; UIDialogManager finds it by this type.
    /// </summary>
    public class NameChangeDialog : BaseDialog
    {
    }
}
