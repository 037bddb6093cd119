// Stand-in for Rewired's Player (Unity plug-in, not in the repo): reads the action states the host sets through
// ReInput.StandIn*; keeps the controllers assigned to it and raises the input event delegates added to it at the
// start of each frame (ReInput.OnFrameStart): a press, a release, and an axis that is not 0 (a pressed button's is 1).
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        public sealed class ControllerHelper
        {
            public sealed class MapHelper
            {
                private readonly ControllerHelper owner;
                internal MapHelper(ControllerHelper owner) { this.owner = owner; }

                // The first map in the category and layout on the assigned controller of that type and id.
                public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, int categoryId)
                {
                    foreach (Joystick j in owner.joysticks)
                    {
                        if (controllerType != ControllerType.Joystick || j.id != controllerId)
                            continue;
                        foreach (ControllerMap m in j.maps)
                            if (m.categoryId == categoryId)
                                return m;
                    }
                    return null;
                }
            }

            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public readonly MapHelper maps;

            internal ControllerHelper() { maps = new MapHelper(this); }

            public void AddController(Joystick joystick, bool removeFromOtherPlayers)
            {
                if (joystick == null || joysticks.Contains(joystick))
                    return;
                if (removeFromOtherPlayers)
                    foreach (Player p in ReInput.players.list)
                        p.controllers.joysticks.Remove(joystick);
                joysticks.Add(joystick);
            }
        }

        public readonly int id;
        public readonly string name;
        public readonly ControllerHelper controllers = new ControllerHelper();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        private sealed class InputEventHandler
        {
            public Action<InputActionEventData> callback;
            public InputActionEventType type;
        }

        private readonly List<InputEventHandler> handlers = new List<InputEventHandler>();

        // Called for every action with an event of this type (the update loop is always Update here).
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType)
        {
            handlers.Add(new InputEventHandler { callback = callback, type = eventType });
        }

        // Removes every registration of the callback.
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            handlers.RemoveAll(h => h.callback == callback);
        }

        internal void RaiseEvents(string actionName, ReInput.ActionState s)
        {
            float axis = GetAxis(actionName);
            foreach (InputEventHandler h in handlers.ToArray())
            {
                bool fire = h.type == InputActionEventType.ButtonJustPressed ? s.current && !s.previous
                          : h.type == InputActionEventType.ButtonJustReleased ? !s.current && s.previous
                          : axis != 0f;
                if (fire)
                    h.callback(new InputActionEventData { actionName = actionName, axis = axis });
            }
        }

        public bool GetButtonDown(string actionName)
        {
            ReInput.ActionState s = ReInput.State(actionName);
            return s != null && s.current && !s.previous;
        }

        // The axis value the host set, or 1 while the action is pressed as a button.
        public float GetAxis(string actionName)
        {
            ReInput.ActionState s = ReInput.State(actionName);
            if (s == null) return 0f;
            if (s.axis != 0f) return s.axis;
            return s.current ? 1f : 0f;
        }

        public bool GetAnyButton()
        {
            return ReInput.AnyPressed();
        }
    }
}
