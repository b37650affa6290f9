using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// Empty MonoBehaviour base for dialogs; UIDialogManager finds them by their type.
    /// </summary>
    public class BaseDialog : MonoBehaviour
    {
    }
}
