/*
 * Builds the whole game hierarchy in code under one root that stays inactive during the build. It
 * adds each game component, passes every component its references through StandIn.Set by field
 * name, and wires the button listeners before the root is activated. Because the root is inactive,
 * Unity runs no Awake or OnEnable on the added components until every reference is in place.
 * Sibling order follows the order of the Child calls, which the shop-before-game note depends on.
 * The returned object keeps handles to the main components and buttons, so calling code can press
 * buttons and inspect state in the frames that follow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;

/// <summary>
/// The engine's part: builds the scene the game's scripts expect, sets each serialized field as the
/// scene would, wires the buttons, then activates it with the Bootstrap object first.
/// </summary>
public class GameScene
{
	/// <summary>
	/// The root that everything else is parented under; destroying it destroys the whole scene with
	/// it.
	/// </summary>
	public GameObject Root;
	public Canvas Canvas;
	public Bootstrap Bootstrap;
	public Gameplay Gameplay;
	public Kitty Kitty;
	public LevelManager LevelManager;
	public FTUE Ftue;
	public Upgrades Upgrades;
	public PowerUps PowerUps;
	public PrestigeBalls PrestigeBalls;
	public AutoFire AutoFire;
	public CannonUpgrade CannonUpgrade;
	/// <summary>
	/// Four cannons, set out left to right by Build.
	/// </summary>
	public Cannon[] Cannons;
	/// <summary>
	/// Two bumpers; ExtraBumper and BumperWidth both receive this same array.
	/// </summary>
	public Bumper[] Bumpers;
	public GameplayScreen Screen;
	/// <summary>
	/// Ordered upgrades, power-ups, prestige; the matching tab buttons are UpgradesButton,
	/// PowerUpsButton and PrestigeButton.
	/// </summary>
	public MenuTab[] Tabs;
	public Button FireButton;
	public Button CollectButton;
	public Button UpgradesButton;
	public Button PowerUpsButton;
	public Button PrestigeButton;
	public Button SettingsButton;
	public Button NoAdsButton;
	public RectTransform Pins;
	/// <summary>
	/// Gameplay and PrestigeBalls both receive this one container for their balls.
	/// </summary>
	public RectTransform Balls;

	/// <summary>Builds and starts the scene; the frames after this run its Start and Update.</summary>
	public static GameScene Build()
	{
		GameScene s = new GameScene();
		s.Root = new GameObject("Scene");
		// Deactivated at once so that no component added below wakes before its fields are set.
		s.Root.SetActive(false);

		// Bootstrap is the first child created; the Canvas holds all the UI built after it.
		s.Bootstrap = Child<Bootstrap>(s.Root, "Bootstrap");
		s.Canvas = Child<Canvas>(s.Root, "Canvas");
		StandIn.Set(s.Bootstrap, "m_canvas", s.Canvas);

		// The shop comes before the game, so Upgrades follows the prestige reset before Gameplay does.
		GameObject shop = Child(s.Canvas.gameObject, "Shop");
		GameObject game = Child(s.Canvas.gameObject, "Game");
		s.Pins = Child<RectTransform>(game, "Pins");
		// Only the pin container gets an explicit size here, 900 by 1100.
		s.Pins.sizeDelta = new Vector2(900, 1100);
		s.Balls = Child<RectTransform>(game, "Balls");

		s.Cannons = new Cannon[4];
		for (int i = 0; i < s.Cannons.Length; i++)
		{
			s.Cannons[i] = Child<Cannon>(game, "Cannon" + i);
			// Spaces the cannons 200 apart, centred on zero: i = 0 to 3 gives x of -300, -100, 100
			// and 300, all at y -700.
			s.Cannons[i].transform.localPosition = new Vector3(-300 + 200 * i, -700, 0);
			// Each cannon gets its own Spout child, 40 above it, passed as m_spout.
			RectTransform spout = Child<RectTransform>(s.Cannons[i].gameObject, "Spout");
			spout.localPosition = new Vector3(0, 40, 0);
			StandIn.Set(s.Cannons[i], "m_spout", spout);
		}
		s.CannonUpgrade = Child<CannonUpgrade>(game, "CannonUpgrade");
		// CannonUpgrade receives the same array object the scene keeps in s.Cannons.
		StandIn.Set(s.CannonUpgrade, "m_cannons", s.Cannons);
		BallSize ballSize = Child<BallSize>(game, "BallSize");
		BallPower ballPower = Child<BallPower>(game, "BallPower");

		s.Bumpers = new Bumper[2];
		for (int i = 0; i < s.Bumpers.Length; i++)
		{
			s.Bumpers[i] = Child<Bumper>(game, "Bumper" + i);
			((RectTransform)s.Bumpers[i].transform).sizeDelta = new Vector2(120, 30);
		}
		StandIn.Set(Child<ExtraBumper>(game, "ExtraBumper"), "m_bumpers", s.Bumpers);
		StandIn.Set(Child<BumperWidth>(game, "BumperWidth"), "m_bumpers", s.Bumpers);

		// The shop: three tabs over the upgrades, power-ups and prestige lists.
		s.Upgrades = Child<Upgrades>(shop, "Upgrades");
		ScrollRect upgradesScroll = s.Upgrades.gameObject.AddComponent<ScrollRect>();
		// Resources.Load gives null when no asset is at the path, and LoadAll gives an empty
		// array, so a missing asset is not reported here.
		StandIn.Set(s.Upgrades, "m_cellPrefab", Resources.Load<UpgradeCell>("Prefabs/UpgradeCell"));
		StandIn.Set(s.Upgrades, "m_upgrades", Resources.LoadAll<ScriptableUpgrade>("Upgrades"));
		// The Contents child becomes both the scroll view's content and m_contents; the same
		// ScrollRect is later handed to FTUE.
		upgradesScroll.content = Child<RectTransform>(s.Upgrades.gameObject, "Contents");
		StandIn.Set(s.Upgrades, "m_contents", upgradesScroll.content);

		s.PowerUps = Child<PowerUps>(shop, "PowerUps");
		ScrollRect powerUpsScroll = s.PowerUps.gameObject.AddComponent<ScrollRect>();
		StandIn.Set(s.PowerUps, "m_cellPrefab", Resources.Load<PowerUpCell>("Prefabs/PowerUpCell"));
		powerUpsScroll.content = Child<RectTransform>(s.PowerUps.gameObject, "Cells");
		StandIn.Set(s.PowerUps, "m_cellContainer", powerUpsScroll.content);
		StandIn.Set(s.PowerUps, "m_barPrefab", Resources.Load<PowerUpBar>("Prefabs/PowerUpBar"));
		// The power-up bars go under the game object, not the shop, while their cells stay in the
		// PowerUps list.
		StandIn.Set(s.PowerUps, "m_barContainer", Child<RectTransform>(game, "PowerUpBars"));

		s.PrestigeBalls = Child<PrestigeBalls>(shop, "PrestigeBalls");
		StandIn.Set(s.PrestigeBalls, "m_cellPrefab", Resources.Load<PrestigeCell>("Prefabs/PrestigeCell"));
		StandIn.Set(s.PrestigeBalls, "m_cellContainer", Child<RectTransform>(s.PrestigeBalls.gameObject, "Cells"));
		StandIn.Set(s.PrestigeBalls, "m_ballContainer", s.Balls);

		s.Gameplay = Child<Gameplay>(game, "Gameplay");
		StandIn.Set(s.Gameplay, "m_ballPrefab", Resources.Load<BallStandard>("Prefabs/BallStandard"));
		StandIn.Set(s.Gameplay, "m_pinPrefab", Resources.Load<Pin>("Prefabs/Pin"));
		StandIn.Set(s.Gameplay, "m_ballsTransform", s.Balls);
		StandIn.Set(s.Gameplay, "m_pinsTransform", s.Pins);
		StandIn.Set(s.Gameplay, "m_powerUps", s.PowerUps);
		StandIn.Set(s.Gameplay, "m_upgrades", s.Upgrades);
		StandIn.Set(s.Gameplay, "m_cannonUpgrade", s.CannonUpgrade);
		StandIn.Set(s.Gameplay, "m_ballSize", ballSize);
		StandIn.Set(s.Gameplay, "m_ballPower", ballPower);
		// The five boost components sit on the PowerUps object with no fields set; MakeItRain is
		// added separately because it takes the gameplay and the cannons.
		foreach (System.Type boost in new[] { typeof(DoubleFire), typeof(DoubleProfit), typeof(DoubleDamage), typeof(BiggerBalls), typeof(BouncyBalls) })
			s.PowerUps.gameObject.AddComponent(boost);
		MakeItRain rain = s.PowerUps.gameObject.AddComponent<MakeItRain>();
		StandIn.Set(rain, "m_gameplay", s.Gameplay);
		StandIn.Set(rain, "m_cannons", s.Cannons);
		s.FireButton = Child<Button>(game, "FireButton");
		// The fire button calls Gameplay directly.
		s.FireButton.onClick.AddListener(s.Gameplay.SpawnBallPressed);

		s.AutoFire = Child<AutoFire>(game, "AutoFire");
		StandIn.Set(s.AutoFire, "m_gameplay", s.Gameplay);
		FillBar fillBar = Child<FillBar>(s.AutoFire.gameObject, "FillBar");
		StandIn.Set(fillBar, "m_bar", Child<Image>(fillBar.gameObject, "Bar"));
		StandIn.Set(s.AutoFire, "m_fillBar", fillBar);

		s.Kitty = Child<Kitty>(s.Canvas.gameObject, "Kitty");
		// Each Text child is named after the field it fills; for example, the child "m_cashUI" is
		// passed as m_cashUI.
		foreach (string text in new[] { "m_collectUI", "m_kittyAmountUI", "m_removeKittyAmountUI", "m_cashUI", "m_multiplierAmount" })
			StandIn.Set(s.Kitty, text, Child<Text>(s.Kitty.gameObject, text));
		foreach (string animator in new[] { "m_coinCollect", "m_animator" })
			StandIn.Set(s.Kitty, animator, Child<UIAnimator>(s.Kitty.gameObject, animator));
		// The purchase feedback rests hidden until a purchase without the cash shows it.
		UIAnimator purchaseFeedback = Child<UIAnimator>(s.Kitty.gameObject, "m_purchaseFeedback");
		// Turned off while the root is still inactive, so activating the root leaves this object
		// and its UIAnimator asleep until something turns it on.
		purchaseFeedback.gameObject.SetActive(false);
		StandIn.Set(s.Kitty, "m_purchaseFeedback", purchaseFeedback);
		StandIn.Set(s.Kitty, "m_spendParticles", Child<ParticleSystem>(s.Kitty.gameObject, "SpendParticles"));
		StandIn.Set(s.Kitty, "m_collectParticles", Child<ParticleSystem>(s.Kitty.gameObject, "CollectParticles"));
		StandIn.Set(s.Kitty, "m_cashMultiplierActive", Child(s.Kitty.gameObject, "CashMultiplier"));
		s.CollectButton = Child<Button>(s.Kitty.gameObject, "CollectButton");
		Button secondaryCollect = Child<Button>(s.Kitty.gameObject, "SecondaryCollect");
		StandIn.Set(s.Kitty, "m_collectButton", s.CollectButton);
		StandIn.Set(s.Kitty, "m_secondaryCollect", secondaryCollect);
		// Both collect buttons run the same Kitty handler.
		s.CollectButton.onClick.AddListener(s.Kitty.OnCollectKittyPressed);
		secondaryCollect.onClick.AddListener(s.Kitty.OnCollectKittyPressed);

		s.LevelManager = Child<LevelManager>(s.Canvas.gameObject, "LevelManager");
		StandIn.Set(s.LevelManager, "m_lvlUI", Child<Text>(s.LevelManager.gameObject, "Level"));
		StandIn.Set(s.LevelManager, "m_numberUI", Child<Text>(s.LevelManager.gameObject, "Number"));
		StandIn.Set(s.LevelManager, "m_levelColours", new List<Color> { new Color(1f, 0.4f, 0.4f, 1f), new Color(0.4f, 1f, 0.4f, 1f), new Color(0.4f, 0.4f, 1f, 1f) });
		StandIn.Set(s.LevelManager, "m_levelUpPrefab", Resources.Load<LevelUp>("Prefabs/LevelUp"));
		StandIn.Set(s.LevelManager, "m_levelUpContainer", Child<RectTransform>(s.LevelManager.gameObject, "LevelUpContainer"));

		// The bottom menu: a tab per list, each selecting itself and deselecting the others.
		GameObject menu = Child(s.Canvas.gameObject, "Menu");
		s.Screen = menu.AddComponent<GameplayScreen>();
		s.NoAdsButton = Child<Button>(menu, "NoAds");
		StandIn.Set(s.Screen, "m_noAds", s.NoAdsButton.gameObject);
		s.NoAdsButton.onClick.AddListener(s.Screen.OnNoAdsPressed);
		// This order fixes each tab's index: 0 is upgrades, 1 is power-ups and 2 is prestige. The
		// button assignments after the loop rely on that.
		GameObject[] contents = { s.Upgrades.gameObject, s.PowerUps.gameObject, s.PrestigeBalls.gameObject };
		s.Tabs = new MenuTab[contents.Length];
		Button[] tabButtons = new Button[contents.Length];
		for (int i = 0; i < contents.Length; i++)
		{
			// The names come from the content objects: TabUpgrades, TabPowerUps, TabPrestigeBalls.
			s.Tabs[i] = Child<MenuTab>(menu, "Tab" + contents[i].name);
			tabButtons[i] = Child<Button>(s.Tabs[i].gameObject, "Button");
			StandIn.Set(s.Tabs[i], "m_content", contents[i]);
			StandIn.Set(s.Tabs[i], "m_button", tabButtons[i]);
			StandIn.Set(s.Tabs[i], "m_text", Child<Text>(s.Tabs[i].gameObject, "Text"));
			StandIn.Set(s.Tabs[i], "m_textHighlighted", Color.white);
			StandIn.Set(s.Tabs[i], "m_textSelectable", Color.black);
			// A for loop has one i shared by all iterations, so the lambda must capture this copy.
			// Capturing i would see 3 after the loop and select no tab, since 3 matches no t from
			// 0 to 2.
			int selected = i;
			MenuTab[] tabs = s.Tabs;
			// Registered ahead of SwitchTab on the same event, so selection is set first. Pressing
			// the second tab calls SetSelected with false, true, false.
			tabButtons[i].onClick.AddListener(() =>
			{
				for (int t = 0; t < tabs.Length; t++)
					tabs[t].SetSelected(t == selected);
			});
			tabButtons[i].onClick.AddListener(s.Screen.SwitchTab);
		}
		s.UpgradesButton = tabButtons[0];
		s.PowerUpsButton = tabButtons[1];
		s.PrestigeButton = tabButtons[2];

		s.SettingsButton = Child<Button>(menu, "SettingsButton");
		// The SettingsButton component is added to the button's own object, and its ShowSettings
		// becomes the click handler.
		s.SettingsButton.onClick.AddListener(s.SettingsButton.gameObject.AddComponent<SettingsButton>().ShowSettings);

		s.Ftue = Child<FTUE>(s.Canvas.gameObject, "FTUE");
		// Six tutorial steps, Tutorial0 to Tutorial5; only the last one gets a Blocker button
		// wired to FTUE.
		GameObject[] tuts = new GameObject[6];
		for (int i = 0; i < tuts.Length; i++)
			tuts[i] = Child(s.Ftue.gameObject, "Tutorial" + i);
		StandIn.Set(s.Ftue, "m_tuts", tuts);
		Child<Button>(tuts[5], "Blocker").onClick.AddListener(s.Ftue.OnFTUEBlockerPressed);
		UIAnimator hand = Child<UIAnimator>(s.Ftue.gameObject, "Hand");
		StandIn.Set(s.Ftue, "m_hand", hand);
		StandIn.Set(s.Ftue, "m_handTransform", (RectTransform)hand.transform);
		StandIn.Set(s.Ftue, "m_upgrades", s.Upgrades);
		StandIn.Set(s.Ftue, "m_powerUps", s.PowerUps);
		StandIn.Set(s.Ftue, "m_powerUpsButton", s.PowerUpsButton);
		StandIn.Set(s.Ftue, "m_prestigeButton", s.PrestigeButton);
		StandIn.Set(s.Ftue, "m_upgradesButton", s.UpgradesButton);
		StandIn.Set(s.Ftue, "m_upgradesScrollView", upgradesScroll);
		StandIn.Set(s.Ftue, "m_powerUpScrollView", powerUpsScroll);
		// These FTUE listeners are added after the tab listeners from the loop, so on the same
		// click they run after the tab switch.
		s.UpgradesButton.onClick.AddListener(s.Ftue.UpgradesPressed);
		s.PowerUpsButton.onClick.AddListener(s.Ftue.PowerUpsPressed);

		// Activating the root wakes every component at once, with all of its fields already set.
		s.Root.SetActive(true);
		return s;
	}

	/// <summary>
	/// Makes a named empty object under parent. Passing false to SetParent keeps its local
	/// position, rotation and scale as given, at the parent's origin.
	/// </summary>
	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>
	/// Adds a T on a new child. For RectTransform it returns the child's transform cast to T
	/// instead of calling AddComponent.
	/// </summary>
	private static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject child = Child(parent, name);
		return typeof(T) == typeof(RectTransform) ? (T)(Component)child.transform : child.AddComponent<T>();
	}
}
