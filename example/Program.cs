// The example host: does the Unity engine's part for the game's scripts. It builds the scenes in code,
// as the editor's scene files would hold them (blank placeholders for audio), runs frames and reads
// commands, one a line, from standard input (see the README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Scenes must be registered before Engine.Load, which looks the scene builder up by build index;
// index 1 opens the menu.
Scenes.Register();
Engine.Load(1);
Console.WriteLine(Scenes.State());
string line;
// The quit flag is checked before reading, so no further line is read once a script has called
// Application.Quit; end of input also ends the loop.
while (!Engine.quit && (line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	// State is printed only for understood commands; a refused one has already printed its reason.
	if (Scenes.Command(words)) Console.WriteLine(Scenes.State());
}

public static class Scenes {
	public const int Levels = 3;
	/// <summary>
	/// Seconds of game time per frame at a timeScale of 1, so one second is 50 frames.
	/// </summary>
	public const float FrameLength = 0.02f;
	/// <summary>
	/// The scene's main script, a MainMenu or a GUIController; Command looks up unknown words as
	/// its methods, and State picks its layout by its type.
	/// </summary>
	public static MonoBehaviour script;
	public static Transform canvas;
	public static GameObject soundOn, soundOff, joystick, crossHair, powerButton, player;
	public static Petrolling soldier;
	public static SoldierAnimation soldierAnimation;
	public static Text timer;

	// Build order: index 0 is a scene outside these files, the menu is at 1, the levels from 2 on.
	public static void Register() {
		Engine.scenes[1] = ("MainMenu", Menu);
		// Build indices 2, 3 and 4 become Level1, Level2 and Level3, all built by the same Level
		// method.
		for (int index = 2; index < 2 + Levels; index++) Engine.scenes[index] = ("Level" + (index - 1), Level);
	}

	public static void Wait(float seconds) {
		// The time is rounded to whole frames: 3.1 s gives 155 frames, while less than half a
		// frame or a negative time runs none.
		for (int n = (int)Math.Round(seconds / FrameLength); n > 0 && !Engine.quit; n--) Engine.Frame(FrameLength);
	}

	static GameObject Camera(Transform parent) {
		// The MainCamera tag is what Camera.main finds, and State reads this AudioSource for the
		// music state.
		var cam = new GameObject("Main Camera", parent) { tag = "MainCamera" };
		cam.AddComponent<UnityEngine.Camera>();
		cam.AddComponent<AudioSource>();
		return cam;
	}

	static void Canvas(string name, params string[] panels) {
		// Panels become children in the order given, so their positions are the GetChild indices
		// that Menu, Level, State and the tests use.
		canvas = new GameObject(name).transform;
		foreach (string panel in panels) new GameObject(panel, canvas);
	}

	static void Menu() {
		Camera(null);
		// Cleared so that enter, leave and soldier refuse in the menu instead of reaching a
		// soldier from an earlier level.
		soldier = null;
		Canvas("MainMenuCanvas", "Loading", "Main", "LevelSelect", "ExitConfirm");
		// Only the Level1 button starts interactable; the level buttons are children 0 to Levels-1
		// of LevelSelect, with Back after them at index Levels.
		for (int i = 0; i < Levels; i++) new GameObject("Level" + (i + 1), canvas.GetChild(2)).AddComponent<Button>().interactable = i == 0;
		new GameObject("Back", canvas.GetChild(2)).AddComponent<Button>();
		var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.MainMenuCanvas = canvas;
		menu.soundOn = soundOn = new GameObject("soundOn");
		menu.soundOff = soundOff = new GameObject("soundOff");
		menu.ButtonSound = new AudioClip();
		menu.BackgroundMusic = new AudioClip();
		new GameObject("StartAppBackPlugin").AddComponent<StartAppBackPlugin>();
		script = menu;
	}

	static void Level() {
		Canvas("GameCanvas", "HUD", "Pause", "Fail", "Complete", "Mission");
		timer = new GameObject("Timer", canvas.GetChild(0)).AddComponent<Text>();
		joystick = new GameObject("MobileJoystick") { tag = "joy" };
		joystick.AddComponent<Image>();
		player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<Collider>();
		player.transform.position = new Vector3(0, 0, 10);
		// Made a child of the player, so its local z of -3.5 is what State prints as camera z.
		Camera(player.transform).transform.localPosition = new Vector3(1f, 1.84f, -3.5f);
		var body = new GameObject("Soldier");
		soldierAnimation = body.AddComponent<SoldierAnimation>();
		soldier = body.AddComponent<Petrolling>();
		soldier.WayPoints = new[] { new GameObject("WayPoint1").transform, new GameObject("WayPoint2").transform };
		soldier.WayPoints[0].position = new Vector3(3, 0, 0);
		soldier.WayPoints[1].position = new Vector3(-3, 0, 0);
		soldier.soldier_Speed = 3;
		var gui = new GameObject("GUIController").AddComponent<GUIController>();
		gui.GameCanvas = canvas;
		gui.Timer_text = timer;
		gui.Mission_Time = 60;
		gui.mission_targets_count = 3;
		gui.crossHair = crossHair = new GameObject("crossHair");
		gui.powerButton = powerButton = new GameObject("powerButton");
		gui.ButtonSound = new AudioClip();
		gui.BackgroundMusic = new AudioClip();
		script = gui;
	}

	// Runs one command; false when it was not understood.
	public static bool Command(string[] words) {
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
		case "wait":
			if (!float.TryParse(arg, out float seconds)) return Say("wait takes seconds");
			Wait(seconds);
			return true;
		case "escape": Engine.keyUp = KeyCode.Escape; break;
		case "enter": case "leave":
			if (soldier == null) return Say("no soldier in this scene");
			Engine.Send(soldier.gameObject, words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", player.GetComponent<Collider>());
			break;
		case "soldier":
			// && binds tighter than ||, so this refuses when there is no soldier or when the word
			// is neither message.
			if (soldier == null || arg != "Death" && arg != "DeActMe") return Say("soldier takes Death or DeActMe");
			Engine.Send(soldier.gameObject, arg);
			break;
		default:
			// DeclaredOnly limits the lookup to public methods of the script's own class, so
			// inherited members such as Invoke or CancelInvoke are not commands.
			MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			object[] args = int.TryParse(arg, out int number) ? new object[] { number } : new object[0];
			// A second word counts only if it parses as an int and the method takes exactly that
			// one argument: LevelToLoad 3 calls LevelToLoad(3), Play takes none, and Play x is
			// refused.
			if (method == null || method.GetParameters().Length != args.Length || args.Length != words.Length - 1) return Say("unknown command: " + string.Join(" ", words));
			method.Invoke(script, args);
			break;
		}
		// Each accepted command except wait is followed by one frame, so a scene load it asks for
		// takes place before State is printed.
		Engine.Frame(FrameLength);
		return true;
	}

	static bool Say(string message) {
		Console.WriteLine(message);
		return false;
	}

	static string On(bool on) { return on ? "on" : "off"; }

	public static string State() {
		int index = Application.loadedLevel;
		string panels = string.Join(" ", Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name));
		string head = $"[{Engine.scenes[index].name} #{index}] time {Time.time:0.00} scale {Time.timeScale} | panels: {panels} | volume {AudioListener.volume}"
			+ $", music {On(UnityEngine.Camera.main.GetComponent<AudioSource>().isPlaying)} | levels {PlayerPrefs.GetInt("levels")}";
		if (script is MainMenu) {
			// Reported as 1-based level numbers, so "1 2" means Level1 and Level2 are unlocked.
			var buttons = Enumerable.Range(0, Levels).Where(i => canvas.GetChild(2).GetChild(i).GetComponent<Button>().interactable).Select(i => i + 1);
			return head + $" | sound icon {(soundOn.activeSelf ? "soundOn" : "soundOff")} | level buttons enabled: {string.Join(" ", buttons)}";
		}
		// The last animation message is empty until the soldier has sent one.
		return head + $" | timer {timer.text}\n  joystick {On(joystick.GetComponent<Image>().enabled)}, crossHair {On(crossHair.activeSelf)}, powerButton {On(powerButton.activeSelf)}"
			+ $", camera z {UnityEngine.Camera.main.transform.localPosition.z} | soldier {soldier.transform.position} {soldierAnimation.messages.LastOrDefault()}";
	}
}

// Records the soldier's animation messages, in place of the animation script the real scene has.
public class SoldierAnimation : MonoBehaviour {
	public readonly List<string> messages = new List<string>();
	void Walk() { messages.Add("Walk"); }
	void Run() { messages.Add("Run"); }
	void Idle() { messages.Add("Idle"); }
	void Fire() { messages.Add("Fire"); }
}
