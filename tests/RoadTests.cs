/*
 * Checks how a race runs on the road: lanes, jumps, pickups, the ramp, side hits and crashes,
 * pickup timing and the day and night cycle. Most tests start a race on an empty road through
 * Race, then copy the game's own prefabs in front of the car with Ahead. They step frames with Run
 * and Until, and they read the live scene through the static shortcuts Y, Z, Parked and Laid. All
 * state here is the single running scene and the singletons on it, so each check depends on what
 * the earlier steps of the same test left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of the road: a laid road, lanes and jumps, pickups and their effects, the ramp, the crash.
public class RoadTests : GameTest
{
	// The game's own prefab, copied into the car's lane dz ahead.
	static Item Ahead(GameObject prefab, float dz, float dx = 0)
	{
		// Only x is chosen against the lanes. dx is an offset from the car's lane, so passing
		// GetLeftLaneX() - GetCurrentLaneX() puts the copy in the left lane whichever lane the car
		// is in. The height and rotation stay the prefab's own.
		var g = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(Car.GetCurrentLaneX() + dx, prefab.transform.position.y, Car.transform.position.z + dz), prefab.transform.rotation);
		// A Unity copy keeps the prefab's active flag, so it is switched on here to take part in
		// the race.
		g.SetActive(true);
		return g.GetComponent<Item>();
	}

	static float Y => Car.transform.position.y;
	static float Z => Car.transform.position.z;
	/// <summary>
	/// The first obstacle prefab whose type is exactly Obstacle. First throws if the road lists
	/// none.
	/// </summary>
	static GameObject Parked => Road.obstacles.First(o => o.GetComponent<Item>().typeItem == Item.TypeItem.Obstacle);
	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects and assets, so only items active in the
	/// scene are kept. Objects that also carry a Controller, which are the cars, are dropped.
	/// </summary>
	static Item[] Laid() => Resources.FindObjectsOfTypeAll(typeof(Item)).Cast<Item>().Where(i => i.gameObject.activeInHierarchy && i.GetComponent<Controller>() == null).ToArray();

	[Fact]
	public void TheRoadIsLaidAheadWithItsItemsAndTakenBackBehind()
	{
		Race(empty: false);
		float[] lanes = { Game.GetLeftLaneX(), Game.GetMiddleLaneX(), Game.GetRightLaneX() };
		// The road is checked twice, 800 frames apart, so both the road first laid and the road
		// after it has moved on are covered.
		for (int k = 0; k < 2; k++)
		{
			float[] z = Resources.FindObjectsOfTypeAll(typeof(Building)).Cast<Building>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.transform.position.z).OrderBy(v => v).ToArray();
			// Neighbouring buildings must sit exactly one blockLength apart, to 3 decimals, which
			// leaves no gaps and no overlaps.
			Assert.All(z.Zip(z.Skip(1)), p => Assert.Equal(Road.blockLength, p.Second - p.First, 3));
			// The first block must cover the point behindDistance behind the car, which shows that
			// blocks further back were taken away.
			Assert.True(z[0] + Road.blockLength >= Z - Road.behindDistance && z[0] <= Z - Road.behindDistance + Road.blockLength);
			Assert.True(z.Last() + Road.blockLength > Z + Road.aheadDistance - 1);
			Item[] items = Laid().Where(i => i.transform.position.z > Z).ToArray();
			Assert.Contains(items, i => i.typeItem == Item.TypeItem.Coin);
			Assert.All(items, i => Assert.Contains(lanes, x => Mathf.Abs(i.transform.position.x - x) < 0.01f));
			// Every laid item typed Obstacle or higher in the enum must be in the road's active
			// obstacle list and the reverse. Both lists are sorted by instance id so that only
			// their contents are compared.
			Assert.Equal(Laid().Where(i => i.typeItem >= Item.TypeItem.Obstacle).Select(i => i.gameObject).OrderBy(g => g.GetInstanceID()), Road.GetActiveObstacles().OrderBy(g => g.GetInstanceID()));
			Run("frames 800");
		}
		Assert.True(Z > 60);
	}

	[Fact]
	public void SwipesChangeLanesAndJump()
	{
		Race();
		Run("swipe left");
		Until(() => Mathf.Abs(Car.transform.position.x - Game.GetLeftLaneX()) < 0.01f, 60);
		Assert.Equal(Controller.Position.Left, Car.GetPositionStand());
		// Going from the left lane to the right lane takes two swipes through the middle, with 30
		// frames for the first lane change to finish.
		Run("swipe right", "frames 30", "swipe right");
		Until(() => Mathf.Abs(Car.transform.position.x - Game.GetRightLaneX()) < 0.01f, 60);
		float ground = Y, top = Y;
		Run("swipe up");
		Assert.True(Car.isJump);
		for (int i = 0; i < 120; i++) { Run("frames 1"); top = Mathf.Max(top, Y); }
		Assert.True(top > ground + 1 && !Car.isJump);
		Assert.Equal(ground, Y, 2);
	}

	[Fact]
	public void WithTheDoubleJumpPickupASecondSwipeUpInTheAirJumpsOnceMore()
	{
		Race();
		float ground = Y;
		// The top of a jump whose swipes up come 8 frames apart.
		float Top(int swipes)
		{
			float top = Y;
			Run("swipe up");
			for (int i = 1; i < swipes; i++) { Run("frames 8", "swipe up"); top = Mathf.Max(top, Y); }
			for (int i = 0; i < 300 && Car.isJump; i++) { Run("frames 1"); top = Mathf.Max(top, Y); }
			Assert.Equal(ground, Y, 2);
			return top;
		}
		float single = Top(1);
		// With no pickup, a second swipe in the air must not raise the top by more than the single
		// jump's, to 1 decimal.
		Assert.Equal(single, Top(2), 1);
		Ahead(Road.jumpDouble, 4);
		Until(() => Car.isDoubleJump, 100);
		float twice = Top(2);
		Assert.True(twice > single + 1);
		Assert.Equal(twice, Top(3), 1);
	}

	[Fact]
	public void CoinsAndPickupsInTheLaneGiveTheirEffectsAndHudTimers()
	{
		Race();
		var gui = GUIController.instance;
		// The coins at 4, 5 and 6 are closer than the bill at 8, so by the time the bill is
		// counted all three coins are taken. The extra frame lets the HUD texts catch up.
		foreach (float dz in new[] { 4f, 5f, 6f }) Ahead(Road.coin, dz);
		Ahead(Road.bill, 8);
		Until(() => Ga.bill == 1, 200);
		Run("frames 1");
		Assert.Equal((3, "3", "1"), (Ga.coin, gui.coins.text, gui.bills.text));
		float speed = Ga.speed, sprint = Road.nitro.GetComponent<Item>().sprintSpeed;
		Ahead(Road.nitro, 4);
		Until(() => Car.IsSprintActive(), 200);
		Assert.Equal(speed + sprint, Ga.speed, 3);
		Ahead(Road.magnet, 4);
		Until(() => Car.IsMagnetActive(), 100);
		// This coin sits in the left lane while the car stays in its own lane, so only the magnet
		// can bring the coin count to 4.
		Ahead(Road.coin, 6, Game.GetLeftLaneX() - Car.GetCurrentLaneX());
		Until(() => Ga.coin == 4, 100);
		Ahead(Road.multiply, 4);
		// The double jump lies beyond the multiplier, so once isDoubleJump is set the multiplier
		// at 4 has been taken as well.
		Ahead(Road.jumpDouble, 8);
		Until(() => Car.isDoubleJump, 100);
		Assert.True(Car.IsMultiplyActive() && gui.x2score.gameObject.activeInHierarchy);
		UISlider[] bars = { gui.itemBar1, gui.itemBar2, gui.itemBar3 };
		float[] before = bars.Select(b => b.value).ToArray();
		Run("frames 30");
		Assert.True(gui.itemIcon1.enabled && gui.itemIcon2.enabled && gui.itemIcon3.enabled);
		// After 30 frames each timer bar must lie strictly between 0 and its earlier value, which
		// shows all three are counting down.
		Assert.All(bars.Zip(before), p => Assert.True(p.First.value > 0 && p.First.value < p.Second));
	}

	// A power-up taken again while it lasts starts its time anew, and that time still runs down a second a second.
	[Fact]
	public void APowerUpTakenAgainWhileItLastsCountsDownOnce()
	{
		Race();
		foreach (var (item, time) in new (GameObject, System.Func<float>)[] { (Road.nitro, () => Car.timeSprint), (Road.magnet, () => Car.timeMagnet), (Road.multiply, () => Car.timeMultiply) })
		{
			Ahead(item, 4);
			Until(() => time() > 0, 100);
			Run("frames 30");
			float t = time();
			Ahead(item, 4);
			// The second pickup must raise the timer above what was left after 30 frames. The 60
			// frames that follow must then take 0.9 to 1.1 seconds off it, not twice that.
			Until(() => time() > t, 100);
			t = time();
			Run("frames 60");
			Assert.InRange(t - time(), 0.9f, 1.1f);
		}
	}

	[Fact]
	public void TheMultiplierDoublesTheScoreGainOfTheDistanceDriven()
	{
		Race();
		float reward = Missions.instance.GetScoreMultiplyReward();
		float d = Ga.distance, z = Z;
		Run("frames 60");
		// Score grows as distance driven times the mission reward. For example, 10 m with a reward
		// of 1 adds 10, and with the multiplier active it adds 20.
		Assert.Equal((Z - z) * reward, Ga.distance - d, 1);
		Ahead(Road.multiply, 4);
		Until(() => Car.IsMultiplyActive(), 100);
		d = Ga.distance; z = Z;
		Run("frames 60");
		Assert.Equal((Z - z) * reward * 2, Ga.distance - d, 1);
	}

	[Fact]
	public void ARampLiftsTheCarWhichLandsWithTheRampBonus()
	{
		Race();
		Ahead(Road.ramps[0], 10);
		float ground = Y, top = Y, d = Ga.distance, bonus = 0;
		for (int i = 0; i < 300; i++)
		{
			Run("frames 1");
			top = Mathf.Max(top, Y);
			// The largest gain in a single frame catches the one-off ramp bonus, which would be
			// lost if the gain were summed over the whole run.
			bonus = Mathf.Max(bonus, Ga.distance - d);
			d = Ga.distance;
		}
		Assert.True(top > ground + 1.5f);
		Assert.True(Y < ground + 0.2f && Ga.life > 0);
		Assert.True(bonus >= Game.scoreAddRamp);
	}

	[Fact]
	public void AnObstacleHitHeadOnCrashesTheCarEvenWithSideHitsLeft()
	{
		Race();
		// Waiting for the side hits to be restored shows that a head-on crash ignores them.
		Until(() => Ga.SideHitRestored(), 1200);
		Ahead(Parked, 8);
		Until(() => Ga.life <= 0, 200);
		float z = Z;
		Until(() => GUIController.instance.IsPanelSaveMe(), 600);
		Assert.True(Z < z + 1);
	}

	// Rules the jobs rest on.
	[Fact]
	public void ASideHitBouncesBackAndSpendsASideHitTheLastOneCrashes()
	{
		Race();
		Until(() => Ga.SideHitRestored(), 1200);
		float speed = Ga.speed;
		// The parked car sits 1.5 ahead in the left lane, so swiping left runs into its side. The
		// car is expected back in the middle lane with one side hit spent and its speed cut by
		// speedLessSideHit.
		Ahead(Parked, 1.5f, Game.GetLeftLaneX() - Car.GetCurrentLaneX());
		Run("swipe left", "frames 30");
		Assert.Equal(Controller.Position.Middle, Car.GetPositionStand());
		Assert.Equal((1f, Ga.sideHitMax - 1), (Ga.life, Ga.sideHit));
		Assert.Equal(speed - Game.speedLessSideHit, Ga.speed, 3);
		Ahead(Parked, 1.5f, Game.GetLeftLaneX() - Car.GetCurrentLaneX());
		Run("swipe left", "frames 30");
		Assert.Equal(0f, Ga.life);
	}

	[Fact]
	public void AShieldOrTheNitroSmashesAnObstacleAndTheNitroEndsAtTheNormalSpeed()
	{
		Race();
		Run("click OnClickGPOpenConsumibles", "click OnClickGPUseShield", "click OnClickGPCloseConsumibles", "frames 10");
		Assert.True(Car.IsShieldActive());
		float d = Ga.distance;
		Item o = Ahead(Parked, 6);
		Until(() => !o.gameObject.activeSelf, 200);
		Run("frames 2");
		Assert.True(Ga.life > 0 && !Car.IsShieldActive());
		Assert.True(Ga.distance - d >= Game.scoreAddObs);
		Ahead(Road.nitro, 4);
		Until(() => Car.IsSprintActive(), 200);
		o = Ahead(Parked, 8);
		Until(() => !o.gameObject.activeSelf, 200);
		Assert.True(Ga.life > 0);
		Until(() => !Car.IsSprintActive(), 900);
		Run("frames 120");
		// Once the sprint has ended and 120 frames have run, the speed must equal the value
		// computed without any effects.
		Assert.Equal(Ga.GetSpeedWithoutEffects(), Ga.speed);
	}

	// Timers hold the race time of the last pickup laid: each type waits its own minimum time, the
	// power-ups also powerupMinTime after one another, and the rest pass their odds.
	[Fact]
	public void TimedPickupsAreLaidOnlyWhenDue()
	{
		Race();
		Road.patterns = new[] { "p.. p.. p.. p.. p.. p.." };
		// Bill odds of 100, with box and collectible odds of 0, leave the timers as the only thing
		// that decides which pickups are laid.
		Game.billOdds = 100; Game.magicBoxOdds = 0; Game.collectOdds = 0;
		string Lay(float t)
		{
			// Sets the race time, lays the road again and lists the laid non-coin pickup types
			// below TunnelEntrance2L, sorted and joined with commas. Each call starts from the
			// timers the earlier calls left, so the Magnet laid at 16 does not come back at 21 or
			// 27.
			Game.raceTime = t;
			Road.Reseted();
			return string.Join(",", Laid().Where(i => i.typeItem < Item.TypeItem.TunnelEntrance2L && i.typeItem != Item.TypeItem.Coin).Select(i => i.typeItem).OrderBy(x => x));
		}
		Assert.Equal("", Lay(0));
		Assert.Equal("Magnet,Symbol", Lay(16));
		Assert.Equal("Bill", Lay(21));
		Assert.Equal("Nitro", Lay(27));
	}

	// A minute of day, the fall of night with its rain or snow and lightning, half a minute of night, then day again.
	[Fact]
	public void DayGoesToNightWithRainOrSnowAndBackInAboutTwoMinutes()
	{
		Race();
		SettingMaterial sky = SettingMaterial.instance;
		float day = sky.brightness;
		Until(() => Game.rainParticles.activeSelf || Game.snowParticles.activeSelf, 5000);
		Assert.True(sky.IsNight() && Game.rainParticles.activeSelf != Game.snowParticles.activeSelf && Game.lightningParticles.activeSelf);
		// Day counts as back once the brightness is within 0.01 of the value read at the start of
		// the race.
		Until(() => sky.brightness >= day - 0.01f, 3000);
		Assert.False(Game.rainParticles.activeSelf || Game.snowParticles.activeSelf || Game.lightningParticles.activeSelf);
	}
}
