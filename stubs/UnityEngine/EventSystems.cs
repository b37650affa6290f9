// Stand-in for UnityEngine.EventSystems: the drag handler interfaces, PointerEventData and
// UIBehaviour (the base of the UI components). The host plays the input by calling the
// handlers with a PointerEventData.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    // The game's drag handlers read nothing from it.
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
