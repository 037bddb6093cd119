/*
 * Starts a bezier movement and pauses it, then sets the tween's position from the horizontal mouse
 * position every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SWS;
using DG.Tweening;

public class TestMoon : MonoBehaviour {
    public bezierMove move;

	void Start () {
        move.StartMove();
        move.Pause(0f);
	}

    IEnumerator MoveCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
            Vector3 pos = Input.mousePosition;
            float t = pos.x / 100f;
            move.tween.Goto(t);
        }
    }
    
    void Update ()
    {
        // The pointer's x divided by 100 becomes the tween position, so x = 250 jumps to 2.5.
        Vector3 pos = Input.mousePosition;
        float t = pos.x / 100f;
            move.tween.Goto(t);
    }
}
