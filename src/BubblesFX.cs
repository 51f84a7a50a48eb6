/*
 * Spawns rows of randomly scaled, jittered bubble prefabs along the bottom for fxGenerateTime
 * seconds after StartFX is called, one row every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class BubblesFX : MonoBehaviour {

	public GameObject bubblePrefab;

	public Transform leftSide;
	public Transform rightSide;

	public float fxGenerateTime = 4;

	// Use this for initialization
	void Start () {
	}

	public void StartFX(){
		StartCoroutine("StartCreatingBulbs");
	}

	IEnumerator StartCreatingBulbs(){
		print("StartCreatingBulbs");
		float startTime = Time.time;

		// Twenty columns between the side markers; if rightSide is not to the right of leftSide,
		// the inner loop never runs.
		float step = (rightSide.position.x-leftSide.position.x)/20f;

		while(Time.time-startTime<fxGenerateTime){
			for(float i=leftSide.position.x;i<rightSide.position.x;i+=step){
				GameObject go = Instantiate(bubblePrefab, new Vector3(i+Random.Range(-step*0.5f,step*0.5f),-6+Random.Range(-step*0.5f,step*0.5f),0),new Quaternion(0,0,0,0)) as GameObject;
							go.transform.localScale = go.transform.localScale*Random.Range(0.5f,1f);
			}
			yield return new WaitForSeconds(0.1f);
		}


	}

}
