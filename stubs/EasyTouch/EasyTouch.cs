// Stand-in for EasyTouch's EasyTouch component (Unity plug-in, not in the repo): reads the engine's pointer (or the
// touches, when Input.touchCount > 0) each frame and raises the static gesture events as the plug-in does:
// a short press that does not move is a tap, a press that moves more than SwipeTolerance pixels is a swipe
// (start, move, end), a press held still for LongTapTime seconds is a long tap (start, end); every lift raises
// On_TouchUp after the gesture's own end event. Two touches give a two-finger start, pinches and a pinch end
// (or a two-finger cancel when they did not pinch). Only the active instance (the first one awake) reads input.
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        public delegate void GestureHandler(Gesture gesture);

        /// <summary>
        /// Only the four straight directions exist here, so Make never reports a diagonal swipe.
        /// EasyTouch's SwipeDirection also has UpLeft, UpRight, DownLeft, DownRight, Other and All.
        /// </summary>
        public enum SwipeDirection { None, Left, Right, Up, Down }

        public static event GestureHandler On_SimpleTap;
        public static event GestureHandler On_TouchUp;
        public static event GestureHandler On_Cancel;
        public static event GestureHandler On_SwipeStart;
        public static event GestureHandler On_Swipe;
        public static event GestureHandler On_SwipeEnd;
        public static event GestureHandler On_LongTapStart;
        public static event GestureHandler On_LongTapEnd;
        public static event GestureHandler On_TouchStart2Fingers;
        public static event GestureHandler On_PinchIn;
        public static event GestureHandler On_PinchOut;
        public static event GestureHandler On_PinchEnd;
        public static event GestureHandler On_Cancel2Fingers;

        /// <summary>
        /// The tolerance and the long-tap time are fixed in this stub. In EasyTouch both are
        /// settings on the component, which can also be changed at run time through its static
        /// setters.
        /// </summary>
        private const float SwipeTolerance = 10f; // pixels a press may move and still be a tap or long tap
        private const float LongTapTime = 1f;     // unscaled seconds

        private static EasyTouch _instance;
        public static EasyTouch instance { get { return _instance; } }

        private bool enablePinch = true;
        private bool enableTwist = true; // kept only; this stand-in raises no twist events

        public static void SetEnablePinch(bool enable)
        {
            if (_instance != null) _instance.enablePinch = enable;
        }

        public static void SetEnableTwist(bool enable)
        {
            if (_instance != null) _instance.enableTwist = enable;
        }

        static EasyTouch()
        {
            Engine.ResetStatics += () =>
            {
                _instance = null;
                On_SimpleTap = On_TouchUp = On_Cancel = On_SwipeStart = On_Swipe = On_SwipeEnd = null;
                On_LongTapStart = On_LongTapEnd = On_TouchStart2Fingers = null;
                On_PinchIn = On_PinchOut = On_PinchEnd = On_Cancel2Fingers = null;
            };
        }

        private enum State { Pressed, Swiping, LongTap, TwoFingers }

        private class Finger
        {
            public int index;
            public Vector2 start, position;
            public float startTime;
            public State state;
        }

        private struct Contact
        {
            public int id;
            public Vector2 position;
            public bool ended, canceled;
        }

        private readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
        private bool twoFingers, pinched;
        private Vector2 twoStart;
        private float twoDistance;

        void Awake()
        {
            if (_instance == null) _instance = this;
        }

        void OnDisable()
        {
            fingers.Clear();
            twoFingers = false;
        }

        void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }

        void Update()
        {
            if (_instance == null) _instance = this;
            if (_instance != this) return;

            List<Contact> contacts = ReadContacts();
            List<int> seen = new List<int>();
            foreach (Contact c in contacts)
            {
                seen.Add(c.id);
                Finger f;
                if (!fingers.TryGetValue(c.id, out f))
                {
                    f = new Finger { index = c.id, start = c.position, position = c.position, startTime = Time.realtimeSinceStartup, state = twoFingers ? State.TwoFingers : State.Pressed };
                    fingers.Add(c.id, f);
                }
                Move(f, c.position);
            }
            UpdateTwoFingers();
            foreach (Contact c in contacts)
                if (c.ended || c.canceled)
                    Lift(fingers[c.id], c.canceled);
            foreach (Finger f in new List<Finger>(fingers.Values))
                if (!seen.Contains(f.index))
                    Lift(f, false);
        }

        private List<Contact> ReadContacts()
        {
            List<Contact> list = new List<Contact>();
            int n = Input.touchCount;
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    Touch t = Input.GetTouch(i);
                    list.Add(new Contact { id = t.fingerId, position = t.position, ended = t.phase == TouchPhase.Ended, canceled = t.phase == TouchPhase.Canceled });
                }
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || (Input.GetMouseButtonUp(0) && fingers.ContainsKey(0)))
            {
                list.Add(new Contact { id = 0, position = Input.mousePosition, ended = !Input.GetMouseButton(0) });
            }
            return list;
        }

        // One-finger work for a held finger at its new position: swipe start/move or long tap start.
        private void Move(Finger f, Vector2 pos)
        {
            bool moved = pos != f.position;
            f.position = pos;
            switch (f.state)
            {
                case State.Pressed:
                    if ((pos - f.start).magnitude > SwipeTolerance)
                    {
                        f.state = State.Swiping;
                        Raise(On_SwipeStart, Make(f));
                        Raise(On_Swipe, Make(f));
                    }
                    else if (Time.realtimeSinceStartup - f.startTime >= LongTapTime)
                    {
                        f.state = State.LongTap;
                        Raise(On_LongTapStart, Make(f));
                    }
                    break;
                case State.Swiping:
                    if (moved) Raise(On_Swipe, Make(f));
                    break;
            }
        }

        private void Lift(Finger f, bool canceled)
        {
            fingers.Remove(f.index);
            Gesture g = Make(f);
            if (canceled)
            {
                Raise(On_Cancel, g);
            }
            else
            {
                if (f.state == State.Swiping) Raise(On_SwipeEnd, g);
                else if (f.state == State.LongTap) Raise(On_LongTapEnd, g);
                else if (f.state == State.Pressed) Raise(On_SimpleTap, g);
            }
            Raise(On_TouchUp, g);
            if (twoFingers && fingers.Count < 2)
                EndTwoFingers();
        }

        private void UpdateTwoFingers()
        {
            if (fingers.Count < 2) return;
            List<Finger> two = new List<Finger>(fingers.Values);
            Vector2 a = two[0].position, b = two[1].position;
            Vector2 mid = (a + b) * 0.5f;
            float dist = (a - b).magnitude;
            if (!twoFingers)
            {
                // The single-finger gestures of these fingers end here; they give no tap when lifted.
                foreach (Finger f in two)
                {
                    if (f.state == State.Swiping) Raise(On_Cancel, Make(f));
                    else if (f.state == State.LongTap) Raise(On_LongTapEnd, Make(f));
                    f.state = State.TwoFingers;
                }
                twoFingers = true;
                pinched = false;
                twoStart = mid;
                twoDistance = dist;
                Raise(On_TouchStart2Fingers, MakeTwo(mid, 0f));
                return;
            }
            float delta = dist - twoDistance;
            twoDistance = dist;
            if (!enablePinch || delta == 0f) return;
            pinched = true;
            Raise(delta < 0f ? On_PinchIn : On_PinchOut, MakeTwo(mid, Mathf.Abs(delta)));
        }

        private void EndTwoFingers()
        {
            twoFingers = false;
            Vector2 pos = twoStart;
            foreach (Finger f in fingers.Values) pos = f.position;
            Raise(pinched ? On_PinchEnd : On_Cancel2Fingers, MakeTwo(pos, 0f));
        }

        private static Gesture Make(Finger f)
        {
            Vector2 d = f.position - f.start;
            SwipeDirection dir = SwipeDirection.None;
            if (d != Vector2.zero)
            {
                if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) dir = d.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
                else dir = d.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
            }
            return new Gesture { fingerIndex = f.index, startPosition = f.start, position = f.position, swipe = dir, swipeLength = d.magnitude };
        }

        private Gesture MakeTwo(Vector2 pos, float deltaPinch)
        {
            return new Gesture { fingerIndex = 0, startPosition = twoStart, position = pos, deltaPinch = deltaPinch };
        }

        private static void Raise(GestureHandler handler, Gesture g)
        {
            if (handler != null) handler(g);
        }
    }
}
