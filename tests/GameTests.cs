/*
 * Plays the game through the same scene the start builds. Each test resets the engine, builds the
 * scene, points Console output at its own log, and then steps frames, taps, keys and GUI clicks.
 * It checks object state, PlayerPrefs and the printed lines for sounds, animations, ads and
 * billing. Start and Enter reach the menu or a running round, Choices and TargetType read the
 * round, and Press and Release give the finer finger moves. Tests that call Start twice keep
 * writing to one log and, with newPrefs false, keep what the first run stored, which is how
 * restoring on a new start is checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One test for each thing the game does, each through the start's own scene; the engine's state is static, so they run one at a time.
public class GameTests {

	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// newPrefs true deletes the stored prefs first. The default 3 seconds is past the opening: the
	/// first test finds input still locked at 2 seconds and free by 2.6.
	/// </summary>
	GuiController Start(bool newPrefs = true, float seconds = 3) {
		Engine.Reset(newPrefs);
		Scene.Build();
		// Capture begins after the reset and the build, so the log holds what the game prints
		// while frames run.
		Console.SetOut(log);
		Scene.Wait(seconds);
		return GameController.instance.guiController;
	}

	/// <summary>
	/// Taps levels, waits for the level screen to come in, then taps the level and waits out the
	/// round's opening; the tests read the round only after these waits.
	/// </summary>
	static void Enter(string level) {
		Scene.Tap("levels");
		Scene.Wait(2.1f);
		Scene.Tap(level);
		Scene.Wait(4.5f);
	}

	/// <summary>
	/// The target fish is touch-locked, as the layout test checks, so Choices holds only the
	/// pickable fish, in the order they hang under gamePlay.
	/// </summary>
	static Fish[] Choices() => GameController.instance.guiController.gamePlay.GetComponentsInChildren<Fish>().Where(f => !f.isTouchesLocked).ToArray();
	static Fish.FishType TargetType() => GameController.instance.targetFish.GetComponent<Fish>().type;
	/// <summary>
	/// Every digit renderer, hidden ones included, gives its sprite name, and the sprites are named
	/// after their digits, so the label reads back as text such as "1".
	/// </summary>
	static string Text(TextLabel label) => string.Concat(label.gameObject.GetComponentsInChildren<SpriteRenderer>(true).Select(r => r.sprite.name));
	static int Count(string text, string pattern) => Regex.Matches(text, pattern).Count;

	/// <summary>
	/// Each helper steps a frame so that Engine.Step handles the press or release before the next
	/// call; releasing at Input.mousePosition lets go where the press was.
	/// </summary>
	static void Press(GameObject go, float dx = 0) {
		var at = Camera.main.WorldToScreenPoint(go.transform.position);
		Engine.Press(at.x + dx, at.y);
		Scene.Wait(Scene.Frame);
	}
	static void Release(float x, float y) {
		Engine.Release(x, y);
		Scene.Wait(Scene.Frame);
	}

	[Fact]
	public void StartScreenDropsInAfterTheBurstWithMenuMusic() {
		Engine.Reset(true);
		// A portrait screen, so the expected background scale is width × 3/4 / height = 1080 ×
		// 0.75 / 1920 ≈ 0.4219.
		Screen.width = 1080;
		Screen.height = 1920;
		Scene.Build();
		Console.SetOut(log);
		Scene.Wait(2);
		var gui = GameController.instance.guiController;
		// Two seconds in, the start screen is already on but taps are still locked; by 2.6 seconds
		// they are free and the screen has arrived at y 0.
		Assert.True(GuiController.isMouseLecked);
		Assert.True(gui.startScreen.activeSelf);
		Scene.Wait(0.6f);
		Assert.False(GuiController.isMouseLecked);
		Assert.Equal(0, gui.startScreen.transform.position.y, 3);
		Assert.False(gui.selectLevelScreen.activeSelf || gui.gamePlay.activeSelf || gui.gameOver.activeSelf);
		Assert.Matches("menuBg plays(.|\n)*StartCreatingBulbs", log.ToString());
		Assert.Equal(1080f * 3 / 4 / 1920, gui.bg.localScale.x, 4);
		Assert.Equal(1080f * 3 / 4 / 1920, Scene.Find("background").transform.localScale.x, 4);
	}

	[Fact]
	public void LevelsAsksForAnAdAndShowsTheLevelScreen() {
		var gui = Start();
		Scene.Tap("levels");
		Assert.Contains("ads: interstitial", log.ToString());
		Scene.Wait(2.1f);
		Assert.True(gui.selectLevelScreen.activeSelf);
		Assert.False(gui.startScreen.activeSelf);
		Assert.Equal(0, gui.selectLevelScreen.transform.position.y, 3);
	}

	[Theory]
	[InlineData("easy", "(-1.85, 0) (1.85, 0)")]
	[InlineData("normal", "(-1.85, 1.85) (1.85, 1.85) (-1.85, -1.85) (1.85, -1.85)")]
	[InlineData("hard", "(-3.5, 1.6) (0, 1.6) (3.5, 1.6) (-3.5, -1.6) (0, -1.6) (3.5, -1.6)")]
	public void ARoundLaysOutTheFishAndTheTarget(string level, string spots) {
		Start();
		Enter(level);
		var game = GameController.instance;
		var fish = Choices();
		// Positions print as (x, y) with at most two decimals, so the expected string fixes both
		// the spots and their order.
		Assert.Equal(spots, string.Join(" ", fish.Select(f => f.transform.position)));
		Assert.All(fish, f => Assert.Equal(level == "hard" ? 0.9f : 1, f.transform.localScale.x));
		if (level == "hard") Assert.Equal(spots, string.Join(" ", game.hardPositions.Select(h => h.position)));
		Assert.True(game.targetFish.GetComponent<Fish>().isTouchesLocked);
		// Compared as strings, so the target and its area need agree only to two decimals.
		Assert.Equal(game.targetRect.position.ToString(), game.targetFish.transform.position.ToString());
		Assert.Contains(fish, f => f.type == TargetType());
		Assert.Matches("menuBg stops(.|\n)*gameBg plays", log.ToString());
	}

	[Fact]
	public void TheRightFishIsCaughtCountedAndANewRoundFollows() {
		var gui = Start();
		Enter("easy");
		var game = GameController.instance;
		var old = Choices();
		var right = old.First(f => f.type == TargetType());
		Press(right.gameObject);
		Release(Input.mousePosition.x, Input.mousePosition.y);
		// 0.06 seconds is three frames, enough for the caught fish to have shrunk below 0.95.
		Scene.Wait(0.06f);
		Assert.True(right.transform.localScale.x < 0.95f);
		// The duck line is followed directly by the gotFish line, whose clip name ends in the
		// digit that RandomSound picked.
		Assert.Matches("duck plays\nsound: gotFish gotFish\\d plays", log.ToString());
		Assert.Equal("1", Text(gui.scoreTF));
		Scene.Wait(0.5f);
		// Half a second on, the fish hangs from the net and is back at full scale.
		Assert.Same(game.sachok.transform, right.transform.parent);
		Assert.Equal(4.2f, gui.scoreTable.position.y, 3);
		Assert.Equal(1, right.transform.localScale.x, 3);
		var other = old.First(f => f != right);
		var x = other.transform.position.x;
		Scene.Wait(1);
		// Uses UnityEngine.Object's ==, under which a destroyed object equals null.
		Assert.True(right == null);
		Assert.True(other.transform.position.x < x - 1);
		Scene.Wait(1);
		Assert.All(old, f => Assert.True(f == null));
		Assert.Equal(2, Choices().Length);
		Assert.Equal(1, game.score);
	}

	[Fact]
	public void AWrongFishShakesAndSettlesBack() {
		Start();
		Enter("normal");
		var wrong = Choices().First(f => f.type != TargetType());
		var spot = wrong.transform.position.x;
		Press(wrong.gameObject);
		Release(Input.mousePosition.x, Input.mousePosition.y);
		Assert.True(wrong.bubblesFX.emit);
		Assert.NotEqual(spot, wrong.transform.position.x);
		Scene.Wait(0.3f);
		Assert.False(wrong.bubblesFX.emit);
		Assert.Equal(spot, wrong.transform.position.x, 3);
		Assert.Matches("wrongFish wrongFish\\d plays", log.ToString());
		Assert.Equal(0, GameController.instance.score);
		Assert.Equal("0", Text(GameController.instance.guiController.scoreTF));
	}

	[Fact]
	public void TheTargetIgnoresTapsAndTheWaterBubblesFollowTheFinger() {
		Start();
		Enter("easy");
		var water = Scene.Find("fingerBubbles").GetComponent<ParticleEmitter>();
		Press(GameController.instance.targetFish);
		Assert.False(water.emit);
		Release(Input.mousePosition.x, Input.mousePosition.y);
		Press(Choices()[0].gameObject);
		Assert.False(water.emit);
		Release(0, 0);
		// Both taps together print exactly one judgement line.
		Assert.Equal(1, Count(log.ToString(), "correct|Faild"));
		Engine.Press(100, 100);
		Scene.Wait(Scene.Frame);
		Assert.True(water.emit);
		// One pixel is 10 / 768 ≈ 0.01302 world units around the screen centre (512, 384). So
		// (100, 100) maps to ((100 - 512) × 0.01302, (100 - 384) × 0.01302) = (-5.36, -3.7), and
		// (200, 150) maps to (-4.06, -3.05).
		Assert.Equal("(-5.36, -3.7)", water.transform.position.ToString());
		Input.mousePosition = new Vector3(200, 150, 0);
		Scene.Wait(Scene.Frame);
		Assert.Equal("(-4.06, -3.05)", water.transform.position.ToString());
		Release(200, 150);
		Assert.False(water.emit);
	}

	[Fact]
	public void TheBubbleBurstCrossesTheWidthRisesAndIsRemoved() {
		Start(true, 0.6f);
		var bulbs = Engine.Scene().SelectMany(g => g.GetComponents<BubbleFXBulb>()).ToArray();
		// The burst at 0.6 seconds holds 20 to 40 bubbles, spread past both sides of the 1024 by
		// 768 view, whose half-width is about 6.67 units.
		Assert.InRange(bulbs.Length, 20, 40);
		Assert.True(bulbs.Min(b => b.transform.position.x) < -6 && bulbs.Max(b => b.transform.position.x) > 5.5f);
		var y = bulbs[0].transform.position.y;
		Scene.Wait(0.5f);
		// Upward gravity alone lifts a bubble starting at rest about 0.64 units over these 25
		// steps: 4.905 × 0.02² × (1 + 2 + … + 25) = 4.905 × 0.0004 × 325.
		Assert.True(bulbs[0].transform.position.y > y + 0.3f);
		Scene.Wait(3.3f);
		// After 3.8 seconds in all, the first bubble is gone while others sit below y -5; three
		// seconds later no bubble is left.
		Assert.True(bulbs[0] == null);
		Assert.Contains(Engine.Scene(), g => g.GetComponent<BubbleFXBulb>() && g.transform.position.y < -5);
		Scene.Wait(3);
		Assert.DoesNotContain(Engine.Scene(), g => g.GetComponent<BubbleFXBulb>());
	}

	[Fact]
	public void MuteFlipsTheSoundAndIsRestoredOnANewStart() {
		Start();
		var button = Scene.Find("mute").GetComponent<SpriteRenderer>();
		Scene.Tap("mute");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("unmute", button.sprite.name);
		Assert.Equal(1, PlayerPrefs.GetInt("mute"));
		Start(false);
		button = Scene.Find("mute").GetComponent<SpriteRenderer>();
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("unmute", button.sprite.name);
		Scene.Tap("mute");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("mute", button.sprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("mute"));
		// Animation lines print the object's name and then the state, so this checks the order of
		// the mute button's stop, stop and DanceBtn states over the two starts.
		Assert.Matches("mute stop(.|\n)*mute stop(.|\n)*mute DanceBtn", log.ToString());
	}

	[Fact]
	public void MusicFlipsTheGameMusicAndIsAppliedOnANewStart() {
		var gui = Start();
		Scene.Tap("music");
		Assert.Equal(0, SoundsController.instance.gameBg.volume);
		Assert.Equal("musicOff", gui.musicRenderer.sprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		gui = Start(false);
		Assert.Equal(0, SoundsController.instance.gameBg.volume);
		Assert.Equal("musicOff", gui.musicRenderer.sprite.name);
		Scene.Tap("music");
		Assert.Equal(1, SoundsController.instance.gameBg.volume);
		Assert.Equal("musicOn", gui.musicRenderer.sprite.name);
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
	}

	[Fact]
	public void PauseSwapsItsSpriteAndRateOpensTheStore() {
		var gui = Start();
		Scene.Tap("rate");
		Assert.Contains("open: https://play.google.com/store/apps/details?id=", log.ToString());
		Enter("easy");
		int ads = Count(log.ToString(), "interstitial");
		Scene.Tap("pause");
		Assert.Equal("unpause", gui.pauseRenderer.sprite.name);
		Scene.Tap("pause");
		Assert.Equal("pause", gui.pauseRenderer.sprite.name);
		// Each of the two pause taps asks for one interstitial.
		Assert.Equal(ads + 2, Count(log.ToString(), "interstitial"));
	}

	[Fact]
	public void RemoveAdsIsRefusedUntilAPurchaseSucceeds() {
		Start();
		var ads = Scene.Find("ads");
		var renderer = ads.GetComponent<SpriteRenderer>();
		Scene.Tap("ads");
		Assert.Equal("loading", renderer.sprite.name);
		Assert.False(ads.collider2D.enabled);
		// The billing refusal arrives one second after the purchase, so by now the button shows
		// its own sprite again and takes taps.
		Scene.Wait(1);
		Assert.Equal("ads", renderer.sprite.name);
		Assert.True(ads.collider2D.enabled);
		Assert.False(InAppAndroid.isBuyInProgress);
		// Success is raised by calling the event directly.
		IABAndroidManager.purchaseSucceededEvent("remove_advertising");
		Assert.False(ads.activeSelf);
		Assert.Equal("false", PlayerPrefs.GetString("ShowAdvs"));
		Assert.True(AdmobManager.instance.isPremium);
		Assert.Contains("ads: hidden", log.ToString());
		Start(false);
		// With ShowAdvs stored, the ads button is inactive in the new run, so Find gives null.
		Assert.Null(Scene.Find("ads"));
	}

	[Fact]
	public void BackQuitsFromAMenuNotDuringPlay() {
		Start();
		Enter("easy");
		Engine.Back();
		// One frame lets the game see the back key before Step clears it.
		Scene.Wait(Scene.Frame);
		Assert.False(Application.quit);
		Start();
		Engine.Back();
		Scene.Wait(Scene.Frame);
		Assert.True(Application.quit);
	}

	[Fact]
	public void GameOverShowsTheScoreAndKeepsTheBest() {
		var gui = Start();
		Enter("easy");
		Scene.Tap(Choices().First(f => f.type == TargetType()).gameObject.name);
		Scene.Wait(3);
		Scene.Tap("end");
		Assert.True(gui.gameOver.activeSelf);
		Assert.False(gui.gamePlay.activeSelf);
		Assert.Equal("1", Text(gui.gameoverScoreTF));
		Assert.Equal("1", Text(gui.gameoverBestScoreTF));
		Scene.Tap("again");
		Scene.Wait(2.1f);
		Scene.Tap("easy");
		Scene.Wait(4.5f);
		Scene.Tap("end");
		Assert.Equal("0", Text(gui.gameoverScoreTF));
		Assert.Equal("1", Text(gui.gameoverBestScoreTF));
		Assert.Equal(1, PlayerPrefs.GetInt("score"));
	}

	[Fact]
	public void TextLabelLaysOutItsDigits() {
		// One frame is enough here, since only the label's layout is read.
		var label = Start(true, Scene.Frame).scoreTF;
		Func<string, string> layout = text => {
			label.SetText(text);
			// A frame passes after SetText before the positions are read.
			Scene.Wait(Scene.Frame);
			return string.Join(" ", label.gameObject.GetComponentsInChildren<SpriteRenderer>(true).Select(g => g.transform.position - label.transform.position));
		};
		Assert.Equal("(-0.75, 0) (0.15, 0)", layout("1 2"));
		Assert.Equal(1.5f, label.summWidth, 4);
		label.align = TextLabel.TextFieldAlign.RIGHT;
		Assert.Equal("(-0.6, 0) (0, 0)", layout("12"));
		// A letter has no digit sprite, so SetText throws.
		Assert.ThrowsAny<IndexOutOfRangeException>(() => label.SetText("x"));
	}

	[Fact]
	public void AButtonSinksWhileHeldAndSendsWhenReleasedOverIt() {
		Start();
		var levels = Scene.Find("levels");
		var at = Camera.main.WorldToScreenPoint(levels.transform.position);
		Press(levels);
		// A held button sinks by 0.1. Letting go 200 pixels aside, about 2.6 units and so outside
		// its 1.2-wide box, raises it again without a click.
		Assert.Equal(-0.1f, levels.transform.localPosition.y, 4);
		Release(at.x + 200, at.y);
		Assert.Equal(0, levels.transform.localPosition.y, 4);
		levels.GetComponent<SimpleButton>().isLocked = true;
		Press(levels);
		Assert.Equal(0, levels.transform.localPosition.y, 4);
		Release(at.x, at.y);
		// A locked button neither sinks nor clicks, so there is no sound and no ad.
		Assert.Equal(0, Count(log.ToString(), "click plays|interstitial"));
		levels.GetComponent<SimpleButton>().isLocked = false;
		GuiController.isMouseLecked = true;
		Scene.Tap("levels");
		// With the GUI's mouse lock on, the button still plays its click but asks for no ad.
		Assert.Equal(1, Count(log.ToString(), "click plays"));
		Assert.DoesNotContain("interstitial", log.ToString());
		GuiController.isMouseLecked = false;
		Scene.Tap("levels");
		Assert.Equal(2, Count(log.ToString(), "click plays"));
		Assert.Contains("interstitial", log.ToString());
	}

	[Fact]
	public void TheSampleSceneShowsItsTextAndOpensTheDocumentation() {
		Engine.Reset(true);
		Scene.BuildSample();
		Console.SetOut(log);
		Scene.Wait(Scene.Frame);
		Engine.DrawGUI();
		Assert.Contains("iTween can spin, shake, punch, move", log.ToString());
		Assert.DoesNotContain("open:", log.ToString());
		// DrawGUI with this text makes the GUI button carrying it answer true, which opens the
		// link.
		Engine.DrawGUI("http://itween.pixelplacement.com");
		Assert.Contains("open: http://itween.pixelplacement.com", log.ToString());
	}
}
