/*
 * An empty MonoBehaviour class with no fields or behaviour of its own.
 */
using UnityEngine;

namespace RaceCentral.UI
{
    public class BaseMenu : MonoBehaviour
    {
    }
}
