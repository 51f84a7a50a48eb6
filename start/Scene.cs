// The start's scene: builds what the Unity scene file would, from the real scripts of src/, with every field that
// they read wired and blank placeholders for the art. The tests build the same scene through it.
using System.Linq;
using UnityEngine;

public static class Scene {

	/// <summary>
	/// Length of one simulated frame in seconds; Wait divides by it to get a number of Engine.Step
	/// calls, so one second is 50 steps.
	/// </summary>
	public const float Frame = 0.02f;

	/// <summary>
	/// The parent is set before the position, so x and y are offsets from the parent: a child at
	/// (1, 0) under a parent at (2, 3) ends up at world (3, 3).
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() {
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static SpriteRenderer Art(GameObject go, string sprite) {
		var renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite(sprite);
		return renderer;
	}

	static void Box(GameObject go, float width, float height) {
		// The box is centred on the object and measured in world units times its local scale, so a
		// 1.2 by 1.2 box takes taps up to 0.6 either way.
		go.AddComponent<Collider2D>().size = new Vector2(width, height);
	}

	/// <summary>A SimpleButton that sends message to target (to itself when target is null).</summary>
	static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message) {
		var go = Obj(name, parent, x, y);
		Art(go, name);
		Box(go, 1.2f, 1.2f);
		var button = go.AddComponent<SimpleButton>();
		// With no target the button messages its own object, which is how the mute and ads buttons
		// reach the MuteUnmute and InAppAndroid scripts added to that object after Button returns.
		button.messageTarget = target ?? go;
		button.message = message;
		return go;
	}

	static TextLabel Label(string name, GameObject parent, float x, float y) {
		var label = Add<TextLabel>(name, parent, x, y);
		// Ten sprites, each 50 wide instead of the default 100, the one at index d named after
		// digit d.
		label.fontSprites = Enumerable.Range(0, 10).Select(d => new Sprite(d.ToString(), 50)).ToArray();
		return label;
	}

