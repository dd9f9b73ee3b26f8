// The host's part of loading the stage: builds the scene that the game's scripts look up by name,
// with fields set as Unity's inspector would, and loads it through the engine stand-in. Art is blank.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Each name becomes a 0.5 second clip on the player_noHands model, so the model's Animation
	/// holds a clip under every one of these names.
	/// </summary>
	static readonly string[] clipNames = {
		"BIPED_IDLE", "BIPED_RUN", "BIPED_JUMP", "BIPED_D_JUMP", "BIPED_FALL",
		"SPIDER_IDLE", "SPIDER_RUN", "SPIDER_JUMP", "TIGER_IDLE", "TIGER_JUMP",
		"TR_BIPED_SPIDER", "TR_BIPED_TIGER", "TR_SPIDER_BIPED", "TR_SPIDER_TIGER", "TR_TIGER_BIPED", "TR_TIGER_SPIDER" };

	static GameObject Obj(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		go.transform.parent = parent;
		return go;
	}

	static Material Mat(string name) { return new Material(name); }

	static Renderer Rend(GameObject go, string material)
	{
		Renderer r = go.AddComponent<Renderer>();
		r.material = Mat(material);
		return r;
	}

	/// <summary>
	/// Makes a box centred at (x, y, 0) with size w by h and a fixed depth of 200, so it spans z
	/// -100 to 100 and covers everything placed near z 0. Example: ground_1 (x 100, width 600)
	/// covers x -200 to 400, with its top at y 0.
	/// </summary>
	static void Box(string name, string tag, float x, float y, float w, float h, bool trigger = false)
	{
		GameObject go = Obj(name, x, y, 0);
		go.tag = tag;
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, 200);
		b.isTrigger = trigger;
	}

	static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (AnimationClip c in clips) a.AddClip(c, c.name);
		return a;
	}

	/// <summary>
	/// Menu elements sit 1000 units above the stage, at y 1000 plus their own offset. Each gets a
	/// renderer whose material is named MAT_ plus the element name.
	/// </summary>
	static T Element<T>(string name, string caption, float y, menuElement.elementFunction f) where T : menuElement, new()
	{
		GameObject go = Obj(name, 0, 1000 + y, 0);
		Rend(go, "MAT_" + name);
		T e = go.AddComponent<T>();
		e.caption = caption;
		e.cButtonFunction = f;
		return e;
	}

	/// <summary>
	/// Array fields that a list menu has no use for still get empty arrays, so every one of them
	/// holds a value.
	/// </summary>
	static subMenu Sub(string name, bool root, params menuElement[] list)
	{
		subMenu s = Obj(name, 0, 1000, 0).AddComponent<subMenu>();
		s.isRootMenu = root;
		s.listMenu_elements = list;
		s.backgroundObjects = new menuElement[0];
		s.gridMenu_materials = new Material[0];
		s.gridMenu_row_01 = new stageBrick[0];
		s.gridMenu_row_02 = new stageBrick[0];
		return s;
	}

	static menuBrowser Browser(string name, bool inGame, params subMenu[] subs)
	{
		GameObject go = Obj(name, 0, 1000, 0);
		menuBrowser mb = go.AddComponent<menuBrowser>();
		mb.inGame = inGame;
		mb.subMenus = subs;
		// Each browser gets one background object, 10 units behind its menu on z.
		GameObject bg = Obj(name + "_bg", 0, 1000, 10);
		Rend(bg, "MAT_" + name + "_bg");
		mb.bgArray = new GameObject[] { bg };
		return mb;
	}

	static menuElement CheckBox(string name, string caption, float y, menuElement.elementFunction f)
	{
		menuElement e = Element<menuElement>(name, caption, y, f);
		e.cElementType = menuElement.elementType.checkBox;
		// Check boxes start checked, matching AManager's musicEnabled and soundEnabled defaults of
		// true.
		e.isChecked = true;
		e.checkBox_on = Mat("MAT_checkBox_on");
		e.checkBox_off = Mat("MAT_checkBox_off");
		return e;
	}

	static stageBrick Brick(int id, float x, float y)
	{
		stageBrick b = Element<stageBrick>("brick_" + id, "stage " + id, y, menuElement.elementFunction.stageBrick);
		// Element placed the brick at x 0; this line moves it to its grid column. The icon and
		// text objects become its children at the same spot.
		b.transform.position = new Vector3(x, 1000 + y, 0);
		b.stageName = "stage " + id;
		b.brick = Obj("brick_" + id + "_icon", x, 1000 + y, 0, b.transform);
		Rend(b.brick, "none");
		b.textMesh = Obj("brick_" + id + "_text", x, 1000 + y, -1, b.transform);
		Rend(b.textMesh, "none");
		return b;
	}

	/// <summary>Builds the stage scene; Load then starts it.</summary>
	public static void Build()
	{
		// Reset empties the engine's object list and state first, so calling Build again gives a
		// fresh scene rather than a second copy.
		Engine.Reset();

		// game manager
		GameObject gm = Obj("gameManager", 0, 0, 0);
		AManager manager = gm.AddComponent<AManager>();
		gm.AddComponent<AudioSource>().clip = new AudioClip("music_stage");
		manager.snd_button = new AudioClip("snd_button");
		// Both arrays have 13 entries, indexed by stage id 0 to 12, which covers the brick ids 0-2
		// and 10-12 below. Stages 0 and 1 start unlocked. Stages 0, 1, 2, 10 and 11 are available;
		// 12 is not.
		manager.levelUnlocked = new bool[] { true, true, false, false, false, false, false, false, false, false, false, false, false };
		manager.levelAvailable = new bool[] { true, true, true, false, false, false, false, false, false, false, true, true, false };

		// the stage: slices along x, ground with a gap over a fall zone, a wall and an overhang
		stageData stage = Obj("1_ROAD", 0, 0, 0).AddComponent<stageData>();
		List<stageSlice> slices = new List<stageSlice>();
		// Nine slices lie 200 apart along x: i = 0 gives x -100 and i = 8 gives x 1500. Each has
		// entry and exit waypoints 20 units either side on z, and a camera spot 60 up and 250
		// back.
		for (int i = 0; i < 9; i++)
		{
			float x = -100 + 200 * i;
			stageSlice s = Obj("slice_" + i, x, 0, 0, stage.transform).AddComponent<stageSlice>();
			s.positionInRoad = i;
			s.waypoint_in = Obj("waypoint_in_" + i, x, 0, -20, s.transform).transform;
			s.waypoint_out = Obj("waypoint_out_" + i, x, 0, 20, s.transform).transform;
			s.camPos = Obj("camPos_" + i, x, 60, -250, s.transform).transform;
			slices.Add(s);
		}
		stage.slices = slices.ToArray();
		Obj("0_PLAYER_START", 0, 0, 0);
		Obj("0_PLAYER_END", 1250, 0, 0);
		// Ground_1 ends at x 400 and ground_2 (965 plus or minus 535) starts at x 430. The
		// fall-zone trigger fills that 30-unit gap from x 400 to 430, between y -300 and -100.
		Box("ground_1", "levelCollision", 100, -50, 600, 100);
		Box("ground_2", "levelCollision", 965, -50, 1070, 100);
		// The wall spans x -60 to -40 and y 0 to 300, behind the start. The overhang spans x 180
		// to 260 at y 30 to 50.
		Box("wall", "levelCollision", -50, 150, 20, 300);
		Box("overhang", "levelCollision", 220, 40, 80, 20);
		Box("fallZone", "fallZone", 415, -200, 30, 200, true);
		// The checkpoint (x 280 to 300) sits past the overhang. The level end (x 1200 to 1220)
		// sits just before the 0_PLAYER_END marker at 1250.
		Box("checkPoint", "checkPoint", 290, 20, 20, 40, true);
		Box("levelEnd", "levelEnd", 1210, 20, 20, 40, true);
		// Seven pickups of each kind are placed 20 apart, each 16 high and resting on the ground.
		// The spider ones span x 30 to 150, before the gap; the tiger ones span x 470 to 590,
		// after it.
		for (int i = 0; i < 7; i++)
		{
			Box("xp_spider_" + i, "xp_spider", 30 + 20 * i, 8, 4, 16, true);
			Box("xp_tiger_" + i, "xp_tiger", 470 + 20 * i, 8, 4, 16, true);
		}

		// the hero: controller, model and the three forms' parameters, all at its origin
		GameObject pc = Obj("playerCtrl", 0, 0, 0);
		// The controller, HUD, audio, rigid body and capsule collider share one object, and the
		// capsule is also handed to playerControl.playerCollisions.
		playerControl player = pc.AddComponent<playerControl>();
		hudControl hud = pc.AddComponent<hudControl>();
		pc.AddComponent<AudioSource>();
		pc.AddComponent<Rigidbody>();
		player.playerCollisions = pc.AddComponent<CapsuleCollider>();
		player.snd_biped = new AudioClip("snd_biped");
		player.snd_beetle = new AudioClip("snd_beetle");
		player.snd_tiger = new AudioClip("snd_tiger");
		player.snd_stageComplete = new AudioClip("snd_stageComplete");
		player.snd_collect = new AudioClip("snd_collect");
		player.snd_jump_biped = new AudioClip("snd_jump_biped");
		player.snd_jump_spider = new AudioClip("snd_jump_spider");
		player.snd_jump_tiger = new AudioClip("snd_jump_tiger");
		// The model and the three parameter objects are children of playerCtrl, at its origin.
		GameObject model = Obj("playerTransform", 0, 0, 0, pc.transform);
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string n in clipNames) clips.Add(new AnimationClip(n, 0.5f));
		Anim(Obj("player_noHands", 0, 0, 0, model.transform), clips.ToArray());
		// Each form's parameters sit on a child of their own; only the spider's spJumpDist is set
		// here, to 40.
		Obj("params_biped", 0, 0, 0, pc.transform).AddComponent<CTRL_biped>();
		Obj("params_spider", 0, 0, 0, pc.transform).AddComponent<CTRL_spider>().spJumpDist = 40;
		Obj("params_tiger", 0, 0, 0, pc.transform).AddComponent<CTRL_tiger>();
		GameObject curve = Obj("curveObject", 0, 0, 0);
		// arch_gravity follows the arc only while it has more than 45 vertices (2 x curveBend)
		curve.AddComponent<arcCurve>().minCurveBend = 25;
		curve.AddComponent<pathObject>();
		curve.AddComponent<LineRenderer>();

		// cameras
		GameObject camCtrl = Obj("camCtrl", 0, 60, -250);
		cameraControl cam = camCtrl.AddComponent<cameraControl>();
		// The game camera is a child of camCtrl at the same point, 60 up and 250 back from the
		// origin.
		Obj("cam_game", 0, 60, -250, camCtrl.transform).AddComponent<Camera>();
		cam.introTxt = Obj("introTxt", 0, 0, 0).AddComponent<GUITexture>();
		cam.player_mdl = model.transform;
		GameObject intro = Obj("INTRO_CAM", 0, 100, -400);
		// The intro and outro cameras get depth -30 and a 3 second clip each; the outro one stands
		// over the end at x 1250.
		intro.AddComponent<Camera>().depth = -30;
		Anim(intro, new AnimationClip("ST01_I", 3f));
		GameObject outro = Obj("OUTRO_CAM", 1250, 100, -400);
		outro.AddComponent<Camera>().depth = -30;
		Anim(outro, new AnimationClip("ST01_O", 3f));

		// HUD
		hud.player = player;
		foreach (string n in new[] { "panel_newModeAvailable", "panel_stageComplete" })
			Obj(n, 0, 0, 0).AddComponent<GUITexture>();
		foreach (string n in new[] { "BTN_U", "BTN_O", "BTN_Y", "BTN_A", "PL_NAME", "XP_SPIDER", "XP_TIGER" })
			Rend(Obj(n, 0, 0, 0), "none");
		hud.MAT_biped = Mat("MAT_biped"); hud.MAT_spider = Mat("MAT_spider"); hud.MAT_tiger = Mat("MAT_tiger");
		hud.MAT_biped_btn_av = Mat("MAT_biped_btn_av"); hud.MAT_biped_btn_un = Mat("MAT_biped_btn_un");
		hud.MAT_spider_btn_av = Mat("MAT_spider_btn_av"); hud.MAT_spider_btn_un = Mat("MAT_spider_btn_un");
		hud.MAT_tiger_btn_av = Mat("MAT_tiger_btn_av"); hud.MAT_tiger_btn_un = Mat("MAT_tiger_btn_un");
		hud.MAT_jump = Mat("MAT_jump"); hud.MAT_full = Mat("MAT_full"); hud.MAT_empty = Mat("MAT_empty");
		hud.MAT_HUD_bar01 = Mat("MAT_HUD_bar01"); hud.MAT_HUD_bar02 = Mat("MAT_HUD_bar02");
		hud.tx_spider = new Texture("tx_spider"); hud.tx_tiger = new Texture("tx_tiger"); hud.tx_skipIntro = new Texture("tx_skipIntro");

		// menus: the main browser (list, options, stage grid) and the in-game browser
		subMenu root = Sub("main_root", true,
			Element<menuElement>("btn_newGame", "New game", 40, menuElement.elementFunction.newGame),
			Element<menuElement>("btn_stages", "Stages", 30, menuElement.elementFunction.switchMenu),
			Element<menuElement>("btn_options", "Options", 20, menuElement.elementFunction.switchMenu),
			Element<menuElement>("btn_buy", "Buy game", 10, menuElement.elementFunction.purchaseGame),
			Element<menuElement>("btn_quit", "Quit", 0, menuElement.elementFunction.quitGame));
		subMenu options = Sub("main_options", false,
			CheckBox("chk_music", "Music", 40, menuElement.elementFunction.musicToggle),
			CheckBox("chk_sound", "Sound", 30, menuElement.elementFunction.soundToggle));
		// Two grid rows of three bricks sit at y 40 and y 20, in columns x -20, 0 and 20. The top
		// row holds ids 0-2 and the bottom row 10-12, matching indices in AManager's level arrays.
		stageBrick[] row1 = { Brick(0, -20, 40), Brick(1, 0, 40), Brick(2, 20, 40) };
		stageBrick[] row2 = { Brick(10, -20, 20), Brick(11, 0, 20), Brick(12, 20, 20) };
		List<menuElement> bricks = new List<menuElement>(row1);
		bricks.AddRange(row2);
		subMenu stages = Sub("main_stages", false, bricks.ToArray());
		stages.cMenuControlMode = subMenu.menuControlMode.gridMenu;
		stages.gridMenu_row_01 = row1;
		stages.gridMenu_row_02 = row2;
		List<Material> gridMaterials = new List<Material>();
		// Twenty stage materials come first, then four more, so indices 20 to 23 hold MAT_locked,
		// MAT_brick_bought, MAT_brick_unbought and MAT_label_unbought in that order.
		for (int i = 0; i < 20; i++) gridMaterials.Add(Mat("MAT_stage_" + i));
		foreach (string n in new[] { "MAT_locked", "MAT_brick_bought", "MAT_brick_unbought", "MAT_label_unbought" }) gridMaterials.Add(Mat(n));
		stages.gridMenu_materials = gridMaterials.ToArray();
		options.previousMenu = root;
		stages.previousMenu = root;
		menuBrowser main = Browser("mainMenu", false, root, options, stages);
		// Indices 1 and 2 are Stages and Options in the order root was built, so reordering those
		// Element calls would point the wrong buttons at these submenus.
		root.listMenu_elements[1].newSubMenu = stages;
		root.listMenu_elements[2].newSubMenu = options;
		root.listMenu_elements[1].newMenuBrowser = main;
		root.listMenu_elements[2].newMenuBrowser = main;
		subMenu pause = Sub("pause_root", true,
			Element<menuElement>("btn_resume", "Resume", -40, menuElement.elementFunction.backToGame),
			Element<menuElement>("btn_restart", "Restart", -50, menuElement.elementFunction.restartLevel),
			Element<menuElement>("btn_mainMenu", "Main menu", -60, menuElement.elementFunction.backToMainMenu));
		menuBrowser inGame = Browser("inGameMenu", true, pause);
		// The order matters: AManager.Start opens the first submenu of gameMenus[0], and
		// togglePause opens gameMenus[1].
		manager.gameMenus = new menuBrowser[] { main, inGame };
		GameObject cursor = Obj("cursor", 0, 1000, 0);
		Rend(cursor, "MAT_cursor");
		// The cursor object sits at y 1000 along with the menus.
		manager.Cursor = cursor.AddComponent<cursorObject>();
		manager.loadingScreen = Obj("loadingScreen", 0, 0, 0).AddComponent<GUITexture>();

		// the controller, last: it reads Unity's Input at the end of each frame's Update
		GameObject pad = Obj("OuyaGameObject", 0, 0, 0);
		// The engine runs each frame's Update over objects in creation order, so building this
		// object last puts these two scripts after every earlier one.
		pad.AddComponent<gamePad>();
		pad.AddComponent<OuyaGamePad>();

		// a turntable model and the intro pose
		GameObject table = Obj("turntable", 0, 2000, 0);
		Anim(table, new AnimationClip("idle1", 2f));
		table.AddComponent<AutoRotateObject>();
		GameObject pose = Obj("introPose", 0, 2000, 50);
		playerIntro pi = pose.AddComponent<playerIntro>();
		// The pose's Animation, holding a 1 second BIPED_IDLE clip, and its transform go into
		// playerIntro; the spot is turned 90 degrees about y.
		pi.pl = Anim(pose, new AnimationClip("BIPED_IDLE", 1f));
		pi.tr = pose.transform;
		GameObject spot = Obj("introSpot", 30, 2000, 80);
		spot.transform.rotation = Quaternion.Euler(0, 90, 0);
		pi.st = spot.transform;
	}

	/// <summary>Builds the scene and loads it: Awake and Start on every script.</summary>
	public static void Load()
	{
		Build();
		// Engine.Load runs Awake on every script, then Start, and records ST_01 as the loaded
		// level name.
		Engine.Load("ST_01");
	}
}
