using UnityEngine;

/// <summary>
/// Landing net; its animation event calls OnGotFish.
/// </summary>
public class Sachok : MonoBehaviour {

	public Animator anim;
	// Use this for initialization
	void Start () {
	
	}

	private void OnGotFish(){
		GameController.instance.OnGotFishOnAnimation();
	}
}
