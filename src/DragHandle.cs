/*
 * Relays Unity EventSystem drag and pointer callbacks from a UI object to plain C# events, so
 * another class can react to them without being a MonoBehaviour itself. Each handler raises its
 * matching event with the same PointerEventData it received. When nothing is subscribed, the
 * handler does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {

    /// <summary>
    /// Subscribers attach with += and detach with -=. ColorFillComponent attaches all five events
    /// on creation and detaches them in DoClean.
    /// </summary>
    public event Action<PointerEventData> OnBeginDragCB;
    public event Action<PointerEventData> OnDragCB;
    public event Action<PointerEventData> OnEndDragCB;
    public event Action<PointerEventData> OnPointerDownCB;
    public event Action<PointerEventData> OnPointerUpCB;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData) {
        // The null check is needed because invoking an event that has no subscribers would throw a
        // NullReferenceException.
        if (OnBeginDragCB != null) {
            OnBeginDragCB.Invoke(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (OnDragCB != null) {
            OnDragCB.Invoke(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (OnEndDragCB != null) {
            OnEndDragCB.Invoke(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (OnPointerDownCB != null) {
            OnPointerDownCB.Invoke(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (OnPointerUpCB != null) {
            OnPointerUpCB.Invoke(eventData);
        }
    }
    #endregion

}
