using UnityEngine;

/// <summary>
/// Stretches the background for screen aspect, as GuiController does.
/// </summary>
public class MenuController : MonoBehaviour {

	public Transform bg;

	// Use this for initialization
	void Start () {
		print((float)Screen.width/4*3+"/"+Screen.height);
		bg.localScale = new Vector3((float)Screen.width/4*3/Screen.height,1,1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
