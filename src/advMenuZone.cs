/*
 * Registers this object as a gesture-disabled zone while enabled, unregistering on disable.
 */
using UnityEngine;

public class advMenuZone : MonoBehaviour
{	
 	void OnEnable () {
        PRIRATIX.GestureManager.Instance.AddDisabledZone(gameObject);
	}
 	
	void OnDisable () {
        if (PRIRATIX.GestureManager.Instance)
            PRIRATIX.GestureManager.Instance.RemoveDisabledZone(gameObject);
	}
}
