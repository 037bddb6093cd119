/*
 * Creates a copy of this icon. When an object tagged ButtonCloseZoom exists, the copy is attached
 * to it at unit local scale and moved to the bottom-right corner of that object's 2D collider
 * bounds. Without the tagged object, the copy keeps its prefab placement.
 */
using PRIRATIX;

using UnityEngine;

namespace ZENNOTO
{
    public class boRewiredIcon_CloseZoom : GamepadButtonIcon
    {
        public boRewiredIcon_CloseZoom() 
        { 

        }

        public override GamepadButtonIcon Create(GamepadButtonBase button, string buttonName, bool bHold)
        {
            GamepadButtonIcon result = Instantiate(this) as GamepadButtonIcon;
            if (result)
            {
                GameObject greyZoneObj = GameObject.FindGameObjectWithTag("ButtonCloseZoom");
                if (greyZoneObj)
                {
                    result.transform.SetParent(greyZoneObj.transform, true);
                    result.transform.localScale = new Vector3(1, 1, 1);
                    Collider2D colider = greyZoneObj.GetComponent<Collider2D>();
                    if (colider)
                    {
                        result.transform.position = new Vector3(colider.bounds.max.x, colider.bounds.min.y, 0);
                    }
                }
            }

            return result;
        }
    }
}
