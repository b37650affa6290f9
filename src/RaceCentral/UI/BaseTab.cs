using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// Empty MonoBehaviour base for the main-menu tabs.
    /// </summary>
    public class BaseTab : MonoBehaviour
    {
    }
}
