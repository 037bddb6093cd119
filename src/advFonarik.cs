/*
 * Each frame moves this object to the pointer: the mouse when touch is unsupported, otherwise the
 * first touch, staying put with no touch.
 */
using UnityEngine;
using PRIRATIX;

public class advFonarik : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        myTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 v = myTransform.position;
        bool bDone = false;
        if (!gzInputManager.IsTouchSupported())
        {
            v = gzInputManager.GetMousePosition();
            bDone = true;
        }
        else
        {
            if (gzInputManager.GetTouchCount() > 0)
            {
                v = gzInputManager.GetTouch(0).position;
                bDone = true;
            }
        }

        if (bDone)
        {
            // Screen point to world through the main camera, with z set to 0.
            v = Camera.main.ScreenToWorldPoint(v);
            v.z = 0;
            myTransform.position = v;
        }
    }

    private Transform myTransform;
}
