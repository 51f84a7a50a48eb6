using UnityEngine;
using System.Collections;

/// <summary>
/// A tappable fish that reports presses to GameController and plays feedback tweens: a quick squash
/// for a correct pick, a horizontal shake around defPos (set by GameController at spawn) for a
/// wrong one, and a slide off to the left before destroying itself. The static isFishPressed is
/// read by the background bubble effect, so pressing a fish suppresses it.
/// </summary>
public class Fish : MonoBehaviour {

	public FishType type;
	public bool isTouchesLocked = false;
	public ParticleEmitter bubblesFX;

	public static bool isFishPressed =false;

	public Vector3 defPos;
	private float defScale;

	public enum FishType{
		Type_1,
		Type_2,
		Type_3,
		Type_4,
		Type_5,
		Type_6,
		Type_7,
		Type_8
	}

	// Use this for initialization
	void Start () {
		defScale = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void MoveOut(){
		isTouchesLocked = true;

		iTween.MoveBy(gameObject, iTween.Hash("x", -15, "time", 1, "easetype", iTween.EaseType.easeInSine));

		// The delay is slightly longer than the 1-second tween, so the slide finishes before the
		// object is destroyed.
		Invoke("DestroyMe",1.01f);
	}

	public void OnCorrect(){
		iTween.ScaleTo(gameObject, iTween.Hash("x",defScale*0.8f, "y", defScale*0.8f,"time", 0.1f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ScaleTo(gameObject, iTween.Hash("x",defScale, "y", defScale, "time", 0.1f, "easetype", iTween.EaseType.easeInOutSine,"delay",0.11f));
	}
	public void OnWrong(){
		StartCoroutine("Shaking");
	}

	private IEnumerator Shaking(){
		if(bubblesFX!=null)bubblesFX.emit = true;
		iTween.MoveTo(gameObject, iTween.Hash("x",defPos.x-0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x",defPos.x+0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x",defPos.x-0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x",defPos.x, "time", 0.1f, "easetype", iTween.EaseType.linear));
		if(bubblesFX!=null)bubblesFX.emit = false;

	}

	private void DestroyMe(){
		Destroy(gameObject);
	}

	void OnMouseDown(){
		// Set before the lock check, so background bubbles stay off even when a locked fish, such
		// as the target icon, is pressed.
		isFishPressed = true;
		if(isTouchesLocked==true)return;
		GameController.instance.OnGotFish(this);
	}
	void OnMouseUp(){
		isFishPressed = false;
		if(isTouchesLocked==true)return;
	}
}
