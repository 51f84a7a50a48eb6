using UnityEngine;

/// <summary>
/// Gives the AudioSource beside it one of its clips, picked at random, on each OnChange.
/// </summary>
public class RandomSound : MonoBehaviour {

	public AudioClip[] clips;

	private void OnChange(){
		GetComponent<AudioSource>().clip = clips[Random.Range(0,clips.Length)];
	}
}
