/*
 * Sets the color of the UIWidget on this GameObject to pure red, green or blue on request.
 */
using UnityEngine;

public class ColoredSprite : MonoBehaviour{

	public void MakeItRed() {
		GetComponent<UIWidget>().color = Color.red;
	}
	
	public void MakeItGreen() {
		GetComponent<UIWidget>().color = Color.green;
	}
	
	public void MakeItBlue() {
		GetComponent<UIWidget>().color = Color.blue;
	}
}
