/*
 * Flips the arrow 180° about X when any docking pane starts opening, and back when one starts
 * closing; the pane also calls these directly.
 */
using UnityEngine;

public class advDockingPaneArrow : MonoBehaviour 
{
	void OnEnable()
	{
		Adv.advDockingPane.OnOpenStart += OpenStart;
		Adv.advDockingPane.OnCloseStart += CloseStart;
	}


	void OnDisable()
	{
		Adv.advDockingPane.OnOpenStart -= OpenStart;
		Adv.advDockingPane.OnCloseStart -= CloseStart;

	}

	public void CloseStart()
	{
		gameObject.transform.localEulerAngles = new Vector3(0,0,0);
	}


	public void OpenStart()
	{
		gameObject.transform.localEulerAngles = new Vector3(180f,0,0);
	}
}
