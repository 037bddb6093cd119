using UnityEngine;
using Minigames;
using PRIRATIX;

public class GateLettersMinigame : MonoBehaviour {

	private GameObject backTutorial;

	// Use this for initialization
	void Start () {
		backTutorial = GameObject.FindGameObjectWithTag("BgTutorial");
		if (backTutorial)	backTutorial.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		backTutorial = GameObject.FindGameObjectWithTag("BgTutorial");
		if (backTutorial)	backTutorial.SetActive(false);
	}
}
