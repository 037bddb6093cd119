// A list of actions on a scene object; Interact runs them in order.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    [System.Serializable]
    public class ActionList : MonoBehaviour
    {
        public List<Action> actions = new List<Action>();

        /// <summary>
        /// Index of the action being run, -1 while the list is stopped.
        /// </summary>
        protected int nextActionNumber = -1;

        /// <summary>
        /// Runs the actions from the first: each until its Run returns 0, waiting the seconds it
        /// asks for, then the one its End names, until End gives -1; then EndCutscene.
        /// </summary>
        public void Interact()
        {
            StartCoroutine(RunActions());
        }

        private IEnumerator RunActions()
        {
            Action.ActionParams param = new Action.ActionParams(this);
            int i = 0;
            while (i >= 0 && i < actions.Count)
            {
                nextActionNumber = i;
                Action action = actions[i];
                float wait = action.Run(param);
                while (wait > 0f)
                {
                    yield return new WaitForSeconds(wait);
                    wait = action.Run(param);
                }
                i = action.End(actions);
            }
            EndCutscene();
        }

        protected virtual void EndCutscene()
        {
            nextActionNumber = -1;
        }
    }
}
