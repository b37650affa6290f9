/*
 * An empty MonoBehaviour base that each row component in this namespace derives from.
 */
namespace RaceCentral.UI
{
    public class ListItem : UnityEngine.MonoBehaviour
    {
    }
}
