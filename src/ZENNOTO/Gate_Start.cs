/*
 * On start, sets the animator bool Act1 if the linked action has already been executed.
 */
using UnityEngine;
using Adv;
using PRIRATIX;

namespace ZENNOTO {
    public class Gate_Start: MonoBehaviour {
        public advActionMB action;
        public Animator anim;
        
        // Use this for initialization
        void Start () {
            if(action.Action.IsExecuted()) {
                anim.SetBool("Act1",true);
            }
        }
    }
}