	public static void Build() {
		Add<Camera>("camera").transform.position = new Vector3(0, 0, -10);
		// The screen's top-left corner in world units, from the Screen size at build time: the
		// camera sees 10 units of height, so y is 5 and x is -5 × width / height, about -6.67 at
		// 1024 by 768.
		var corner = Obj("corner", null, -5f * Screen.width / Screen.height, 5);

		var sounds = Add<SoundsController>("sounds");
		foreach (var name in new[] { "click", "gotFish", "wrongFish", "menuBg", "gameBg", "duck" }) {
			var source = Add<AudioSource>(name, sounds.gameObject);
			// Reflection stores each source in the SoundsController field of the same name, so
			// every string here must name a public field there, or GetField gives null and the
			// call throws.
			typeof(SoundsController).GetField(name).SetValue(sounds, source);
			// Only gotFish and wrongFish get three clips to pick from; the played clip shows in
			// the printed line, such as gotFish2.
			if (name.EndsWith("Fish"))
				source.gameObject.AddComponent<RandomSound>().clips = new[] { new AudioClip(name + "1"), new AudioClip(name + "2"), new AudioClip(name + "3") };
		}
		Add<AdmobManager>("admob");
		var menu = Add<MenuController>("menu");
		menu.bg = Art(Obj("background", menu.gameObject), "background").transform;

		var gui = Add<GuiController>("gui");
		var game = Add<GameController>("game");
		gui.gameController = game;
		game.guiController = gui;
		gui.bg = Art(Obj("bg", gui.gameObject), "bg").transform;

		var fx = gui.bubblesFX = Add<BubblesFX>("bubbles");
		fx.leftSide = Obj("left", fx.gameObject, -7, -6).transform;
		fx.rightSide = Obj("right", fx.gameObject, 7, -6).transform;
		var bubble = fx.bubblePrefab = Obj("bubble");
		bubble.isPrefab = true;
		Art(bubble, "bubble");
		bubble.AddComponent<BubbleFXBulb>();
		// A negative gravity scale makes Engine.Step lift the bubble: its velocity gains 9.81 ×
		// 0.5 = 4.905 units per second upward every second.
		bubble.AddComponent<Rigidbody2D>().gravityScale = -0.5f;
		var water = Add<BgBobblesFX>("water");
		water.bubblesFX = Add<ParticleEmitter>("fingerBubbles", water.gameObject);

		var start = gui.startScreen = Obj("startScreen");
		var levels = gui.selectLevelScreen = Obj("selectLevelScreen");
		var play = gui.gamePlay = Obj("gamePlay");
		var over = gui.gameOver = Obj("gameOver");
		// Engine.Step does not wake the scripts under a screen that is off, so those scripts get
		// Awake and Start only after the game turns their screen on.
		start.SetActive(false);
		levels.SetActive(false);
		play.SetActive(false);

		Button("levels", start, 0, 0, gui.gameObject, "OnShowLevels");
		gui.musicRenderer = Button("music", start, -4, -3.5f, gui.gameObject, "OnMusicOnOff").GetComponent<SpriteRenderer>();
		gui.musicRenderer.sprite = gui.musicOn = new Sprite("musicOn");
		gui.musicOff = new Sprite("musicOff");
		Button("rate", start, 4, -3.5f, gui.gameObject, "OnShowRate");
		// The mute sprite is the one Art named after the button, "mute"; the tests read these
		// sprite names back.
		var mute = Button("mute", start, -2, -3.5f, null, "OnMuteUnmute").AddComponent<MuteUnmute>();
		mute.muteBtn = mute.GetComponent<SpriteRenderer>();
		mute.mute = mute.muteBtn.sprite;
		mute.unmute = new Sprite("unmute");
		mute.animator = mute.gameObject.AddComponent<Animator>();
		var ads = Button("ads", start, 2, -3.5f, null, "OnPurchuseNoAds").AddComponent<InAppAndroid>();
		ads.adsBtn = ads.gameObject;
		ads.adsBtnRenderer = ads.GetComponent<SpriteRenderer>();
		ads.defBtn = ads.adsBtnRenderer.sprite;
		ads.loadingBtn = new Sprite("loading");

		Button("easy", levels, -3, 0, gui.gameObject, "OnEasyStart");
		Button("normal", levels, 0, 0, gui.gameObject, "OnNormalStart");
		Button("hard", levels, 3, 0, gui.gameObject, "OnHardStart");

		gui.scoreTable = Obj("scoreTable", play, 0, 4.2f).transform;
		gui.scoreTF = Label("score", gui.scoreTable.gameObject, 0, 0);
		gui.pauseRenderer = Button("pause", play, 6, 4.2f, game.gameObject, "OnPause").GetComponent<SpriteRenderer>();
		gui.pause = gui.pauseRenderer.sprite;
		gui.unpause = new Sprite("unpause");
		Button("end", play, 6, -4.2f, game.gameObject, "GameOver");
		// Two rows of three: i % 3 - 1 gives columns -1, 0 and 1 times 3.5, the first three at y
		// 1.6 and the rest at -1.6, so hard5 (i = 4) is at (0, -1.6).
		game.hardPositions = Enumerable.Range(0, 6).Select(i => Obj("hard" + (i + 1), play, (i % 3 - 1) * 3.5f, i < 3 ? 1.6f : -1.6f).transform).ToArray();
		var target = Add<AlignOnStart>("targetRect", play);
		target.centerTarget = corner.transform;
		target.offset = new Vector2(1.3f, -1);
		game.targetRect = target.transform;
		// The net sits under an empty object inside gamePlay, so it shows and hides with that
		// screen.
		game.sachok = Add<Sachok>("sachok", Obj("net", play));
		Art(game.sachok.gameObject, "sachok");
		game.sachok.anim = game.sachok.gameObject.AddComponent<Animator>();
		// Half a second after the net's animator plays "start", the engine sends OnGotFish to the
		// net's object.
		game.sachok.anim.events.Add(("start", 0.5f, "OnGotFish"));
		game.fishesPrefab = new GameObject[8];
		for (int i = 0; i < 8; i++) {
			// Each prefab is named after its FishType, so a tap by name picks the fish of that
			// type.
			var fish = Add<Fish>(((Fish.FishType)i).ToString());
			fish.gameObject.isPrefab = true;
			fish.type = (Fish.FishType)i;
			Art(fish.gameObject, fish.type.ToString());
			Box(fish.gameObject, 3, 2);
			fish.bubblesFX = Add<ParticleEmitter>("fishBubbles", fish.gameObject);
			game.fishesPrefab[i] = fish.gameObject;
		}

		gui.gameoverScoreTF = Label("gameoverScore", over, 0, 1);
		gui.gameoverBestScoreTF = Label("bestScore", over, 0, -1);
		// Same message as the start screen's levels button, so a finished game goes straight back
		// to the level choice.
		Button("again", over, 0, -3, gui.gameObject, "OnShowLevels");
	}

	/// <summary>iTween's sample scene: one object with SampleInfo.</summary>
	public static void BuildSample() {
		Add<SampleInfo>("sample");
	}

	public static void Wait(float seconds) {
		// Seconds are rounded to whole frames, with at least one step: 0.06 gives 3 steps, 2.1
		// gives 105, and 0 or 0.001 still give 1.
		for (int i = 0; i < System.Math.Max(1, (int)System.Math.Round(seconds / Frame)); i++) Engine.Step(Frame);
	}

	/// <summary>The first active object of that name, parents before children.</summary>
	public static GameObject Find(string name) {
		// Engine.Scene leaves out prefabs and destroyed objects, and the activity check skips
		// anything on a hidden screen, so a name found only there gives null.
		return Engine.Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	/// <summary>Presses and releases a finger on the object's spot on the screen; false when none is active.</summary>
	public static bool Tap(string name) {
		var go = Find(name);
		if (go == null) return false;
		// The tap goes through the same screen-pixel hit test as a finger. Each call gets its own
		// frame because Engine.Step clears the press and release flags at its end, and releasing
		// on the same spot adds OnMouseUpAsButton to OnMouseUp.
		var at = Camera.main.WorldToScreenPoint(go.transform.position);
		Engine.Press(at.x, at.y);
		Wait(Frame);
		Engine.Release(at.x, at.y);
		Wait(Frame);
		return true;
	}
}
