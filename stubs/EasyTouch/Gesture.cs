// Stand-in for EasyTouch's Gesture (Unity plug-in, not in the repo): what one gesture event hands its handlers.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public Vector2 startPosition;          // screen point where the touch (or the two-finger gesture) began
        public Vector2 position;               // current screen point (two fingers: their midpoint)
        public float deltaPinch;               // change of the finger distance since the last pinch event, always >= 0
        public EasyTouch.SwipeDirection swipe; // main direction from startPosition to position
        public float swipeLength;              // distance from startPosition to position, in pixels
    }
}
