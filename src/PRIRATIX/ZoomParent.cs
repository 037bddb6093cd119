/*
 * Switches zooming and dragging on and off with this object. Each enable resets the local position
 * to (640, 360, 0) and the scale to one, then enables the required ZoomableScreen and
 * MovableScreen. Disable turns both off.
 */
using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
    // Префаб позволяющий зуммировать свое содержимое. 
    [RequireComponent(typeof(MovableScreen))]
    [RequireComponent(typeof(ZoomableScreen))]
    public class ZoomParent : MonoBehaviour
    {
        ZoomableScreen MyZoomableScreen;
        MovableScreen MyMovableScreen;

        void Awake()
        {
            MyZoomableScreen = gameObject.GetComponent<ZoomableScreen>();
            MyMovableScreen = gameObject.GetComponent<MovableScreen>();
        }

        // Use this for initialization
        void Start()
        {
        }

        void OnEnable()
        {
            // Из-за того, что трансформы вкладываемого объекта можно неправильно выставить, обнуляем трансформы ровно после инстанцирования
            transform.localPosition = new Vector3(640f, 360f, 0);
            // The position and scale are reset on every enable, not just the first, so any pan or
            // zoom left from a previous use is discarded.
            transform.localScale = Vector3.one;

            if (MyZoomableScreen == null)
            {
                MyZoomableScreen = gameObject.GetComponent<ZoomableScreen>();
            }

            if (MyMovableScreen == null)
            {
                MyMovableScreen = gameObject.GetComponent<MovableScreen>();
            }

            // Enabling MovableScreen runs its OnEnable, which attaches its drag and zoom handlers
            // again. Disabling it in OnDisable detaches them.
            MyZoomableScreen.enabled = true;
            MyMovableScreen.enabled = true;
        }

        void OnDisable()
        {
            MyZoomableScreen.enabled = false;
            MyMovableScreen.enabled = false;
        }
    }
}
