// Plays Unity's player: steps the frames at 60 a second and delivers the input that commands describe.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Main builds the game once and then passes each input line to Run. Every command moves the world
/// on only through Player.Step, one call per frame, so the frame counts in a script are exact.
/// </summary>
public static class Runner
{
	/// <summary>
	/// The prefs path is set before Scene.Build, which activates the scene roots, so everything
	/// that runs during activation already sees this file.
	/// </summary>
	public static void Build(string prefsFile)
	{
		Player.Reset();
		AlleTro.Bridge.Reset();
		PlayerPrefs.FilePath = prefsFile;
		Scene.Build();
	}

	/// <summary>
	/// With until set, the object is looked up once under Gui.root, inactive ones included. The
	/// check runs before each step, so an object that is already visible costs zero frames. First
	/// throws when no object has that name.
	/// </summary>
	static void Frames(int n, string until = null)
	{
		GameObject g = until == null ? null : Gui.root.GetComponentsInChildren<Transform>(true).First(t => t.name == until).gameObject;
		for (int i = 0; i < n && !(g != null && g.activeInHierarchy); i++) Player.Step();
	}
	/// <summary>
	/// This replaces the touch list with a single finger, id 0. Callers clear it with SetTouches()
	/// afterwards, so later frames see no touch.
	/// </summary>
	static void Touch(TouchPhase phase, Vector2 pos) => Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = pos });

	// One command: frames N [NAME] (N frames, or fewer once the GUI object NAME shows) | key A|D|W|Q | swipe left|right|up | tap | click HANDLER [INDEX] | focus | seed N (Random's seed, which the game's start sets from the clock) | show.
	public static string Run(string command)
	{
		// Runs of spaces or tabs count as one separator. A blank line or a line starting with #
		// returns "", and Main prints nothing for it.
		string[] a = command.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return "";
		switch (a[0])
		{
			// A missing or non-numeric count throws out of Run. Nothing here catches it.
			case "frames": Frames(int.Parse(a[1]), a.Length > 2 ? a[2] : null); break;
			case "key":
				// The key is held for exactly one frame and then released. Any KeyCode name is
				// accepted, not only A, D, W and Q.
				KeyCode k = Enum.Parse<KeyCode>(a[1]);
				Input.SetKey(k, true); Frames(1); Input.SetKey(k, false); break;
			case "swipe": Swipe(a[1]); break;
			case "tap":
				// The centre uses integer division, so a width of 1081 gives x 540.
				Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
				// The touch and the mouse button go down on the same frame, so both input paths
				// see the press. Ended follows one frame later, and then the touch list is
				// emptied.
				Touch(TouchPhase.Began, c); Input.SetMouseButtonDown(0, true); Frames(1);
				Touch(TouchPhase.Ended, c); Frames(1);
				Input.SetTouches(); break;
			case "click": Click(a[1], a.Length > 2 ? int.Parse(a[2]) : 0); break;
			// Focus is dropped for one frame and restored on the next, so code that reacts to each
			// change runs once.
			case "focus": Player.SetFocus(false); Frames(1); Player.SetFocus(true); Frames(1); break;
			case "seed": UnityEngine.Random.seed = int.Parse(a[1]); break;
			case "show": return Show();
			// An unknown command returns text instead of throwing, so Main prints it and goes on
			// to the next line.
			default: return "unknown command: " + command + "\n";
		}
		return "";
	}

	// A finger down, moved 200 px, lifted; on a carousel NGUI's scroll view then centres the next element, and with no finger down a frame later the carousel wraps if that is an end.
	static void Swipe(string dir)
	{
		// Any direction other than left or right, not only "up", moves 200 px upward.
		Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2), d = dir == "left" ? new Vector2(-200, 0) : dir == "right" ? new Vector2(200, 0) : new Vector2(0, 200);
		Touch(TouchPhase.Began, from); Frames(1);
		Touch(TouchPhase.Moved, from + d); Frames(1);
		Touch(TouchPhase.Ended, from + d); Frames(1);
		Input.SetTouches();
		// Only active grids are found here. A left swipe focuses index + 1 and every other
		// direction except "up" focuses index − 1; for example, focused element 2 becomes 3 after
		// a left swipe.
		foreach (GUIGrid g in Gui.root.GetComponentsInChildren<GUIGrid>())
			if (dir != "up") { g.FocusOn(g.GetFocusedElement() + (dir == "left" ? 1 : -1)); Frames(1); }
		Frames(1);
	}

	// An NGUI button's click (on a carousel, its centred element): UIButton.current is the button, then its handler runs on the object that has it.
	static void Click(string handler, int index)
	{
		// Each mapped handler names the GUIController field that holds its button. Any other
		// handler leaves UIButton.current null.
		string button = handler switch
		{
			"OnClickMMBuyCar" => "gridCar", "OnClickMMBuySkin" => "gridSkin", "OnClickMMBuyMission" => "buyMissionButtons",
			"OnClickPackCoins" => "buyCoinsButtons", "OnClickPackBills" => "buyBillsButtons", "OnClickPack" => "bannersBtt", _ => null
		};
		object o = button == null ? null : typeof(GUIController).GetField(button).GetValue(GUIController.instance);
		// An array field is indexed, with 0 as the default, a grid gives its focused element, and
		// a GameObject yields its UIButton. For example, "click OnClickPackCoins 2" takes
		// buyCoinsButtons[2].
		if (o is Array arr) o = arr.GetValue(index);
		if (o is GUIGrid grid) o = grid.elements[grid.focusedIndex].gameObject;
		UIButton.current = o is GameObject go ? go.GetComponent<UIButton>() : o as UIButton;
		// The target is the first MonoBehaviour under Gui.root, inactive ones included, that has a
		// public parameterless method with this name. Later matches are ignored.
		MonoBehaviour target = Gui.root.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(b => b.GetType().GetMethod(handler, Type.EmptyTypes) != null);
		if (target == null) { Console.Error.WriteLine("no handler " + handler); return; }
		// Reflection wraps a throwing handler in TargetInvocationException. Only the inner
		// exception is printed, so the script keeps running, and the next frame still steps.
		try { target.GetType().GetMethod(handler, Type.EmptyTypes).Invoke(target, null); }
		catch (TargetInvocationException ex) { Console.Error.WriteLine(ex.InnerException); }
		Frames(1);
	}

	// The active panels with their visible labels' texts, then the race and the sky as the game's own objects hold them.
	public static string Show()
	{
		var sb = new StringBuilder("panels:");
		foreach (var p in Gui.panels.Where(p => p.Value.activeInHierarchy)) sb.Append(' ').Append(p.Key);
		// The int cast truncates, so a value of 0.456 shows as 45%.
		if (Gui.panels["panelLoad"].activeInHierarchy) sb.Append(" loading=" + (int)(GUIController.instance.loadingBar.value * 100) + "%");
		if (GUIController.instance.guiWait.IsPanelWait()) sb.Append(" wait");
		sb.AppendLine();
		foreach (var p in Gui.panels.Where(p => p.Value.activeInHierarchy))
		{
			// A label is listed only when it is enabled and non-empty and its nearest UIPanel is
			// this panel, so a nested panel's labels appear once, under that panel. Newlines
			// become spaces to keep one line per panel.
			var labels = p.Value.GetComponentsInChildren<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text) && l.GetComponentInParent<UIPanel>().gameObject == p.Value).Select(l => l.name + "=" + l.text.Replace("\n", " "));
			if (labels.Any()) sb.AppendLine("  " + p.Key + ": " + string.Join(" | ", labels));
		}
		GameAttribute ga = GameAttribute.gameAttribute;
		Controller c = GameController.Instance.GetPlayerController();
		if (GameController.Instance.IsPlaying() && c != null)
		{
			// Each flag is paired with its name, and only the names whose flag is true are joined.
			var on = new[] { ("nitro", c.IsSprintActive()), ("magnet", c.IsMagnetActive()), ("multiply", c.IsMultiplyActive()), ("fullMultiply", c.IsFullMultiplyActive()),
				("impulse", c.IsImpulseActive()), ("shield", c.IsShieldActive()), ("jump", c.isJump), ("doubleJump", c.isDoubleJump) }.Where(x => x.Item2).Select(x => x.Item1);
			// The arguments are out of order on purpose: {10} is the height, shown second.
			// Distance is the car's z, while score is ga.distance truncated to an int.
			sb.AppendLine(string.Format("race: distance={0:0} height={10:0.0} score={1} coins={2} bills={3} life={4} speed={5:0.0} lane={6} pickups={7}{8}{9}",
				c.transform.position.z, (int)ga.distance, ga.coin, ga.bill, ga.life, ga.speed, c.GetPositionStand(), string.Join(",", on),
				ga.pause ? " paused" : "", GameController.Instance.IsDoingTutorial() ? " tutorial step " + GameController.Instance.tutorialStep : "", c.transform.position.y));
		}
		if (GameController.Instance.IsPlaying())
		{
			// Null and stopped enemies are skipped. Each remaining one shows its lane and its z
			// offset from the player, so 12.4 ahead prints +12.
			var police = GameController.Instance.enemyRandom.Concat(new[] { GameController.Instance.enemyRandomXL }).Where(e => e != null && e.IsRunning())
				.Select(e => (e.isEnemyRandomXL ? "XL " : "") + e.GetPositionStand() + " " + (e.transform.position.z - c.transform.position.z).ToString("+0;-0;0"));
			// This is the player's z minus the follower's z, so a positive number means the
			// follower is behind.
			sb.AppendLine("police: chasing " + (c.transform.position.z - GameController.Instance.enemyFollow.transform.position.z).ToString("0") + " behind; ahead: " + string.Join(", ", police));
		}
		// activeSelf reads each object's own flag and ignores its parents.
		var weather = new[] { ("rain", GameController.Instance.rainParticles), ("snow", GameController.Instance.snowParticles), ("lightning", GameController.Instance.lightningParticles) }.Where(w => w.Item2.activeSelf).Select(w => w.Item1);
		sb.AppendLine(string.Format("sky: brightness={0:0.00} blend={1:0.00} weather={2}", SettingMaterial.instance.brightness, RenderSettings.skybox.GetFloat("_Blend"), string.Join(",", weather)));
		// These are the values GameData has stored, not the live race counters.
		sb.AppendLine(string.Format("saved: coins={0} bills={1} highscore={2} tutorial={3} sound={4} car={5} skin={6}", GameData.LoadCoin(), GameData.LoadBill(), GameData.LoadHighScore(), GameData.LoadTutorial(), AudioListener.pause ? "off" : "on",
			GameData.LoadSelectPlayer(), GameData.LoadSelectSkin()));
		return sb.ToString();
	}

	public static void Main(string[] args)
	{
		// --prefs takes the next argument as the prefs path, and the first other argument is the
		// script. For example, "run.txt --prefs a.prefs" gives the script run.txt and the prefs
		// file a.prefs. With no script, stdin is read.
		int i = Array.IndexOf(args, "--prefs");
		string prefs = i >= 0 ? args[i + 1] : "game.prefs";
		string file = args.Where((x, k) => i < 0 || k != i && k != i + 1).FirstOrDefault();
		Build(Path.GetFullPath(prefs));
		TextReader input = file != null ? new StreamReader(file) : Console.In;
		for (string line; (line = input.ReadLine()) != null;)
		{
			string output = Run(line);
			// Only commands with output are echoed: "> " and the trimmed command, then the output.
			if (output != "") Console.Write("> " + line.Trim() + "\n" + output);
		}
	}
}
