/*
 * Forwards drag and release events from a pad area to the TouchstickMan knob; pointer-down does
 * nothing, just as it does in the knob.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchstickPadMan : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public TouchstickMan touchMan;

    public void OnDrag(PointerEventData data)
    {
        touchMan.OnDrag(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        touchMan.OnPointerUp(data);
    }

    public void OnPointerDown(PointerEventData data)
    {
    }
}
