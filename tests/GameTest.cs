using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the test classes share: a prefs file of their own, shortcuts to the game, commands, waits, a start after the tutorial.
public abstract class GameTest : IDisposable
{
	protected string prefs = Path.GetTempFileName();
	public void Dispose() => File.Delete(prefs);

	protected static GUIController Gui => GUIController.instance;
	protected static GameController Game => GameController.Instance;
	protected static GameAttribute Ga => GameAttribute.gameAttribute;
	protected static PatternSystem Road => PatternSystem.instance;
	protected static Controller Car => Game.GetPlayerController();
	protected static void Run(params string[] commands) { foreach (string c in commands.SelectMany(c => c.Split('|'))) Runner.Run(c); }
	protected static void Until(Func<bool> done, int frames = 3000)
	{
		for (int i = 0; i < frames && !done(); i++) Runner.Run("frames 1");
		Assert.True(done());
	}

	// The scene built and its first frame run: the game's start seeds Random from the clock (SettingMaterial.InitCurve), so the seed
	// is set again for the same road on every run (19: a road the car drives 300 m on untouched).
	protected void Build()
	{
		Runner.Build(prefs);
		Run("frames 1", "seed 19");
	}
	// The prefs the game reads say the tutorial is done.
	protected void SkipTutorial()
	{
		PlayerPrefs.FilePath = prefs;
		GameData.SaveTutorial(false);
	}
	// A later start: the tutorial done (and, if asked, the free save-me used).
	protected void Start(bool saveMeUsed = false)
	{
		SkipTutorial();
		if (saveMeUsed) GameData.SaveUsedSaveMe(true);
		Build();
	}
	// A race after the tutorial; an empty road when the test lays its own items; `scene` changes the scene before the race.
	protected void Race(bool empty = true, bool saveMeUsed = false, Action scene = null)
	{
		Start(saveMeUsed);
		if (empty) Road.patterns = new[] { "... ... ... ... ... ..." };
		scene?.Invoke();
		Run("frames 30", "click OnClickPlay");
		Until(() => Game.PlayerIsRunning());
	}
}
