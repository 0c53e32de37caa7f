// The engine's part that Unity's scene and prefab files play: one builder per scene, blank art.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Next free cell of Button's grid: 0 in _START, 16 in _HOME and the levels, past cells 0 to 4
	/// that the five MsgBox buttons take.
	/// </summary>
	static int cell;

	/// <summary>Registers every scene and prefab; server is the web server's base URL.</summary>
	public static void Register(string server)
	{
		// Both paths hang off the one base URL; the app path keeps a {0} slot.
		GameManager.APP_SERVER_PATH = server + "/_apps/{0}/";
		GameManager.REDIRECT_SERVER_PATH = server + "/_redirect/";
		Host.RegisterScene("_START", Start);
		Host.RegisterScene("_HOME", Home);
		// Levels 1 to 5 share one builder, and each level gets a fresh prefab per block type,
		// keyed level/type such as 3/5: 65 block prefabs in all.
		for (int level = 1; level <= 5; level++)
		{
			Host.RegisterScene(level.ToString(), Level);
			for (int type = 1; type <= 13; type++) Host.RegisterPrefab(level + "/" + type, Block(type));
		}
		// RegisterPrefab marks every node of a prefab as an asset and drops it from the object
		// list, so GameObject.Find and show never see prefabs.
		Host.RegisterPrefab("generator_blocks", Collider(Node("generator_blocks", null, "GEN"), true));
		// The generator is only a holder; the star under it is a solid BLOCK collider.
		GameObject star = Node("generator_fallingStar");
		Collider(Node("star", star, "BLOCK"), false);
		Host.RegisterPrefab("generator_fallingStar", star);
		Host.RegisterPrefab("powerUp_item2x", Collider(Node("powerUp_item2x", null, "item2x"), true));
		Host.RegisterPrefab("powerUp_itemLive", Collider(Node("powerUp_itemLive", null, "itemLive"), true));
		Host.RegisterPrefab("powerUp_itemJump", Collider(Node("powerUp_itemJump", null, "itemJump"), true));
		GameObject flyer = Node("powerUP_container_Flyer");
		Collider(Node("powerUp_itemJump", flyer, "itemJump"), true);
		Host.RegisterPrefab("powerUP_container_Flyer", flyer);
	}

	/// <summary>
	/// Load wakes a scene's scripts only after its builder returns, in the order they were added,
	/// so each manager's Awake below already finds the GameManager that is added last.
	/// </summary>
	static void Start()
	{
		cell = 0;
		GameObject managers = Node("Managers");
		GameObject effects = Node("EffectManager", managers);
		Node("blackScreen", effects).AddComponent<Animation>();
		Node("whiteScreen", effects).AddComponent<Animation>();
		effects.AddComponent<AudioSource>();
		EffectManager effectManager = effects.AddComponent<EffectManager>();
		// Blank art: each clip carries only its name.
		effectManager.audio_touchButton = Clip("touchButton");
		effectManager.audio_fallout = Clip("fallout");
		effectManager.audio_hit = Clip("hit");
		effectManager.audio_punch = Clip("punch");
		effectManager.audio_jump = Clip("jump");
		effectManager.audio_press = Clip("press");
		effectManager.audio_powerup = Clip("powerup");
		effectManager.audio_extraPoint = Clip("extraPoint");

		GameObject msgBox = Node("MsgBox", managers);
		msgBox.AddComponent<Animation>();
		Node("_bg_black", msgBox);
		Node("bg_white", msgBox);
		Text("title", msgBox);
		Text("msg", msgBox);
		Button("msgInput", msgBox);
		Button("img", msgBox);
		Button("button_ok", msgBox);
		Text("text", Button("button_0", msgBox));
		Text("text", Button("button_1", msgBox));
		msgBox.AddComponent<MsgBox>();

		// the ad plugins first: GameManager.Awake may remove their objects
		Node("AdMob", managers).AddComponent<GoogleMobileAdsPlugin>();
		Node("Chartboost", managers).AddComponent<ChartBoostPlugin>();
		// Each of these hands itself to GameManager in its own Awake, as InAppPurchase,
		// TwitterPlugin and AchievementManager do.
		managers.AddComponent<InAppPurchase>();
		managers.AddComponent<TwitterPlugin>();
		managers.AddComponent<AchievementManager>();
		managers.AddComponent<GPGSPlugin>();
		managers.AddComponent<GameManager>();
	}

	static void Home()
	{
		cell = 16;
		GameObject home = Node("Home");
		// button_play takes cell 16 and button_settings 17; the panels' buttons follow from 18 in
		// the order they are built.
		Button("button_play", home);
		Button("button_settings", home);
		home.AddComponent<Home>();

		GameObject settings = Node("Settings");
		settings.AddComponent<Animation>();
		Button("button_close", settings);
		Text("_appVersion", settings);
		GameObject item1 = Node("ITEM_1", settings);
		Button("touch", item1);
		Button("checked", item1);
		Text("name", item1);
		Text("price", item1);
		GameObject off = Node("_off", item1);
		Text("off", off);
		Text("priceOld", off);
		GameObject item2 = Node("ITEM_2", settings);
		foreach (string name in new[] { "button_leaderboards", "button_achievements", "button_audio", "button_audio_check", "button_restore" }) Button(name, item2);
		GameObject item3 = Node("ITEM_3", settings);
		foreach (string name in new[] { "link_lp", "link_fb", "link_tw", "link_yt" }) Button(name, item3);
		GameObject item4 = Node("ITEM_4", settings);
		for (int i = 1; i <= 3; i++)
		{
			Button(i + "_icon", item4);
			Text(i + "_name", item4);
			Node(i + "_isNew", item4);
		}
		Button("4_icon_moreGames", item4);
		// The only text filled here; every other text starts empty, and show skips empty texts.
		Text("4_text_moreGames", item4).text = "More games";
		Node("ITEM_2_tv", settings);
		settings.AddComponent<Settings>();

		GameObject levelSelect = Node("LevelSelect");
		levelSelect.AddComponent<Animation>();
		for (int i = 1; i <= 5; i++) Button("level_" + i, levelSelect);
		Button("button_close", levelSelect);
		levelSelect.AddComponent<LevelSelect>();

		GameObject iAPpanel = Node("IAPpanel");
		iAPpanel.AddComponent<Animation>();
		Button("button_close", iAPpanel);
		Button("touch", iAPpanel);
		Text("name", iAPpanel);
		Text("price", iAPpanel);
		GameObject iapOff = Node("_off", iAPpanel);
		Text("off", iapOff);
		Text("priceOld", iapOff);
		iAPpanel.AddComponent<IAPpanel>();

		GameObject adBox = Node("AdBox");
		adBox.AddComponent<Animation>();
		// Switched off while the scene is being built, when Activated returns at once, so no
		// OnDisable is sent.
		Button("close", adBox).SetActive(false);
		Button("ad", adBox).SetActive(false);
		adBox.AddComponent<AdBox>();
	}

	static void Level()
	{
		cell = 16;
		GameObject hud = Node("HUD");
		Node("phraseExtra", hud).AddComponent<Animation>();
		Node("phraseJump", hud).AddComponent<Animation>();
		Text("value", Node("Jump", hud));
		Text("value", Node("Lives", hud));
		Text("score", hud);
		Text("xtime", hud);
		GUIText tutorial = Text("phraseTutorial", hud);
		tutorial.text = "Hold to charge, release to jump";
		// text_PT holds a second wording of the hint.
		tutorial.GetComponent<GUIText_Adapter>().text_PT = "Segure para carregar, solte para pular";
		tutorial.gameObject.SetActive(false);
		Button("buttonHome", hud);
		hud.AddComponent<LevelManager>();

		GameObject player = Node("Player", null, "Player");
		// Frame skips kinematic bodies, so gravity never moves the player.
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<BoxCollider2D>();
		GameObject body = Node("body", player);
		body.AddComponent<Animation>();
		Node("wings", body);
		player.AddComponent<PlayerController>();

		GameObject camera = Node("MainCamera");
		camera.transform.position = new Vector3(3, 0, -10);
		// Node parents a child while it sits at the world origin and keeps that world position, so
		// these triggers end up at local (-3, 0, 10) and follow the camera.
		Collider(Node("_fallout", camera, "FALLOUT"), true);
		Collider(Node("_reset", camera, "RESET"), true);
		Node("_audio_bg", camera).AddComponent<AudioSource>().Play();
		camera.AddComponent<PlayerCamera>();

		GameObject gameOver = Node("GameOver");
		gameOver.AddComponent<Animation>();
		Text("value_score", gameOver).gameObject.SetActive(false);
		Text("value_highscore", gameOver).gameObject.SetActive(false);
		gameOver.AddComponent<GameOver>();

		GameObject rateBox = Node("RateBox");
		rateBox.AddComponent<Animation>();
		Button("button_0", rateBox);
		Button("button_1", rateBox);
		Button("show_checkbox", rateBox);
		Text("show_text", rateBox);
		rateBox.AddComponent<RateBox>();
	}

	// A block: its side (BLOCK), the gap it lets the player skip (SKIP), a COUNT trigger and where
	// the player lands: a grip, or on type 5 a platform two levels under the block.
	static GameObject Block(int type)
	{
		GameObject block = Node(type.ToString());
		Collider(Node("_block", block, "BLOCK"), false);
		Collider(Node("_collision_skip", block, "SKIP"), true);
		Collider(Node("_count", block, "COUNT"), true);
		// The grip is set to world (0, 0.5, 0); a prefab's nodes all sit at the origin, so that is
		// also its offset from the block, or from platform on type 5.
		if (type == 5) Collider(Node("_collision_grip", Node("platform", block), "PLATFORM"), false).transform.position = new Vector3(0, 0.5f, 0);
		else Collider(Node("_collision_grip", block, "GRIP"), false).transform.position = new Vector3(0, 0.5f, 0);
		return block;
	}

	static GameObject Node(string name, GameObject parent = null, string tag = "Untagged")
	{
		// The constructor adds the node to Host.objects; Node keeps the tag Untagged unless one is
		// given.
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Collider(GameObject go, bool trigger)
	{
		go.AddComponent<BoxCollider2D>().isTrigger = trigger;
		return go;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static GUIText Text(string name, GameObject parent)
	{
		GameObject go = Node(name, parent);
		// The adapter goes on before the GUIText; the GUIText is returned so callers can fill it
		// or reach its object.
		go.AddComponent<GUIText_Adapter>().text_PT = string.Empty;
		GUIText text = go.AddComponent<GUIText>();
		text.fontSize = 20;
		return text;
	}

	// Each button gets a cell of its own on an 8x12 grid of the screen, so a tap lands on one.
	static GameObject Button(string name, GameObject parent)
	{
		GameObject go = Node(name, parent);
		// Cells fill columns along x, then rows along y, as screen fractions: cell 10 is column 2,
		// row 1, at (0.3125, 0.125); from cell 96 on, the rows wrap and cells repeat.
		go.transform.position = new Vector3((cell % 8 + 0.5f) / 8, (cell / 8 % 12 + 0.5f) / 12, 0);
		cell++;
		// A 60x60 pixel box centred on the point: at 720x1280 a cell is 90 by about 107 pixels, so
		// the boxes keep apart, but they overlap on screens narrower than 480 or lower than 720
		// pixels.
		go.AddComponent<GUITexture>().pixelInset = new Rect(-30, -30, 60, 60);
		go.AddComponent<GUITexture_Adapter>();
		// Home's option plays button_click through this Animation.
		go.AddComponent<Animation>();
		return go;
	}
}
