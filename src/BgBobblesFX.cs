/*
 * Emits bubbles from a particle emitter that follows the pointer while the left button or touch is
 * held, and stays idle while any fish is pressed.
 */
using UnityEngine;

public class BgBobblesFX : MonoBehaviour {

	public ParticleEmitter bubblesFX;

	private float camDist;
	private bool isPressed =false;

	// Use this for initialization
	void Start () {
		// Depth passed to ScreenToWorldPoint, so the emitter lands in the plane of this object.
		camDist = Vector3.Distance(Camera.main.transform.position, transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		if(Fish.isFishPressed==true)return;

		if(Input.GetMouseButtonDown(0)==true){
			bubblesFX.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y, camDist));
			bubblesFX.emit = true;
			isPressed = true;
		}else if(Input.GetMouseButtonUp(0)==true){
			bubblesFX.emit = false;
			isPressed =false;
		}
		if(isPressed==true){
			bubblesFX.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y, camDist));
		}
	}
}
