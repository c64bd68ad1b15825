// Plays Unity's editor: builds the scene (objects, components, references, inspector values). No game logic here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Obj records every parentless object as an inactive root. Build sets the game's values by hand,
/// lets Fill give defaults to the rest, and activates the roots only at the end, leaving out
/// Prefabs.
/// </summary>
static class Scene
{
	/// <summary>
	/// Layer numbers. Ground marks drivable colliders, and its mask is 1 &lt;&lt; 8 = 256. Tutorial
	/// marks the tutorial trigger boxes.
	/// </summary>
	public const int Ground = 8, Tutorial = 31;
	/// <summary>
	/// Build clears this list, Find searches it and the final loop activates from it.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Road pickups and the roaming police are copied from under this root, which is never
	/// activated.
	/// </summary>
	static Transform prefabs;

	// A scene root stays inactive until Activate, so every Awake sees its inspector values wired, as in a loaded scene.
	public static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		var g = new GameObject(name);
		// A child keeps its local transform, so positions given later are relative to the parent.
		if (parent == null) { g.SetActive(false); roots.Add(g); }
		else g.transform.SetParent(parent, false);
		foreach (Type t in types) g.AddComponent(t);
		return g;
	}
	public static GameObject Obj(string name, Transform parent, Vector3 pos, params Type[] types)
	{
		GameObject g = Obj(name, parent, types);
		g.transform.localPosition = pos;
		return g;
	}
	static BoxCollider Box(GameObject g, Vector3 size, Vector3 center, bool trigger = true)
	{
		// An existing BoxCollider is reused, so a second call resizes it instead of adding
		// another. Boxes are triggers unless trigger is false, as it is for ground.
		var b = g.GetComponent<BoxCollider>() ?? g.AddComponent<BoxCollider>();
		b.size = size; b.center = center; b.isTrigger = trigger;
		return b;
	}
	static T Set<T>(T c, Action<T> values) { values(c); return c; }

	/// <summary>
	/// The walk climbs the base types up to, but not including, MonoBehaviour. It yields the fields
	/// Unity would serialize: public or [SerializeField], not [NonSerialized], not readonly and not
	/// delegates. DeclaredOnly stops a field from being listed twice.
	/// </summary>
	static IEnumerable<FieldInfo> Inspector(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
					&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
					yield return f;
	}
	/// <summary>
	/// Returns the first T under any root, inactive ones included, and throws when there is none.
	/// </summary>
	public static T Find<T>() where T : Component => roots.Select(r => r.GetComponentInChildren<T>(true)).First(c => c != null);
	static bool Ref(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

	// The editor's defaults: a serialized array, list or plain class is never null, and an empty visible object reference is filled with a
	// child of `place(field)` carrying the component the field asks for (`dress` adds what the scripts look up on it).
	public static void Fill(Component c, Func<string, Transform> place, Func<string, int> length, Action<GameObject, string> dress)
	{
		foreach (FieldInfo f in Inspector(c.GetType()))
		{
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
			object v = f.GetValue(c);
			// A null array becomes empty, and a null serializable class with a parameterless
			// constructor is created. Strings and object references are not touched here.
			if (v == null && !Ref(e) && t != typeof(string) && (t.IsArray || t.IsSerializable && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null))
				f.SetValue(c, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t));
			// A field is skipped when it is not an object reference, is hidden, or is already set:
			// a live Unity object, a non-empty array or any other non-null value. A destroyed
			// Unity object counts as unset.
			if (!Ref(e) || f.IsDefined(typeof(HideInInspector)) || (v is UnityEngine.Object o ? (bool)o : v is Array a ? a.Length > 0 : v != null)) continue;
			if (!t.IsArray) { f.SetValue(c, Node(f.Name, e, place(f.Name), dress)); continue; }
			// Element i is named field + i. With Build's length of 3, a field "spots" gets spots0,
			// spots1 and spots2.
			Array arr = Array.CreateInstance(e, length(f.Name));
			for (int i = 0; i < arr.Length; i++) arr.SetValue(Node(f.Name + i, e, place(f.Name), dress), i);
			f.SetValue(c, arr);
		}
	}
	/// <summary>
	/// The result is the GameObject, its Transform, or an existing or new component. Abstract types
	/// and plain Component or Behaviour fall back to UISprite, since AddComponent cannot create
	/// those. dress runs last.
	/// </summary>
	static object Node(string name, Type t, Transform parent, Action<GameObject, string> dress)
	{
		GameObject g = Obj(name, parent);
		object r = t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform
			: g.GetComponent(t) ?? g.AddComponent(t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) ? typeof(UISprite) : t);
		dress?.Invoke(g, name);
		return r;
	}

	public static void Build()
	{
		roots.Clear();
		// Prefabs is created first and is the one root the final loop leaves inactive.
		prefabs = Obj("Prefabs", null).transform;
		GameObject singleton = Obj("GameSingleton", null, typeof(GameAttribute));
		GameObject gc = Obj("GameController", null, typeof(GameController), typeof(Missions), typeof(DailyMission), typeof(CollectMission),
			typeof(SettingMaterial), typeof(EnemyManager), typeof(BossManager), typeof(AppEventHandler));
		GameObject sound = Obj("SoundManager", null, typeof(SoundManager), typeof(CoinSoundManager));
		// Each sound name gets its own AudioSource child. Coin is among them, which Item's coin
		// pickup plays through CoinSoundManager.
		foreach (string s in "BoxOpen BoxReward BuyClick Coin CountDown EnemyIntro FallRamp Go InitSkid InitSkidBang Jump NewRecord Nitro NitroStart PauseMusic Rain SaveMe Score Swap Thunder UseItem".Split(' '))
			Obj(s, sound.transform, typeof(AudioSource));
		Obj("ColliderSpawnCheck", null, new Vector3(0, 0, 20), typeof(ColliderSpawnCheck));
		RenderSettings.skybox = new Material();
		Road(Obj("PatternSystem", null, typeof(PatternSystem)).GetComponent<PatternSystem>());
		Game(gc.GetComponent<GameController>(), gc);
		Shop(Obj("ShopCharacter", null, typeof(ShopCharacter)).GetComponent<ShopCharacter>());
		GameObject cam = Obj("Main Camera", null, new Vector3(2, 2.5f, 6), typeof(Camera), typeof(CameraFollow), typeof(Blur), typeof(Animation), typeof(AudioListener));
		Camera(cam);
		gc.GetComponent<GameController>().cameraFol = cam.GetComponent<CameraFollow>();
		Gui.Build();
		// Only components from the game's assembly are filled, each with children under itself and
		// arrays of 3. ToArray takes a snapshot first, because Fill adds objects while it runs.
		foreach (Component c in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToArray())
			if (c.GetType().Assembly == typeof(GameController).Assembly) Fill(c, f => c.transform, f => 3, null);
		// Activation comes last, one root at a time in creation order, so start-up code finds
		// every reference already wired.
		foreach (GameObject r in roots) if (r.transform != prefabs) r.SetActive(true);
	}

	static void Game(GameController g, GameObject go)
	{
		g.posStartSaveMe = Vector3.zero;
		g.enemyFollowDistanceDefault = 8; g.enemyFollowDistanceSmall = 6; g.nearCrossDistAfter = 5;
		// Min and max are paired index by index: 10–20, 30–45 and 60–90.
		g.moreEnemiesTimeMin = new float[] { 10, 30, 60 };
		g.moreEnemiesTimeMax = new float[] { 20, 45, 90 };
		// Item reads stop[0] and stop[1] as indices into the crossing borders, here border 0 and
		// border 3.
		g.crossStops = new[] { new GameController.CrossStop { stop = new[] { 0, 3 } } };
		g.tutorialColliders = Obj("TutorialColliders", go.transform);
		// Two trigger boxes, 9 wide and 5 long, sit at z 57 and z 87.
		foreach (var (n, z) in new[] { ("1", 57f), ("2", 87f) })
		{
			GameObject t = Obj(n, g.tutorialColliders.transform, new Vector3(0, 1, z));
			t.layer = Tutorial;
			Box(t, new Vector3(9, 2, 5), Vector3.zero);
		}
		string[] steps = { "left", "Swipe left", "right", "Swipe right", "jump", "Swipe up to jump", "shield", "Double tap for a shield", "nitro", "Take the nitro", "enemy", "Ram the police car" };
		// The entries are flat id/text pairs, so 12 / 2 = 6 steps, and step i takes entries 2i and
		// 2i + 1.
		g.tutorialSteps = Enumerable.Range(0, steps.Length / 2).Select(i => new GameController.TutorialStep { id_NeverChange = steps[2 * i], text = steps[2 * i + 1] }).ToArray();
		// Each name plus "Particles" must be a public GameController field, such as rainParticles,
		// which Runner's Show reads.
		foreach (string p in "cloud bill road newspaper dust rain snow lightning".Split(' '))
			typeof(GameController).GetField(p + "Particles").SetValue(g, Obj(p + "Particles", go.transform, typeof(ParticleSystem), typeof(EllipsoidParticleEmitter)));
		Set(go.GetComponent<SettingMaterial>(), m => { m.materials = new[] { new Material(), new Material() }; });
		// An amount of 0 means one Box. The rewards are 100, 200, 300 and 500 coins, then a box.
		go.GetComponent<DailyMission>().rewards = new[] { 100, 200, 300, 500, 0 }.Select((a, i) => new DailyMission.Reward { item = a == 0 ? DailyMission.RewardType.Box : DailyMission.RewardType.Coin, amount = a == 0 ? 1 : a }).ToArray();
		// Collecting 10 gives 500 coins, 20 gives 2 impulses and 30 gives 5 bills.
		go.GetComponent<CollectMission>().missions = new[] { (10, CollectMission.RewardType.Coin, 500), (20, CollectMission.RewardType.Impulse, 2), (30, CollectMission.RewardType.Bill, 5) }
			.Select(m => new CollectMission.Mission { amount = m.Item1, reward = new CollectMission.Reward { item = m.Item2, amount = m.Item3 } }).ToArray();
		EnemyManager em = go.GetComponent<EnemyManager>();
		// These EnemyManager fields are private, so Private sets them. Both police cars live under
		// Prefabs and stay inactive.
		Private(em, "randomEnemyPrefabs", new[] { Car("PoliceCar", prefabs, typeof(ControllerEnemyRandom), "Enemy", new Vector3(1.6f, 1.4f, 3.6f)) });
		Private(em, "specialEnemyPrefab", Car("PoliceXL", prefabs, typeof(ControllerEnemyRandom), "Enemy", new Vector3(2f, 2.2f, 6f)));
		((GameObject)typeof(EnemyManager).GetField("specialEnemyPrefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(em)).GetComponent<ControllerEnemyRandom>().isEnemyRandomXL = true;
	}
	/// <summary>
	/// GetField on the runtime type does not return private fields declared on a base class.
	/// </summary>
	public static void Private(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

	// A car: the controller's box, rigidbody and sound on the root; the model (tag PlayerModel) with its shadow and wheels.
	public static GameObject Car(string name, Transform parent, Type controller, string tag, Vector3 size)
	{
		// The controller type is a parameter, so the player, the follower and the roaming police
		// share this layout.
		GameObject car = Obj(name, parent, typeof(Rigidbody), typeof(AudioSource), typeof(ParticlesSystem), typeof(Item), controller, typeof(AnimatorController));
		car.tag = tag;
		car.transform.localPosition = new Vector3(0, 0.1f, 0);
		// The centre sits at half the height, so the bottom of the box is at the car's origin.
		Box(car, size, new Vector3(0, size.y / 2, 0));
		Set(car.GetComponent<Rigidbody>(), r => { r.isKinematic = true; r.useGravity = false; });
		// groundMask 256 selects only the Ground layer. The masks of 1 select layer 0, Default.
		Set(car.GetComponent<Controller>(), c => { c.gravity = 20; c.jumpValue = 12; c.groundMask = 1 << Ground; c.itemMask = 1; c.itemPlayerMask = 1; });
		// Obstacle is where Item's hit types begin, so touching any car is a collision.
		car.GetComponent<Item>().typeItem = Item.TypeItem.Obstacle;
		GameObject model = Obj("Model", car.transform, typeof(Animator), typeof(MeshRenderer));
		model.tag = "PlayerModel";
		Obj("Shadow", model.transform, typeof(MeshRenderer)).tag = "Shadow";
		Obj("WheelFront", model.transform, new Vector3(0, 0.3f, 1), typeof(WheelRotation));
		Obj("WheelRear", model.transform, new Vector3(0, 0.3f, -1), typeof(WheelRotation));
		car.GetComponent<Controller>().magnet = Obj("Magnet", car.transform, typeof(Magnet));
		// The magnet's trigger is 9 wide and 16 long, centred 4 ahead, and the magnet gets its own
		// kinematic rigidbody.
		Box(car.GetComponent<Controller>().magnet, new Vector3(9, 3, 16), new Vector3(0, 1, 4));
		Set(car.GetComponent<Controller>().magnet.AddComponent<Rigidbody>(), r => { r.isKinematic = true; r.useGravity = false; });
		return car;
	}

	static void Shop(ShopCharacter s)
	{
		// This needs s.players to be non-null already, since Fill runs later. Cars are named Car0,
		// Car1 and so on, and only Car0 stays active.
		foreach (var (cd, i) in s.players.Select((c, i) => (c, i)))
		{
			cd.player = Car("Car" + i, s.transform, typeof(Controller), "Player", new Vector3(1.4f, 1.2f, 2.4f));
			if (i > 0) cd.player.SetActive(false);
		}
		foreach (ShopCharacter.SkinData sk in s.skins) sk.material = new Material();
		s.enemyFollow = Car("PoliceFollow", s.transform, typeof(ControllerEnemyFollow), "Enemy", new Vector3(1.6f, 1.4f, 3.6f));
		s.enemyFollow.AddComponent<PoliceSiren>();
		// The follower starts 20 behind the origin.
		s.enemyFollow.transform.position = new Vector3(0, 0.1f, -20);
		s.skinDommy = Obj("SkinDommy", s.transform, typeof(Animator));
		s.buildingsBehind = new[] { Obj("BuildingBehind", s.transform, new Vector3(0, 0, -30)) };
		s.buildingsBehind[0].SetActive(false);
	}

	static void Camera(GameObject cam)
	{
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(15, 200, 0);
		cam.GetComponent<Animation>()["Ini"].clip.length = 3;
		// The negative distances place the camera behind the car.
		Set(cam.GetComponent<CameraFollow>(), c => { c.distanceDefault = -6; c.distanceSmall = -5; c.speedStart = 1; });
	}

	// The road's prefabs, kept under the inactive "Prefabs" root so only their copies run.
	static void Road(PatternSystem ps)
	{
		ps.buildings = new[] { Block("Block", Building.TypeBuilding.Standard) };
		GameObject cross = Block("Crossing", Building.TypeBuilding.Cross);
		// The crossing gets Min and Max markers at x −2.7 and x 2.7, z 10 and z 20.
		Obj("Min", cross.transform, new Vector3(-2.7f, 0, 10));
		Obj("Max", cross.transform, new Vector3(2.7f, 0, 20));
		// Crossing cars sit at x ±12 facing inward: yaw 90 turns forward to +x at x −12, and yaw
		// −90 turns it to −x at x 12.
		foreach (var (x, yaw) in new[] { (-12f, 90f), (12f, -90f) })
			Pickup("CrossCar", Item.TypeItem.Cross_Moving_Obstacle, new Vector3(1.6f, 1.4f, 3.6f), cross.transform, new Vector3(x, 0, 15)).transform.localRotation = Quaternion.Euler(0, yaw, 0);
		ps.crossBuildings = new[] { cross };
		ps.obstacles = new[] { Pickup("ParkedCar", Item.TypeItem.Obstacle, new Vector3(1.6f, 1.4f, 3.6f)), Pickup("Barrier", Item.TypeItem.Obstacle_Barricade, new Vector3(1.8f, 0.6f, 0.5f)),
			Pickup("OncomingCar", Item.TypeItem.Moving_Obstacle, new Vector3(1.6f, 1.4f, 3.6f)) };
		// Item moves an oncoming car along its forward, which this turn points down −z.
		ps.obstacles[2].transform.rotation = Quaternion.Euler(0, 180, 0);
		ps.ramps = new[] { Ramp() };
		Vector3 p = new Vector3(0.8f, 0.8f, 0.8f);
		ps.coin = Pickup("Coin", Item.TypeItem.Coin, p); ps.nitro = Pickup("Nitro", Item.TypeItem.Nitro, p); ps.magnet = Pickup("MagnetItem", Item.TypeItem.Magnet, p);
		ps.multiply = Pickup("Multiply", Item.TypeItem.Multiply, p); ps.jumpDouble = Pickup("JumpDouble", Item.TypeItem.JumpDouble, p); ps.bill = Pickup("Bill", Item.TypeItem.Bill, p);
		ps.magicBox = Pickup("MagicBox", Item.TypeItem.MagicBox, p); ps.symbol = Pickup("Symbol", Item.TypeItem.Symbol, p); ps.collect = Pickup("Collect", Item.TypeItem.Collect, p);
		ps.verticalObstacle = Pickup("VerticalObstacle", Item.TypeItem.Vertical_Obstacle, new Vector3(1.6f, 3f, 0.6f));
		// Pickup prefabs are raised to y 0.5, and their boxes stay centred on them.
		foreach (GameObject g in new[] { ps.coin, ps.nitro, ps.magnet, ps.multiply, ps.jumpDouble, ps.bill, ps.magicBox, ps.symbol, ps.collect })
			g.transform.position = new Vector3(0, 0.5f, 0);
	}
	static GameObject Block(string name, Building.TypeBuilding type)
	{
		GameObject b = Obj(name, prefabs, typeof(Building));
		b.GetComponent<Building>().typeBuilding = type;
		GameObject ground = Obj("Ground", b.transform);
		ground.layer = Ground;
		// Height 1 centred at y −0.5 puts the top face at y 0, and the box runs from z 0 to z 30.
		// It is solid, not a trigger.
		Box(ground, new Vector3(9, 1, 30), new Vector3(0, -0.5f, 15), false);
		return b;
	}
	static GameObject Pickup(string name, Item.TypeItem type, Vector3 size, Transform parent = null, Vector3 pos = default)
	{
		GameObject g = Obj(name, parent ?? prefabs, pos, typeof(Item), typeof(MeshRenderer));
		g.tag = "Item";
		g.GetComponent<Item>().typeItem = type;
		// Types before Obstacle centre the box on the object. Later types rest it on the ground,
		// so the barrier's height of 0.6 gives a centre at y 0.3.
		Box(g, size, new Vector3(0, type < Item.TypeItem.Obstacle ? 0 : size.y / 2, 0));
		return g;
	}
	// A ramp: its start and end triggers (tag Ramp) and the sloped ground they point at.
	static GameObject Ramp()
	{
		GameObject r = Pickup("Ramp", Item.TypeItem.Obstacle, new Vector3(1.6f, 0.2f, 4));
		r.tag = "Untagged";
		r.GetComponent<BoxCollider>().center = new Vector3(0, 0.1f, 2);
		GameObject slope = Obj("Slope", r.transform, new Vector3(0, 1, 2));
		slope.layer = Ground;
		// A rotation of −26.5° about x lifts the slope's far end.
		slope.transform.localRotation = Quaternion.Euler(-26.5f, 0, 0);
		Box(slope, new Vector3(1.6f, 0.1f, 4.5f), Vector3.zero, false);
		foreach (var (n, z) in new[] { ("Ini", 0.25f), ("Fin", 3.9f) })
		{
			// Triggers sit at z 0.25 and z 3.9, raised to z / 2 + 0.5 to follow the slope, so Fin
			// is centred at y 2.45.
			GameObject t = Obj(n, r.transform, new Vector3(0, z / 2 + 0.5f, z), typeof(Ramp));
			t.tag = "Ramp";
			Box(t, new Vector3(1.6f, 1, 0.4f), Vector3.zero);
			Set(t.GetComponent<Ramp>(), x => { x.ini = n == "Ini"; x.fin = n == "Fin"; x.ramp = slope.transform; });
		}
		return r;
	}
}
