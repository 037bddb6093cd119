/*
 * When the TakeDollAction action executes, finds the screen position of that action's object and
 * passes it to the gameplay menu's OnDollFinded. The position is the center of the object's 2D
 * collider, or of its 3D collider if it has no 2D one.
 */
using System;
using UnityEngine;
using PRIRATIX;
using Adv;
using I2.Loc;
using DG.Tweening;

namespace ZENNOTO
{
    public class boGateDollZoom : MonoBehaviour
    {
        public advActionMB TakeDollAction;

        private void OnEnable()
        {
            advActionsManager.OnActionExecute += OnActionExecute;
        }

        void OnDisable()
        {
            advActionsManager.OnActionExecute -= OnActionExecute;
        }

        void OnActionExecute(advAction action)
        {
            // A missing reference is logged for each executed action while enabled, not just once.
            if (TakeDollAction == null)
            {
                Debug.LogError("TakeDollAction == null");
                return;
            }
            if (action == TakeDollAction.Action)
            {
                // Stays at the world origin when no action object or collider is found, so the
                // menu still gets a point.
                Vector3 vActionWorldPos = new Vector3();
                advActionMB mb = advActionsManager.GetActionMB(action);
                if (mb != null)
                {
                    Collider2D c2d = mb.GetComponent<Collider2D>();
                    if (c2d != null)
                    {
                        vActionWorldPos = c2d.bounds.center;
                    }
                    else
                    {
                        Collider c = mb.GetComponent<Collider>();
                        if (c != null)
                        {
                            vActionWorldPos = c.bounds.center;
                        }
                    }
                }
                boGameplayMenu menu = FindObjectOfType<boGameplayMenu>();
                if (menu != null)
                {
                    menu.OnDollFinded(Camera.main.WorldToScreenPoint(vActionWorldPos));
                }
            }
        }

        void Start()
        {

        }
    }
}
