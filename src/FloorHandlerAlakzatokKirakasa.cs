/*
 * Turns mouse presses on this object into floor clicks reported to the scene's
 * LogicAlakzatokKirakasa. A press records the mouse position and time, and a release soon enough
 * and close enough calls DoClick. Leaving the object, dragging too far or a press blocked by other
 * input cancels the click.
 */
using UnityEngine;

[System.Serializable]
public class FloorHandlerAlakzatokKirakasa : MonoBehaviour
{
    public float delay;
    public float distance;
    public bool occlusion;

    private bool clicked;
    private float clickTime;
    private Vector2 lastMousePosition;
    private LogicAlakzatokKirakasa logic;

    public FloorHandlerAlakzatokKirakasa()
    {
        delay = 0.3f;
        distance = 10f;
        occlusion = true;
        lastMousePosition = Vector2.zero;
    }

    public void Awake()
    {
        logic = (LogicAlakzatokKirakasa)FindObjectOfType(typeof(LogicAlakzatokKirakasa));
    }

    public void DoClick()
    {
        if (logic)
            logic.FloorClick(gameObject);
    }

    public void OnMouseDown()
    {
        // With occlusion on, a press only counts when no other input holds the mouse or touch.
        if (!occlusion || (k.input.IsMouseFree() && k.input.IsTouchFree()))
        {
            lastMousePosition = Input.mousePosition;
            clicked = true;
            clickTime = Time.time;
        }
        else
        {
            clicked = false;
        }
    }

    public void OnMouseExit()
    {
        clicked = false;
    }

    public void OnMouseUp()
    {
        if (!clicked)
            return;

        float dragDistance = Vector2.Distance(Input.mousePosition, lastMousePosition);
        // With distance 10 and delay 0.3, a release after 0.2 s and 4 pixels counts as a click,
        // while 12 pixels cancels it.
        if (dragDistance >= distance)
        {
            clicked = false;
        }
        else if (Time.time - clickTime < delay)
        {
            clicked = false;
            // Input is reset for the frame so the same press is not picked up by other handlers.
            Input.ResetInputAxes();
            DoClick();
        }
    }
}
