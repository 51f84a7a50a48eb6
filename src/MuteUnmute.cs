using UnityEngine;

/// <summary>
/// Toggles global mute, stored under 'mute' as 1 for muted or 0, and shows the matching sprite and
/// button animation: 'DanceBtn' when sound is on, 'stop' when muted.
/// </summary>
public class MuteUnmute : MonoBehaviour {

	public Sprite mute;
	public Sprite unmute;
	public SpriteRenderer muteBtn;

	public Animator animator;

	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("mute")){
			muteBtn.sprite = (PlayerPrefs.GetInt("mute")==1)? unmute:mute;
			SoundsController.instance.Mute(PlayerPrefs.GetInt("mute")==1);
			if(PlayerPrefs.GetInt("mute")==0){
				animator.Play("DanceBtn");
			}else{
				animator.Play("stop");
			}
		}
	}
	
	private void OnMuteUnmute(){
		// A missing key counts as unmuted, so the first tap mutes.
		if(PlayerPrefs.HasKey("mute") && PlayerPrefs.GetInt("mute")==1){
			PlayerPrefs.SetInt("mute",0);
			muteBtn.sprite = mute;
			SoundsController.instance.Mute(false);
			animator.Play("DanceBtn");
		}else{
			PlayerPrefs.SetInt("mute",1);
			muteBtn.sprite = unmute;
			SoundsController.instance.Mute(true);
			animator.Play("stop");
		}
	}
	/// <summary>
	/// Refreshes the visuals on re-enable but, unlike Start, does not call Mute.
	/// </summary>
	void OnEnable(){
		if(PlayerPrefs.HasKey("mute")){
			muteBtn.sprite = (PlayerPrefs.GetInt("mute")==1)? unmute:mute;
			if(PlayerPrefs.GetInt("mute")==0){
				animator.Play("DanceBtn");
			}else{
				animator.Play("stop");
			}
		}	
	}
}
