using UnityEngine;

/// <summary>
/// Runs the matching game. Each round shows a target fish in targetRect and slides candidate fish
/// in from the right, then checks taps against the target's type. A correct tap scores, shows the
/// Sachok net at the fish and schedules the next round 1.3 s later; a wrong tap shakes the fish.
/// Fish and Sachok call back through the static instance.
/// </summary>
public class GameController : MonoBehaviour {

	public Transform[] hardPositions;

	public int score = 0;
	public GuiController guiController;

	public enum Difficulty{
		EASY,
		NORMAL,
		HARD
	}
	private bool isGameStarted = false;
	public GameObject[] fishesPrefab;

	public static GameController instance;

	public Difficulty levelDifficulty = Difficulty.EASY;

	public Transform targetRect;

	public Sachok sachok;

	private int gamesCounter = 0;
	private bool isGameReady = false;

	private GameObject fishConteiner;

	private Fish.FishType targetType;

	private float totalTime = 5f;
	private float plusTime = 0.03f;
	private float curTimeVal = 1f;

	public GameObject targetFish;
	private Transform correctFish;

	private bool isGameOver =true;
	private bool isPaused = false;

	void Awake(){
		instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}


	// Use this for initialization
	void Start () {
		sachok.gameObject.SetActive(false);
		guiController.SetScore(score);
		if(PlayerPrefs.HasKey("score")==false){
			PlayerPrefs.SetInt("score",0);
		}
	}

