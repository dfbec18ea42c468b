/*
 * Sorts a finished pointer drag into a swipe or a click for subclasses to handle. OnBeginDrag
 * records where and when the drag started, and OnEndDrag compares against that.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class GDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    public enum eTYPE
    {
        UP,
        DOWN
    }

    Vector2 dragStart;
    float dragStartTime;

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        dragStart = eventData.position;
        dragStartTime = Time.time;
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Vector2 drag = (dragStart - eventData.position);
        // A swipe needs over 20 pixels of travel in under one second; for example, start y 300 and
        // end y 200 give drag.y 100, which reports DOWN.
        if (drag.magnitude > 20 && Time.time - dragStartTime < 1)
        {
            if (drag.y > 0) OnSwipe(eTYPE.DOWN);
            else OnSwipe(eTYPE.UP);
        }
        else
        {
            OnClick();
        }
    }

    public abstract void OnSwipe(eTYPE e);
    public abstract void OnClick();
}
