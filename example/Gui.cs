// Plays Unity's editor for the menus: the NGUI root, its panels and a widget for each GUIController reference.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Build runs once and in order: it creates the root and cameras, then one object per panel field
/// of GUIController, then passes place, length and Dress to Scene.Fill. After that it wires grids,
/// tutorial steps and mission updaters through the references Fill has assigned.
/// </summary>
static class Gui
{
	// Which panel a reference sits on, by its name; the first match wins, the rest sit on the main menu.
	static readonly (string, string)[] Panels = {
		("", "^(guiWait|camera)"), ("panelLoad", "^loadingBar$"), ("panelSaveMe", "^saveMe"), ("panelDialog", "^dialog"),
		("panelInfoMission", "(?i)InfoMission"), ("panelInfoRecord", "^(recordLb|skinRecord)"), ("panelScore", "^(final|highScore$|skinScore)"),
		("panelOptions", "Options$|^(restoreButton|restoreLabel|leaderboardText)$"), ("panelBuyBoxInfo", "^boxInfoReward"),
		("panelReward", "^(box(Info)?(Btt|Particles|InParticles|ItemBack2?|Impulse|Shield|FullMultiply|Coin|Bill|PackCoin|PackBill|Car|Skin)?$|textBox|textRewardCl)"),
		("panelBuyBox", "^box"), ("panelCoins", "^buyCoins(Amount|Price|Buttons)"), ("panelBills", "^buyBills(Amount|Price|Buttons)"),
		("panelBuyConsum", "^(impulse|shield|fullMultiply)(Price|CoinPrice|BillPrice|Amount)$|^consTotalCoins$|^item(s3D|Backs)$"),
		("panelShop", "^buy(Coins|Bills|Consum|Box)Btt|^(consum|box|coin|bill)Spark$"),
		("panelUpgrades", "^(nitro|magnet|multScore)(Button|Price|CoinPrice|BillPrice)$|Bars$|^upgradeSpark$"),
		("panelPlayer", "^(pedestal3D|buy(Car|Skin|Upgrade)Btt(Active)?|(car|skin)Spark)$"), ("panelSkin", "^skin|Skin"), ("panelCar", "^car|Car"),
		("panelPause", "GP$|GP\\d|DM2|DMpause|^reward2?3D$"), ("panelMissionDaily", "DM"), ("panelMissionCollect", "CL"),
		("panelMissionGP", "MM\\d?$|^buyMission(Labels|Buttons|Prices)"), ("panelMission", "^buyMission|^(gp|daily|weekly)Spark$"),
		("panelConsumibles", "^(showConsumibles|consumible)"),
		("panelPlay", "^(score|coins|bills|collects|x2score|coinIcon|billIcon|collectIcon|billIconSpark|collectIconSpark|goAnim|countDownAnim|pauseBtt|tutorial|textAdd|missionReward|dailyMissionHub|dailyHubSpark|rewardHubSpark|item|icon\\dSpark|(nitro|magnet|mult|shield|fullmult|impulse)Spark)"),
	};
	public static GameObject root;
	/// <summary>
	/// Keyed by GUIController field name, such as "panelShop". A lookup like panels["panelIni"]
	/// requires a public GameObject field of exactly that name, or it throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, GameObject> panels;

	static GUIResolution.Device Dev(string n, int w, int h) => new GUIResolution.Device { name = n, width = w, height = h };

