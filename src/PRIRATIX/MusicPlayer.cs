/*
 * On Start, passes its assigned playlist to the SoundManager's music playlist handler through
 * SetMusicPlayList.
 */
using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
public class MusicPlayer : MonoBehaviour {
	public MusicPlayList PlayList;
	
	// Use this for initialization
	void Start ()
    {
	    SingletonMB<SoundManager>.Instance.MusicPlayList.SetMusicPlayList(PlayList);
	}
}

}
