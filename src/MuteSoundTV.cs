/*
 * Mutes four sound objects while the level named "Sisters_Tv_Zoom" is loaded and unmutes them when
 * that level unloads, reacting to SceneManager's load and unload events, which are subscribed in
 * Start and removed in OnDestroy.
 */
using UnityEngine;
using PRIRATIX;

public class MuteSoundTV : MonoBehaviour
{
	public GameObject Sound1;
	public GameObject Sound2;
	public GameObject Sound3;
	public GameObject Sound4;

	// Use this for initialization
	void Start ()
	{
		SceneManager.OnLevelLoad += HandleOnLevelLoad;
		SceneManager.OnLevelUnload += HandleOnLevelUnload;
	}

	void OnDestroy ()
	{
		SceneManager.OnLevelLoad -= HandleOnLevelLoad;
		SceneManager.OnLevelUnload -= HandleOnLevelUnload;
	}

	void HandleOnLevelLoad (RootObject level)
	{
		// Only this level name triggers the change, and a null level is ignored. Each Sound field
		// must carry an AudioSource, because a missing component would make the mute assignment
		// throw.
		if(level != null && level.name == "Sisters_Tv_Zoom") {
			AudioSource source1 = Sound1.GetComponent<AudioSource>();
			AudioSource source2 = Sound2.GetComponent<AudioSource>();
			AudioSource source3 = Sound3.GetComponent<AudioSource>();
			AudioSource source4 = Sound4.GetComponent<AudioSource>();

			source1.mute = true;
			source2.mute = true;
			source3.mute = true;
			source4.mute = true;
		}
	}

	void HandleOnLevelUnload (RootObject level)
	{
		if(level != null && level.name == "Sisters_Tv_Zoom") {
			AudioSource source1 = Sound1.GetComponent<AudioSource>();
			AudioSource source2 = Sound2.GetComponent<AudioSource>();
			AudioSource source3 = Sound3.GetComponent<AudioSource>();
			AudioSource source4 = Sound4.GetComponent<AudioSource>();
			
			// This sets mute to false rather than restoring earlier values, so a source that was
			// muted before the zoom opened ends up unmuted.
			source1.mute = false;
			source2.mute = false;
			source3.mute = false;
			source4.mute = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
