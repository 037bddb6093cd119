// Stand-in for Rewired's ReInput (Unity plug-in, not in the repo): the players, the joysticks the host connects and
// the actions. Action states come from the host through the StandIn* calls below; they take effect at the start
// of the next frame (Engine.FrameStart), where every Player reads them and raises its input event delegates.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            internal readonly List<Player> list = new List<Player>();

            public Player GetPlayer(int playerId)
            {
                return list.Find(p => p.id == playerId);
            }

            public Player GetPlayer(string name)
            {
                return list.Find(p => p.name == name);
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }
        }

        public sealed class MappingHelper
        {
            public IEnumerable<InputAction> ActionsInCategory(int categoryId)
            {
                foreach (InputAction a in actions.Values)
                    if (a.categoryId == categoryId)
                        yield return a;
            }
        }

        // Per action: what the host holds now, whether a press is waiting for the next frame, and the frame states.
        internal sealed class ActionState
        {
            public bool held, pressQueued, current, previous;
            public float hostAxis, axis;
        }

        private static PlayerHelper _players;
        private static ControllerHelper _controllers;
        private static readonly MappingHelper _mapping = new MappingHelper();
        private static readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
        private static readonly Dictionary<string, ActionState> states = new Dictionary<string, ActionState>();

        public static PlayerHelper players { get { return _players; } }
        public static ControllerHelper controllers { get { return _controllers; } }
        public static MappingHelper mapping { get { return _mapping; } }

        static ReInput()
        {
            Clear();
            Engine.FrameStart += OnFrameStart;
            Engine.ResetStatics += Clear;
        }

        // One player (id 0, "Player0"); no joystick until the host connects one; no actions until the host names one.
        private static void Clear()
        {
            _players = new PlayerHelper();
            _players.list.Add(new Player(0, "Player0"));
            _controllers = new ControllerHelper();
            actions.Clear();
            states.Clear();
        }

        private static void OnFrameStart()
        {
            foreach (ActionState s in states.Values)
            {
                s.previous = s.current;
                s.current = s.held || s.pressQueued;
                s.pressQueued = false;
                s.axis = s.hostAxis;
            }
            foreach (KeyValuePair<string, ActionState> a in new List<KeyValuePair<string, ActionState>>(states))
                foreach (Player p in _players.list.ToArray())
                    p.RaiseEvents(a.Key, a.Value);
        }

        internal static ActionState State(string action)
        {
            ActionState s;
            states.TryGetValue(action, out s);
            return s;
        }

        internal static bool AnyPressed()
        {
            foreach (ActionState s in states.Values)
                if (s.current)
                    return true;
            return false;
        }

        private static ActionState HostState(string action)
        {
            if (!actions.ContainsKey(action))
                actions.Add(action, new InputAction(actions.Count, action, 0));
            ActionState s;
            if (!states.TryGetValue(action, out s))
            {
                s = new ActionState();
                states.Add(action, s);
            }
            return s;
        }

        // ---- Host API (stand-in only; used by example/ and tests/, never by src/) ----

        // Presses the button action by name; from the next frame GetButtonDown is true for one frame and the
        // action stays pressed until StandInRelease (a press released before that frame still counts once).
        public static void StandInPress(string action)
        {
            ActionState s = HostState(action);
            s.held = true;
            s.pressQueued = true;
        }

        public static void StandInRelease(string action)
        {
            HostState(action).held = false;
        }

        // Sets an axis action's value (-1..1) from the next frame on; it stays until set again.
        public static void StandInSetAxis(string action, float value)
        {
            HostState(action).hostAxis = value;
        }

        // Connects a joystick (ids from 0) whose map in category 0 binds each action to the named button; a player
        // selected after this (GamepadManager.SelectPlayer) takes it.
        public static void StandInConnectJoystick(string name, params (string action, string button)[] map)
        {
            var joystickMap = new ControllerMap();
            foreach (var m in map)
            {
                HostState(m.action);
                joystickMap.maps.Add(new ActionElementMap { actionId = actions[m.action].id, elementIdentifierName = m.button });
            }
            var joystick = new Joystick { id = _controllers.joysticks.Count, name = name, hardwareName = name };
            joystick.maps.Add(joystickMap);
            _controllers.joysticks.Add(joystick);
        }
    }
}
