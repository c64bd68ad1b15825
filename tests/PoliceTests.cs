using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The jobs of the police ahead: random police cars to ram, the XL enemy.
public class PoliceTests : GameTest
{
	// A police car slows down ahead until it drives alongside; the player swipes into its lane and rams it, which the
	// code counts as a police hit with its score and coins, and the car is knocked off the road.
	static void Ram(ControllerEnemyRandom e, float score, int coins)
	{
		Until(() => !e.IsReachingPlayer(), 2000);
		float hits = Missions.instance.PoliceHits, d = Ga.distance;
		int coin = Ga.coin;
		Runner.Run(e.GetCurrentLaneX() < Car.GetCurrentLaneX() ? "swipe left" : "swipe right");
		Until(() => !e.IsRunning(), 60);
		Runner.Run("frames 2");
		Assert.True(e.StopByPlayer() && e.PhysicsEnabled() && Ga.life > 0);
		Assert.Equal((hits + 1, coin + coins), (Missions.instance.PoliceHits, Ga.coin));
		Assert.True(Ga.distance - d >= score);
	}

	[Fact]
	public void ARandomPoliceCarAppearsAheadAndRammingItIsAPoliceHit()
	{
		Race();
		Until(() => Game.enemyRandom.Any(e => e.IsRunning()), 900);
		ControllerEnemyRandom police = Game.enemyRandom.First(e => e.IsRunning());
		Assert.Contains("ahead: " + police.GetPositionStand() + " +5", Runner.Run("show"));
		Ram(police, Game.scoreAddEnemy, Game.coinsAddEnemy);
	}

	// The XL enemy is forced once enemyXLtimeMax seconds have passed since the police ahead started (min = max leaves
	// out its odds); ramming it gives the XL score and coins. A car with no random police still meets it.
	[Theory]
	[InlineData(3)]
	[InlineData(0)]
	public void TheXLEnemyAppearsWhenDueAndRammingItGivesTheXLReward(int randomEnemies)
	{
		Race(scene: () => typeof(EnemyManager).GetField("maxRandomEnemies", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(EnemyManager.Instance, randomEnemies));
		Game.enemyXLtimeMin = Game.enemyXLtimeMax = 8;
		Until(() => Game.enemyRandom.Count > 0, 300);
		float start = Time.time;
		Until(() => Game.enemyRandomXL.IsRunning(), 900);
		Assert.True(Time.time - start > Game.enemyXLtimeMax);
		Assert.Contains("XL " + Game.enemyRandomXL.GetPositionStand() + " +5", Runner.Run("show"));
		Ram(Game.enemyRandomXL, Game.scoreAddEnemyXL, Game.coinsAddEnemyXL);
	}
}
