/*
 * When the game is not unlocked, locks the game and resets the music playlist. One frame later it
 * unlocks the game, marks the act's begin animation as not executed, shows the pay wall, unloads
 * all scenes and loads the main menu panel. In an unlocked game the component removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using ZENNOTO;
using PRIRATIX;
using UnityEngine;

public class IapDemoEnd : MonoBehaviour
{
	void Start()
	{
		if (((AndroidIapManager)SingletonMB<IapManager>.Instance.GetManager()).GameUnlocked)
		{
			Destroy(this);
			return;
		}
		
		SingletonMB<GameManager>.Instance.LockGameAll(true);
		SingletonMB<SoundManager>.Instance.MusicPlayList.ResetPlaylist();
		StartCoroutine(StartLate());
	}
	
	
	private IEnumerator StartLate()
	{
		yield return null;
		
		SingletonMB<GameManager>.Instance.LockGameAll(false);			
		boActBegin act = transform.GetComponent<boActBegin>();
		if (act && act.ActAnimationAction && act.ActAnimationAction.Action)
		{
			act.ActAnimationAction.Action.SetExecuted(false);
		}
		
		MainMenu.ShowPayWall();
		SingletonMB<SceneManager>.Instance.UnloadAllScenes(true);	
		SingletonMB<SceneManager>.Instance.LoadPanel("MainMenu");
	}
}
