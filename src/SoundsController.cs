/*
 * Holds the game's audio sources and exposes the last-awakened instance statically; muting sets
 * the global listener volume to 0 or 1.
 */
using UnityEngine;

public class SoundsController : MonoBehaviour {
	public AudioSource click;
	public AudioSource gotFish;
	public AudioSource wrongFish;
	public AudioSource menuBg;
	public AudioSource gameBg;
	public AudioSource duck;
	
	public static SoundsController instance;
	
	void Awake ()
	{
		instance=this; 
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void StopMain()
	{
	}
	
	public void Mute(bool isMuted)
	{
		AudioListener.volume=isMuted?0:1;
	}
	
}
