// Stand-in for Unity's UnityEngine.EventSystems pointer and drag handler interfaces (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, these interfaces do not extend IEventSystemHandler.
    /// </summary>
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
