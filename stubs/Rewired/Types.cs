// Stand-ins for Rewired's small types (Unity plug-in, not in the repo): actions, joysticks, controller maps, the
// data handed to action handlers.
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Joystick }

    public class InputAction
    {
        public readonly int id;
        public readonly string name;
        internal readonly int categoryId;

        internal InputAction(int id, string name, int categoryId)
        {
            this.id = id;
            this.name = name;
            this.categoryId = categoryId;
        }
    }

    public class ActionElementMap
    {
        public int actionId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
    }

    public class ControllerMap
    {
        internal int categoryId;
        internal readonly List<ActionElementMap> maps = new List<ActionElementMap>();

        public IList<ActionElementMap> AllMaps { get { return maps.AsReadOnly(); } }
    }

    // Created only by the host (ReInput.StandInConnectJoystick).
    public class Joystick
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public string hardwareName { get; internal set; }
        internal readonly List<ControllerMap> maps = new List<ControllerMap>();
    }

    public enum UpdateLoopType { Update }

    public enum InputActionEventType { ButtonJustPressed, ButtonJustReleased, AxisActive }

    // What a Player hands the delegates added with AddInputEventDelegate: the action and its axis value.
    public struct InputActionEventData
    {
        internal float axis;

        public string actionName { get; internal set; }

        public float GetAxis()
        {
            return axis;
        }
    }
}