	public static void Build()
	{
		root = Scene.Obj("UIRoot", null, typeof(UIRoot), typeof(GUIResolution), typeof(GUIController), typeof(GUICallbacks), typeof(SocialRewardController));
		root.transform.position = new Vector3(0, 1000, 0);
		// One screen size per device.
		root.GetComponent<GUIResolution>().deviceList = new[] { Dev("Android", 1080, 1920), Dev("iPhone5", 640, 1136), Dev("iPad", 1536, 2048) };
		GUIController gui = root.GetComponent<GUIController>();
		gui.cameraGUI = Scene.Obj("cameraGUI", root.transform, new Vector3(0, 0, -10), typeof(Camera), typeof(Blur));
		gui.cameraGUI3D = Scene.Obj("cameraGUI3D", root.transform, new Vector3(0, 0, -10), typeof(Camera), typeof(Blur));
		panels = new Dictionary<string, GameObject>();
		// Only public GameObject fields whose names begin with "panel" become panels; any other
		// field is left to Scene.Fill.
		foreach (FieldInfo f in typeof(GUIController).GetFields().Where(f => f.Name.StartsWith("panel") && f.FieldType == typeof(GameObject)))
		{
			GameObject p = Scene.Obj(f.Name, root.transform, typeof(UIPanel), typeof(UISprite), typeof(TweenPosition), typeof(TweenScale));
			// Every panel except panelLoad starts hidden, so the loading bar is the only panel
			// shown at start.
			p.SetActive(f.Name == "panelLoad");
			// The same object goes into the dictionary and into the controller's field.
			f.SetValue(gui, panels[f.Name] = p);
		}
		// A sub-panel sits under the panel whose Open method shows it with its siblings.
		foreach (var (parent, subs) in new[] { ("panelPlayer", "Skin Car Upgrades"), ("panelMission", "MissionGP MissionDaily MissionCollect"), ("panelShop", "Coins Bills BuyConsum BuyBox") })
			foreach (string sub in subs.Split(' ')) panels["panel" + sub].transform.SetParent(panels[parent].transform, false);
		// The empty panel name stands for the root itself. The list keeps the order of Panels, so
		// First() in place takes the earliest match. For example, "boxInfoRewardText" matches both
		// panelBuyBoxInfo and panelBuyBox's "^box", but it lands on panelBuyBoxInfo.
		var rules = Panels.Select(r => (r.Item1 == "" ? root.transform : panels[r.Item1].transform, new Regex(r.Item2))).ToList();
		ShopCharacter shop = Scene.Find<ShopCharacter>();
		int cars = shop.players.Length, skins = shop.skins.Length;
		int days = Scene.Find<DailyMission>().rewards.Length, collects = Scene.Find<CollectMission>().missions.Length;
		// Tests run in order and the first match decides. "buyCoinsAmounts" gets
		// buyCoinsAmount.Length because the buyCoins test comes before the "Amounts" test.
		// "bannerTop" gets 4, and a name matching nothing gets 3.
		Func<string, int> length = n => Regex.IsMatch(n, "^(car|boxCar)") ? cars : Regex.IsMatch(n, "^(skin|boxSkin)") ? skins : n.EndsWith("DM") ? days
			: n.StartsWith("buyCoins") ? shop.buyCoinsAmount.Length : n.StartsWith("buyBills") ? shop.buyBillsAmount.Length : n.EndsWith("Bars") ? shop.nitroLevels.Length
			: n.Contains("CL") ? collects : n.StartsWith("banner") ? 4 : n.EndsWith("Amounts") ? 5 : 3;
		// Each reference sits in a button holder of its own, so `x.transform.parent` is a widget of that reference only.
		Func<string, Transform> place = n =>
		{
			// A name no rule matches goes under panelIni.
			Transform panel = rules.Where(r => r.Item2.IsMatch(n)).Select(r => r.Item1).DefaultIfEmpty(panels["panelIni"].transform).First();
			// Names routed to the root, such as guiWait, get no holder and sit directly under the
			// root.
			return panel == root.transform ? panel : Scene.Obj(n + "Holder", panel, typeof(UISprite), typeof(UIButton), typeof(TweenPosition), typeof(TweenScale), typeof(SpriteMask)).transform;
		};
		// The lines below read references such as gui.guiWait, gui.gridCar and gui.tutorial, so
		// they have to run after this call.
		Scene.Fill(gui, place, length, Dress);
		gui.guiWait.cameraGUI = gui.cameraGUI;
		gui.guiWait.cameraGUI3D = gui.cameraGUI3D;
		// One zoom entry per car, sized from the shop's player count.
		gui.skinZoom = new Vector2[cars];
		Grid(gui.gridCar, cars, gui);
		Grid(gui.gridSkin, skins, gui);
		Scene.Obj("freeBoxTimer", gui.freeBoxParentText.transform, typeof(UILabel), typeof(BoxTimer));
		foreach (GameObject b in new[] { gui.soundBttMM, gui.soundBttGP })
			foreach (string s in new[] { "ON", "OFF" }) Scene.Obj(s, b.transform, typeof(UISprite));
		foreach (GameController.TutorialStep st in Scene.Find<GameController>().tutorialSteps)
			(st.gui = Scene.Obj("step_" + st.id_NeverChange, gui.tutorial.transform, typeof(UISprite))).SetActive(false);
		panels["panelDialog"].AddComponent<Dialog>();
		// The pause panel shows the progress of every mission of the race; the menu's missions panel, only the lasting ones.
		foreach (var (panel, labels, oneRace) in new[] { ("panelPause", gui.missionLabelsGP, true), ("panelMissionGP", gui.buyMissionLabelsMM, false) })
		{
			var upd = panels[panel].AddComponent<MenuGameplayMissionUpdater>();
			Scene.Private(upd, "missionLabels", labels);
			Scene.Private(upd, "showOneRaceMissions", oneRace);
		}
	}

	/// <summary>
	/// Gives each filled reference the components the menus use. The five listed types are added
	/// only where missing, but a label gets a new Localize component on every call.
	/// </summary>
	static void Dress(GameObject g, string name)
	{
		// Grids are skipped here and built by Grid after Fill.
		if (g.GetComponent<GUIGrid>()) return;
		// A reference with no widget of its own becomes a sprite.
		if (!g.GetComponent<UIWidget>()) g.AddComponent<UISprite>();
		if (g.GetComponent<UILabel>()) g.AddComponent<I2.Loc.Localize>();
		foreach (Type t in new[] { typeof(TweenPosition), typeof(TweenScale), typeof(UIButton), typeof(Animator), typeof(BoxCollider) })
			if (!g.GetComponent(t)) g.AddComponent(t);
		// Only the reference named exactly "box" gets an Animation.
		if (name == "box") g.AddComponent<Animation>();
	}

	// A carousel: one element (a button that buys it) per car or skin between two ends, each end showing the one at the other end so the wrap is seamless; 10 apart along x in front of the GUI camera.
	static void Grid(GUIGrid grid, int n, GUIController gui)
	{
		grid.gameObject.AddComponent<UICenterOnChild>();
		grid.guiCamera = gui.cameraGUI.GetComponent<Camera>();
		// focusedIndex 1 is the first element after the left end, so the carousel opens on
		// element0.
		grid.minScale = 0.7f; grid.speedScale = 5; grid.focusedIndex = 1;
		// n must be at least 1, because with 0 the modulo divides by zero. For n = 3 the five
		// elements are element2, element0, element1, element2, element0 at x = 0, 10, 20, 30, 40.
		grid.elements = Enumerable.Range(0, n + 2).Select(i => Scene.Obj("element" + (i + n - 1) % n, grid.transform, new Vector3(10 * i, 0, 0), typeof(UISprite), typeof(UIButton)).transform).ToArray();
	}
}
