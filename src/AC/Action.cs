// The base of every action an ActionList runs: Run does the work, End names the action to run next.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class Action : ScriptableObject
    {
        /// <summary>
        /// What Run is given: the ActionList that is running the action.
        /// </summary>
        public class ActionParams
        {
            public ActionList ActionList;

            public ActionParams(ActionList actionList)
            {
                ActionList = actionList;
            }
        }

        public bool isDisplayed;
        public string title;
        public int numSockets = 1;
        public bool isRunning;
        public float defaultPauseTime = 0.1f;
        public Rect nodeRect = new Rect(0f, 0f, 300f, 60f);

        /// <summary>
        /// Returns the seconds to wait before Run is called again, 0 when the action is done.
        /// </summary>
        public virtual float Run(ActionParams param)
        {
            return 0f;
        }

        /// <summary>
        /// Returns the index in actions of the action to run next, -1 to stop the list; by
        /// default the one after this, or -1 after the last.
        /// </summary>
        public virtual int End(List<Action> actions)
        {
            int next = actions.IndexOf(this) + 1;
            return next < actions.Count ? next : -1;
        }
    }
}