	public void StartGame(){
		isGameOver =false;
		isGameReady =true;
		isGameStarted =false;
		score = 0;
		guiController.SetScore(score);
		curTimeVal = 1f;
		Invoke("InitLevel", 1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(isGameReady==false)return;
	}

	void InitLevel(){
		gamesCounter++;
		sachok.gameObject.SetActive(false);

		// On every round after the first, old candidates other than the previous target are
		// unparented, so destroying the container leaves them alive to slide out on their own.
		if(fishConteiner!=null){

			foreach(Fish fish in fishConteiner.GetComponentsInChildren<Fish>()){
				if(targetFish!=fish.gameObject){
					fish.transform.parent = null;
					fish.MoveOut();
				}
			}

			Destroy(fishConteiner.gameObject);
			// Because shuffling only happens after the first round, round one uses the inspector
			// order of fishesPrefab.
			ShuffleFishArray();
		}
		// The last caught fish may have been moved under the net, outside the container, so it is
		// destroyed separately.
		if(correctFish!=null){
			print("Destroy(targetFish)");
			Destroy(correctFish.gameObject);
		}
		fishConteiner = new GameObject("Fishes");
			fishConteiner.transform.parent = guiController.gamePlay.transform;

		if( levelDifficulty == Difficulty.EASY ){

			// The target comes from the same first two prefabs that are spawned below, so one
			// candidate shares its prefab.
			targetFish = Instantiate(fishesPrefab[Random.Range(0,2)]) as GameObject;
			
			float step = 3.7f;
			for(int i=0;i<2;i++){
				// Fish start 15 units to the right of their resting x and tween in 0.1 s apart;
				// with step 3.7 they rest at x = -1.85 and 1.85.
				GameObject go = Instantiate(fishesPrefab[i], new Vector3(15-step+i*step,0,0),new Quaternion(0,0,0,0)) as GameObject;
				go.transform.parent = fishConteiner.transform;
				go.GetComponent<Fish>().defPos = new Vector3(-step*0.5f+i*step,0,0);
				iTween.MoveTo(go, iTween.Hash("x",-step*0.5f+i*step, "time", 1f, "easetype", iTween.EaseType.easeOutSine,"delay",0.3F+i*0.1f));
			}
		}else if(  levelDifficulty == Difficulty.NORMAL  ){

			targetFish = Instantiate(fishesPrefab[Random.Range(0,4)]) as GameObject;
			
			float step = 3.7f;
			for(int i=0;i<4;i++){
				// i*step%(step*2) gives 0, 3.7, 0, 3.7 for i = 0..3, and the row sign comes from
				// i>1. The four fish therefore form a 2x2 grid at x = -1.85 and 1.85, with y =
				// 1.85 for the top row and -1.85 for the bottom row.
				GameObject go = Instantiate(fishesPrefab[i], new Vector3(15-step*0.5f+i*step%(step*2),step*(i>1?-0.5f:0.5f),0),new Quaternion(0,0,0,0)) as GameObject;
					go.transform.parent = fishConteiner.transform;
					go.GetComponent<Fish>().defPos = new Vector3(-step*0.5f+i*step%(step*2),step*(i>1?-0.5f:0.5f),0);
					iTween.MoveTo(go, iTween.Hash("x",-step*0.5f+i*step%(step*2), "time", 1f, "easetype", iTween.EaseType.easeOutSine,"delay",0.3F+i*0.1f));
			}
		}else{
			//HARD

			targetFish = Instantiate(fishesPrefab[Random.Range(0,hardPositions.Length)]) as GameObject;
			
			// HARD needs at least as many prefabs as hardPositions; each fish rests at its
			// marker's world position.
			for(int i=0;i<hardPositions.Length;i++){ 
				GameObject go = Instantiate(fishesPrefab[i], new Vector3(15+hardPositions[i].transform.position.x,hardPositions[i].transform.position.y,0),new Quaternion(0,0,0,0)) as GameObject;
				go.transform.parent = fishConteiner.transform;
				go.GetComponent<Fish>().defPos = new Vector3(hardPositions[i].transform.position.x,hardPositions[i].transform.position.y,0);
				go.transform.localScale = new Vector3(0.9f,0.9f,0.9f);

				iTween.MoveTo(go, iTween.Hash("x",hardPositions[i].transform.position.x, "time", 1f, "easetype", iTween.EaseType.easeOutSine,"delay",0.3F+i*0.1f));
			}
		}
		// The target copy is shrunk and parented to the container, so it is destroyed with the
		// next round instead of sliding out. It is also locked, so tapping it never counts.
		targetFish.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		targetFish.transform.parent = fishConteiner.transform;
		targetFish.transform.position = targetRect.position;

		targetType = targetFish.GetComponent<Fish>().type;
		
		targetFish.GetComponent<Fish>().isTouchesLocked = true;
		isGameReady = true;


	}

	public void OnGotFishOnAnimation(){
		correctFish.parent = sachok.transform;
	}
	public void OnGotFish(Fish fish){


		if(fish.type == targetType){
			print("correct");
			fish.isTouchesLocked = true;
			fish.OnCorrect();
			correctFish = fish.transform;
			score++;
			guiController.SetScore(score);
			guiController.ShakeScore();
			correctFish.GetComponent<SpriteRenderer>().sortingOrder = 10;

			sachok.gameObject.SetActive(true);
			sachok.transform.parent.position = fish.transform.position;
			sachok.anim.Play("start");

			// Locking the fish stops a second tap on it from scoring again before InitLevel
			// rebuilds the round.
			isGameReady = false;
			Invoke("InitLevel",1.3f);

			SoundsController.instance.gotFish.gameObject.SendMessage("OnChange");
			SoundsController.instance.duck.Play();
			SoundsController.instance.gotFish.Play();
		}else{
			print("Faild");
			fish.OnWrong();
			SoundsController.instance.wrongFish.gameObject.SendMessage("OnChange");
			SoundsController.instance.wrongFish.Play();
		}	
	}


	private void ShuffleFishArray(){
		for(int i=0;i<fishesPrefab.Length;i++){
			int rnd = Random.Range(0,fishesPrefab.Length);

			GameObject t1 = fishesPrefab[rnd];

			fishesPrefab[rnd] = fishesPrefab[i];
			fishesPrefab[i] = t1;
		}
	}

	private void GameOver(){
		guiController.ShowGameOver();
		guiController.gameoverScoreTF.SetText(score.ToString());
		
		// The best score under 'score' is created as 0 in Start and is only ever raised here.
		if(PlayerPrefs.GetInt("score")<score){
			PlayerPrefs.SetInt("score",score);
		}
		guiController.gameoverBestScoreTF.SetText(PlayerPrefs.GetInt("score").ToString());
		isGameOver =true;
	}

	private void OnPause(){
		isPaused = !isPaused;
		guiController.OnPause(isPaused);
	}
}
