using UnityEngine;

/// <summary>
/// Bubble that wobbles sideways and removes itself once it rises above y 6.5.
/// </summary>
public class BubbleFXBulb : MonoBehaviour {

	private Transform tr;

	// Use this for initialization
	void Start () {
		tr = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Adds a sine push each frame, so the sideways drift swings at about 1.6 cycles per
		// second.
		rigidbody2D.velocity += Vector2.right*Mathf.Sin(Time.time*10)*0.1f;
		if(tr.position.y>6.5f){
			Destroy(gameObject);
		}
	}
}
