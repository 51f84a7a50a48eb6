/*
 * Makes an object act as a pressable button: it sinks on press, returns on release, and a release
 * over it sends the configured message to a target and plays a click.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour {
	
	public GameObject messageTarget;
	public string message;
	public static bool isSimpleButtonPressed;
	public bool isLocked;
	
	public bool includeSender;
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseUp()
	{
		Invoke("ClearState",0.03f);
		if(isLocked)
			return;
		
		transform.localPosition=prevPosition;
		
	}
	
	void OnMouseUpAsButton()
	{	
		
		
		
		// This runs before the lock check, so the shared pressed flag is cleared after a short
		// delay even on a locked button.
		Invoke("ClearState",0.03f);
		
		
		if(isLocked)
			return;
		
		transform.localPosition=prevPosition;
			
		if(messageTarget!=null && message!=string.Empty && !GuiController.isMouseLecked)
		{
			if(!includeSender)
				messageTarget.SendMessage(message);
			else
				messageTarget.SendMessage(message,gameObject);
		}
		
		if (SoundsController.instance)
			SoundsController.instance.click.Play();
	}
	
	Vector3 prevPosition;
	void OnMouseDown()
	{
		isSimpleButtonPressed=true;
		
		if(isLocked)
			return;
		
		// Saved so both mouse-up handlers can undo the 0.1 downward offset exactly.
		prevPosition=transform.localPosition;
		transform.localPosition-=Vector3.up*0.1f;
		
	
	}
	void ClearState()
	{
		isSimpleButtonPressed=false;
	}
	
	
	void Unfreez()
	{
		print("Unfreez");
		isLocked=false;		
	}
}
