using UnityEngine;

/// <summary>
/// Places the object at the target's world position plus offset, written into localPosition.
/// </summary>
public class AlignOnStart : MonoBehaviour {

	public Transform centerTarget;
	public Vector2 offset;
	public bool isDebug = false;
	
	// Use this for initialization
	void Start () {
		transform.localPosition = centerTarget.position+(Vector3)offset;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
