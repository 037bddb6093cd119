/*
 * On Start, resets the SoundManager's music playlist if one is set, then plays this component's
 * clip if playWhenStart is true. PlayMe reuses the object's AudioSource or adds one, assigns the
 * clip, and hands the source to SoundManager.PlayMusic with the delay, loop flag and volume.
 */
using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
public class MusicComponent : MonoBehaviour {
	
    public AudioClip music;
    public float volume =1f;
    public bool looped;
    public float delay;
    public bool playWhenStart = true;

	void Start () 
    {
	    // Unity's object truth test, so a missing or destroyed playlist object skips the reset.
	    if(SingletonMB<SoundManager>.Instance.MusicPlayList)
        {
            SingletonMB<SoundManager>.Instance.MusicPlayList.ResetPlaylist();
        }
        if(playWhenStart)
        {
            PlayMe();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void PlayMe()
    {
        // Reuses an existing AudioSource so repeated PlayMe calls do not stack up extra sources on
        // the object.
        AudioSource source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = base.gameObject.AddComponent<AudioSource>();
        }

        source.clip = music;
        SingletonMB<SoundManager>.Instance.PlayMusic(source, delay, looped, volume);
    }


}

}
