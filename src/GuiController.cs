using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the menu flow: windows slide vertically with iTween, a bubble effect covers each
/// transition, and one second later the next window is shown. The static isMouseLecked is set while
/// a transition runs and cleared when ShowWindow finishes. isStartedAlready chooses between going
/// straight to gameplay and opening the start menu. The music and pause buttons swap sprites, and
/// the music state is stored in PlayerPrefs.
/// </summary>
public class GuiController : MonoBehaviour {

	public GameObject gameOver;
	public GameObject gamePlay;
	public GameObject startScreen;

	public GameObject selectLevelScreen;


	public Transform timerPartC;
	public Transform timerPartR;
	public Transform timerPartRPoint;
	public TextLabel scoreTF;

	public TextLabel gameoverScoreTF;
	public TextLabel gameoverBestScoreTF;

	public Transform scoreTable;
	private Vector3 defScoreTablePos;

	public GameController gameController;

	public SpriteRenderer musicRenderer;
	public Sprite musicOn;
	public Sprite musicOff;

	private float hideY = 16;

	private bool isMusicOn = true;

	public SpriteRenderer pauseRenderer;
	public Sprite pause;
	public Sprite unpause;
	public Transform bg;

	public BubblesFX bubblesFX; 

	public static bool isMouseLecked = false;
	// Use this for initialization
	void Awake(){
		// Stretches the background horizontally by the screen aspect relative to 4:3; for example,
		// 1920x1080 gives 1440/1080, about 1.33.
		bg.localScale = new Vector3((float)Screen.width/4*3/Screen.height,1,1);
	}

	private static bool isStartedAlready =false;

	void Start () {
		iTween.Init(gameObject);
		if(isStartedAlready)
			StartCoroutine(ShowWindow(gamePlay));
		else
			Invoke("OnShowStartMenu",0.5f);

		SoundsController.instance.menuBg.Play();
		gameOver.SetActive(false);
		defScoreTablePos = scoreTable.position;

		if(PlayerPrefs.HasKey("music")==false){
			PlayerPrefs.SetInt("music",1);
		}

		isMusicOn = PlayerPrefs.GetInt("music")==1;
		musicRenderer.sprite = (isMusicOn==true)?musicOn : musicOff;
		SoundsController.instance.gameBg.volume = (isMusicOn==true)? 1 : 0;

	}
	
	// Update is called once per frame
	void Update () {
		// Escape quits only outside gameplay.
		if(gamePlay.activeSelf==false && Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	/// <summary>
	/// Brings the chosen window up from -hideY to 0 with an elastic ease while every other window
	/// slides to +hideY. After the same 1 s it deactivates the others and clears the input lock.
	/// </summary>
	IEnumerator ShowWindow(GameObject window){
		float time = 1;
		GameObject[] windows = new GameObject[]{gamePlay,startScreen, selectLevelScreen};
		foreach (GameObject item in windows) {
			if(window==item){
				window.SetActive(true);
				// Stopping any running tween before snapping the position keeps an earlier slide
				// from fighting the new one.
				iTween.Stop(window);
				window.transform.position = Vector3.up*(-hideY);
			}
			iTween.MoveTo(item, iTween.Hash("y",(window==item)?0:hideY, "time", time, "easetype", (window==item)?iTween.EaseType.easeOutElastic:iTween.EaseType.easeInCubic));
		}

		yield return new WaitForSeconds(time);

		foreach (GameObject item in windows) {
			if(window!=item){
				item.SetActive(false);
			}
		}
		isMouseLecked = false;
	}



	private void OnShowStartMenu(){
		isMouseLecked = true;
		bubblesFX.StartFX();
		Invoke("ShowStartMenu",1);
	}

	private void ShowStartMenu(){
		StartCoroutine(ShowWindow(startScreen));
	}

	private void OnShowLevels(){
		AdmobManager.instance.ShowRequetedInterstita();
		isMouseLecked = true;
		bubblesFX.StartFX();
		Invoke("ShowSelectLevels",1);
	}

	private void ShowSelectLevels(){
		StartCoroutine(ShowWindow(selectLevelScreen));
	}

	public void ShakeScore(){
		scoreTable.transform.position = defScoreTablePos+Vector3.up*0.05f;
		iTween.MoveTo(scoreTable.gameObject,iTween.Hash("y",defScoreTablePos.y,"time",0.3f,"easetype",iTween.EaseType.easeOutBounce));
	}
	public void SetScore(int val){
		scoreTF.SetText(val.ToString());
	}

	public void ShowGameOver(){
		gameOver.SetActive(true);
		gamePlay.SetActive(false);
		startScreen.SetActive(false);
	}

	private void OnEasyStart(){

		gameController.levelDifficulty = GameController.Difficulty.EASY;
		OnPlay();
	}
	private void OnNormalStart(){

		gameController.levelDifficulty = GameController.Difficulty.NORMAL;
		OnPlay();
	}
	private void OnHardStart(){

		gameController.levelDifficulty = GameController.Difficulty.HARD;
		OnPlay();
	}

	/// <summary>
	/// All three difficulty buttons end here; the game window appears after the one-second bubble
	/// cover.
	/// </summary>
	private void OnPlay(){
		isMouseLecked = true;
		bubblesFX.StartFX();
		Invoke("ShowGame",1);
	}

	private void ShowGame(){
		SoundsController.instance.menuBg.Stop();
		gameOver.SetActive(false);
		StartCoroutine(ShowWindow(gamePlay));
		// StartGame runs 0.1 s after the window starts sliding in, and its own InitLevel follows a
		// second later.
		gameController.Invoke("StartGame",0.1F);
		SoundsController.instance.gameBg.Play();
	}

	private void OnShowLiderBoard(){
	}
	
	public void OnPause(bool isPaesed){
		AdmobManager.instance.ShowRequetedInterstita();
		pauseRenderer.sprite = (isPaesed==false)?pause:unpause;
	}
	
	/// <summary>
	/// Turning music off only zeroes gameBg's volume; the setting is stored as 1 or 0 under 'music'
	/// and restored in Start.
	/// </summary>
	private void OnMusicOnOff(){
		isMusicOn = !isMusicOn;

		musicRenderer.sprite = (isMusicOn==true)?musicOn : musicOff;

		PlayerPrefs.SetInt("music",(isMusicOn==true)? 1 : 0);

		SoundsController.instance.gameBg.volume = (isMusicOn==true)? 1 : 0;
	}
	private void OnShowRate(){
		string url = "https://play.google.com/store/apps/details?id=com.Welrafen.FishingForChildren";
		Application.OpenURL(url);
	}
}
