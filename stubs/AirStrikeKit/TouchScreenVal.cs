// Stand-in for the AirStrikeKit flight plug-in's TouchScreenVal: a screen area read as a touch pad (the primary pointer).
using UnityEngine;

namespace AirStrikeKit
{
    public class TouchScreenVal
    {
        readonly Rect area;
        Vector2 start, last;
        bool dragging;
        public Vector2 slideVal;

        public TouchScreenVal(Rect area) { this.area = area; }

        public bool OnTouchPress() => Input.GetMouseButtonDown(0) && area.Contains(Input.mousePosition);

        /// The drag while the pointer is held, from where it went down (fromStart) or from the last call.
        public Vector2 OnDragDirection(bool fromStart)
        {
            Vector2 p = Input.mousePosition;
            if (OnTouchPress()) { dragging = true; start = last = p; }
            if (!Input.GetMouseButton(0)) dragging = false;
            slideVal = dragging ? p - (fromStart ? start : last) : Vector2.zero;
            last = p;
            return slideVal;
        }
    }
}
