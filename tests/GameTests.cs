// The jobs of ../shared/jobs.md, run through the game's scripts on the example's scenes, frame by frame.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	/// <summary>
	/// Console output is captured here so tests can check the lines printed by the ad calls,
	/// StartApp and OpenURL; it is static and emptied for each test.
	/// </summary>
	static readonly StringWriter output = new StringWriter();
	/// <summary>
	/// Valid only while the menu is loaded, where Gui's cast throws, as this one does in a level.
	/// </summary>
	static MainMenu Menu { get { return (MainMenu)Scenes.script; } }
	static GUIController Gui { get { return (GUIController)Scenes.script; } }
	/// <summary>
	/// Indices of the active panels as one string: in the menu 0 Loading, 1 Main, 2 LevelSelect, 3
	/// ExitConfirm; in a level 0 HUD, 1 Pause, 2 Fail, 3 Complete, 4 Mission; "" means none.
	/// </summary>
	static string Panels { get { return string.Concat(Enumerable.Range(0, Scenes.canvas.childCount).Where(i => Scenes.canvas.GetChild(i).gameObject.activeSelf)); } }
	/// <summary>
	/// Indices of the interactable level buttons, so "01" means Level1 and Level2 are unlocked.
	/// </summary>
	static string Buttons { get { return string.Concat(Enumerable.Range(0, Scenes.Levels).Where(i => Scenes.canvas.GetChild(2).GetChild(i).GetComponent<Button>().interactable)); } }
	static bool Joystick { get { return Scenes.joystick.GetComponent<Image>().enabled; } }
	static Vector3 Soldier { get { return Scenes.soldier.transform.position; } }
	static List<string> Messages { get { return Scenes.soldierAnimation.messages; } }

	// A new run of the game, on the menu.
	public GameTests() {
		output.GetStringBuilder().Clear();
		System.Console.SetOut(output);
		// Engine, Time and GUIController hold static state shared by all tests, so prefs, the quit
		// flag, timeScale and levelbool are reset before the menu is loaded again.
		Engine.prefs.Clear();
		Engine.quit = false;
		Time.timeScale = 1;
		GUIController.levelbool = false;
		Scenes.Register();
		Engine.Load(1);
	}

	static void Press(System.Action button) {
		button();
		// One frame follows the press, as in the example host, so a scene load the press requests
		// takes place.
		Engine.Frame(Scenes.FrameLength);
	}

	static void StartLevel(int index, bool ok = true) {
		// LevelToLoad takes a build index, so 2 is Level1; the 3.1 s wait covers the delayed load,
		// and ok presses OkMission to close the mission panel.
		Press(() => Menu.LevelToLoad(index));
		Scenes.Wait(3.1f);
		if (ok) Press(Gui.OkMission);
	}

	static void Send(string message) {
		// The player's Collider is passed so that the call matches OnTriggerEnter(Collider) and
		// OnTriggerExit(Collider).
		Engine.Send(Scenes.soldier.gameObject, message, Scenes.player.GetComponent<Collider>());
	}

	static void WaitFor(string message) {
		// This gives up silently after 1000 one-frame waits, about 20 s; the asserts that follow
		// then fail.
		for (int n = 0; n < 1000 && Messages.Last() != message; n++) Scenes.Wait(Scenes.FrameLength);
	}

	[Fact]
	public void MenuOpensWithSavedSoundAndUnlockedLevels() {
		Engine.prefs["sound"] = 1;
		Engine.prefs["levels"] = 2;
		Time.timeScale = 0;
		Engine.Load(1);
		// A saved sound of 1 hides the soundOn icon and mutes the listener, saved levels 2 enables
		// two buttons, and the menu resets the timeScale of 0 to 1.
		Assert.Equal(("1", "01", false, 0f, 1f), (Panels, Buttons, Scenes.soundOn.activeSelf, AudioListener.volume, Time.timeScale));
		Assert.True(Scenes.soundOff.activeSelf && Camera.main.GetComponent<AudioSource>().isPlaying);
		Assert.Contains("ad: ShowBannerAtTop", output.ToString());
	}

	[Fact]
	public void FirstRunCreatesLevelsAndNextLevelOpensLevelSelectOnce() {
		Assert.Equal((1, "0"), (PlayerPrefs.GetInt("levels"), Buttons));
		StartLevel(2);
		// NextLevel returns to the menu on LevelSelect for that one load only; a later menu load
		// shows Main.
		Press(Gui.NextLevel);
		Assert.Equal("2", Panels);
		Engine.Load(1);
		Assert.Equal("1", Panels);
	}

	[Fact]
	public void PlayAndBackShowTheirPanelAfterLoading() {
		Press(Menu.Play);
		Assert.Equal("0", Panels);
		Assert.Contains("ad: ShowInterstitial", output.ToString());
		Scenes.Wait(3);
		Assert.Equal("2", Panels);
		Press(Menu.Back);
		Scenes.Wait(3);
		Assert.Equal("1", Panels);
	}

	[Fact]
	public void LevelToLoadLoadsThatBuildIndex() {
		Press(() => Menu.LevelToLoad(3));
		Scenes.Wait(2.9f);
		Assert.Equal(1, Application.loadedLevel);
		Scenes.Wait(0.2f);
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void SoundSettingIsSavedAndReadByTheNextLevel() {
		Press(() => Menu.sound(1));
		Assert.Equal((false, 1), (Scenes.soundOn.activeSelf, PlayerPrefs.GetInt("sound")));
		StartLevel(2, false);
		Assert.Equal((0f, false), (AudioListener.volume, Camera.main.GetComponent<AudioSource>().isPlaying));
		Press(Gui.MainMenu);
		Press(() => Menu.sound(0));
		Assert.Equal((true, 1f), (Scenes.soundOn.activeSelf, AudioListener.volume));
	}

	[Fact]
	public void ExitAsksNoReturnsYesQuits() {
		Press(Menu.Exit);
		Assert.Equal("3", Panels);
		Assert.Contains("ad: ShowAppLovin", output.ToString());
		Press(Menu.ExitNo);
		Assert.Equal(("1", false), (Panels, Engine.quit));
		Press(Menu.ExitYes);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void StoreButtonsOpenTheStore() {
		Press(Menu.MoreGame);
		Press(Menu.RateUS);
		StartLevel(2);
		Press(Gui.RateUs);
		Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=Example+Studio", output.ToString());
		// Split gives one more piece than there are matches, so 3 means the app page was opened
		// twice, by the menu's RateUS and the level's RateUs.
		Assert.Equal(3, output.ToString().Split("OpenURL https://play.google.com/store/apps/details?id=com.example.actiongame").Length);
	}

	[Fact]
	public void LevelOpensFrozenOnTheMissionUntilOkMission() {
		StartLevel(2, false);
		// The level opens on the mission panel with time frozen and the joystick, crossHair and
		// powerButton all hidden.
		Assert.Equal(("4", 0f, false, false), (Panels, Time.timeScale, Joystick, Scenes.crossHair.activeSelf || Scenes.powerButton.activeSelf));
		Assert.Equal(Gui.mission_targets_count, GUIController.Targets);
		Assert.EndsWith("ad: HideBanner\n", output.ToString());
		Press(Gui.OkMission);
		Assert.Equal(("0", 1f, true), (Panels, Time.timeScale, Joystick));
	}

	[Fact]
	public void TimerCountsDownAndFailsWhenItRunsOut() {
		StartLevel(2);
		Scenes.Wait(5);
		// Mission_Time 60 less 5 s shows 0:55; after 60 s more the timer has run out and the Fail
		// panel shows.
		Assert.Equal("0:55", Scenes.timer.text);
		Scenes.Wait(60);
		Assert.Equal(("0:0", "2"), (Scenes.timer.text, Panels));
	}

	[Fact]
	public void TimerStandsBeforeOkMissionAndWhilePausedAndNeverFailsAfterComplete() {
		StartLevel(2, false);
		Scenes.Wait(5);
		Assert.Equal("", Scenes.timer.text);
		Press(Gui.OkMission);
		Scenes.Wait(2);
		Press(Gui.Paused);
		Scenes.Wait(5);
		// Only the 2 s between OkMission and Paused counted, so 60 less 2 gives 0:58.
		Assert.Equal("0:58", Scenes.timer.text);
		Press(Gui.Resume);
		Scenes.Wait(57);
		Press(Gui.Complete);
		Scenes.Wait(5);
		// Complete came after 59 s of play, and 5 s later the 60 s mark has passed without the
		// Fail panel replacing Complete.
		Assert.Equal("3", Panels);
	}

	[Fact]
	public void PauseFreezesAndResumeRuns() {
		StartLevel(2);
		Press(Gui.Paused);
		Assert.Equal(("1", 0f, false), (Panels, Time.timeScale, Joystick));
		Assert.Contains("ad: PauseAd", output.ToString());
		Press(Gui.Resume);
		Assert.Equal(("0", 1f, true), (Panels, Time.timeScale, Joystick));
		Assert.EndsWith("ad: HideBanner\n", output.ToString());
	}

	[Fact]
	public void FailedShowsTheFailPanelAfterThreeSeconds() {
		StartLevel(2);
		Press(Gui.Failed);
		Assert.Equal(("", false), (Panels, Joystick));
		Scenes.Wait(3);
		Assert.Equal(("2", 0f), (Panels, Time.timeScale));
		Assert.Contains("ad: FailAd", output.ToString());
	}

	[Fact]
	public void CompleteRaisesButNeverLowersLevels() {
		// Build index 3 is Level2, so completing it saves levels 3; completing Level1 afterwards
		// leaves it at 3.
		StartLevel(3);
		Press(Gui.Complete);
		Assert.Equal(("", false, 3), (Panels, Joystick, PlayerPrefs.GetInt("levels")));
		Scenes.Wait(3);
		Assert.Equal(("3", 0f), (Panels, Time.timeScale));
		Assert.Contains("ad: CompleteAd", output.ToString());
		Press(Gui.MainMenu);
		StartLevel(2);
		Press(Gui.Complete);
		Assert.Equal(3, PlayerPrefs.GetInt("levels"));
	}

	[Fact]
	public void RetryMainMenuAndNextLevelLoadTheirScenes() {
		StartLevel(2);
		Press(Gui.Retry);
		Assert.Equal((2, "4"), (Application.loadedLevel, Panels));
		Press(Gui.MainMenu);
		Assert.Equal((1, "1"), (Application.loadedLevel, Panels));
		StartLevel(2);
		Press(Gui.Complete);
		Scenes.Wait(3);
		Press(Gui.NextLevel);
		Assert.Equal((1, "2", "01"), (Application.loadedLevel, Panels, Buttons));
	}

	/// <summary>
	/// Counts SetValues messages that reach the main camera, so ChangeCam's message to it can be
	/// checked.
	/// </summary>
	class CameraScript : MonoBehaviour {
		public int setValues;
		void SetValues() { setValues++; }
	}

	[Fact]
	public void ChangeCamTogglesTheTouchCamera() {
		StartLevel(2);
		var camera = Camera.main.gameObject.AddComponent<CameraScript>();
		Press(Gui.ChangeCam);
		// The touch camera swaps the joystick for crossHair and powerButton and moves the camera
		// in to local z -1.5; a second press restores z -3.5.
		Assert.Equal((false, true, true, -1.5f, 1), (Joystick, Scenes.crossHair.activeSelf, Scenes.powerButton.activeSelf, Camera.main.transform.localPosition.z, camera.setValues));
		Press(Gui.ChangeCam);
		Assert.Equal((true, false, false, -3.5f), (Joystick, Scenes.crossHair.activeSelf, Scenes.powerButton.activeSelf, Camera.main.transform.localPosition.z));
	}

	[Fact]
	public void SoldierPatrolsIdlesAtTheWaypointThenWalksAgain() {
		StartLevel(2);
		Scenes.Wait(0.3f);
		Assert.Equal("Walk", Messages.Last());
		// Starting at the origin between waypoints at x 3 and x -3 with soldier_Speed 3, 15 frames
		// of 0.02 s give 0.9 units.
		Assert.InRange(System.Math.Abs(Soldier.x), 0.7f, 1.1f);
		WaitFor("Idle");
		Vector3 idle = Soldier;
		int count = Messages.Count;
		Assert.InRange(System.Math.Abs(idle.x), 1.5f, 1.7f);
		Scenes.Wait(2.9f);
		// During the idle stop neither the position nor the message list changes for 2.9 s, and
		// walking resumes by 3.1 s.
		Assert.Equal((idle, count), (Soldier, Messages.Count));
		Scenes.Wait(0.2f);
		Assert.Equal("Walk", Messages[count]);
	}

	[Fact]
	public void SoldierChasesAndFiresUntilThePlayerLeaves() {
		StartLevel(2);
		Send("OnTriggerEnter");
		Assert.Equal("Run", Messages.Last());
		Scenes.Wait(1);
		// The player is at z 10; after 1 s of running the soldier is expected near z 5.
		Assert.InRange(Soldier.z, 4.8f, 5.4f);
		WaitFor("Fire");
		Vector3 firing = Soldier;
		Assert.InRange(Vector3.Distance(firing, Scenes.player.transform.position), 2.8f, 3);
		Scenes.Wait(3);
		Assert.Equal(firing, Soldier);
		Assert.InRange(Messages.Count(m => m == "Fire"), 3, 4);
		Send("OnTriggerExit");
		Assert.Equal("Idle", Messages.Last());
		Scenes.Wait(2.9f);
		Assert.Equal(firing, Soldier);
		Scenes.Wait(0.2f);
		Assert.Equal("Walk", Messages.Last());
	}

	[Fact]
	public void DeathAndDeActMeStopTheSoldier() {
		foreach (string message in new[] { "Death", "DeActMe" }) {
			StartLevel(2);
			if (message == "DeActMe") Send("OnTriggerEnter");
			Scenes.Wait(0.5f);
			Engine.Send(Scenes.soldier.gameObject, message);
			var stopped = (Soldier, Messages.Count);
			Scenes.Wait(5);
			Assert.Equal(stopped, (Soldier, Messages.Count));
			// Both messages leave the soldier still and silent, with the Petrolling component gone
			// from its object.
			Assert.Null(Scenes.soldier.GetComponent<Petrolling>());
			Press(Gui.MainMenu);
		}
	}

	[Fact]
	public void EscapeQuitsAndNothingElseDoes() {
		// Printed while the menu loaded; only the Escape key-up, which lasts a single frame, sets
		// quit.
		Assert.Contains("StartApp: loadAd", output.ToString());
		Scenes.Wait(1);
		Assert.False(Engine.quit);
		Engine.keyUp = KeyCode.Escape;
		Engine.Frame(Scenes.FrameLength);
		Assert.True(Engine.quit);
	}
}
