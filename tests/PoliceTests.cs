using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PoliceTests : IDisposable
{
	readonly string prefs = Path.GetTempFileName();
	readonly ITestOutputHelper o;
	public PoliceTests(ITestOutputHelper o) { this.o = o; }
	public void Dispose() => File.Delete(prefs);

	static GameController Game => GameController.Instance;
	static GameAttribute Ga => GameAttribute.gameAttribute;
	static PatternSystem Road => PatternSystem.instance;
	static Controller Car => Game.GetPlayerController();
	static void Run(params string[] commands) { foreach (string c in commands) Runner.Run(c); }

	void Race()
	{
		PlayerPrefs.FilePath = prefs;
		GameData.SaveTutorial(false);
		Runner.Build(prefs);
		Road.patterns = new[] { "... ... ... ... ... ..." };
		Run("frames 30", "click OnClickPlay");
		for (int i = 0; i < 600 && !Game.PlayerIsRunning(); i++) Run("frames 1");
	}

	[Fact]
	public void Explore()
	{
		Race();
		ControllerEnemyRandom e = null;
		for (int i = 0; i < 1200 && e == null; i++) { Run("frames 1"); e = Game.enemyRandom.FirstOrDefault(x => x.IsRunning()); }
		o.WriteLine("t=" + Time.time + " " + e?.name + " " + e?.GetPositionStand() + " car " + Car.GetPositionStand());
		for (int i = 0; i < 2000 && e.transform.position.z - Car.transform.position.z > 4.5f; i++) Run("frames 1");
		o.WriteLine("swipe at " + (e.transform.position.z - Car.transform.position.z));
		Run(e.GetCurrentLaneX() < Car.GetCurrentLaneX() ? "swipe left" : "swipe right");
		for (int i = 0; i < 200; i++) {
			Run("frames 1");
			if (i % 3 == 0) o.WriteLine(i + " e z=" + (e.transform.position.z - Car.transform.position.z) + " ex=" + e.transform.position.x + " cx=" + Car.transform.position.x + " y=" + e.transform.position.y + " run=" + e.IsRunning() + " phys=" + e.PhysicsEnabled() + " life=" + Ga.life + " coin=" + Ga.coin + " hits=" + Missions.instance.PoliceHits + " side=" + Ga.sideHit + " score=" + Ga.distance + " stopBy=" + e.StopByPlayer() + " lanes " + e.GetPositionStand() + "/" + Car.GetPositionStand()+ " spd " + Ga.speed);
		}
	}
}
