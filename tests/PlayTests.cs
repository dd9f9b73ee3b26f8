/*
 * Plays the level end to end through the Play helper. Each test starts a game, holds the stick or
 * taps buttons for counted frames, then checks the hero, the cameras, the animations, the HUD and
 * the menus. Frame counts stand for distances: at stick 0.6 the hero runs about one unit per
 * frame, so 100 frames put it near x 100. The checks rely on the level layout: a wall near x -40,
 * a checkpoint respawn between x 279 and 300, and a gap near x 400.
 */
using OuyaSDK;
using UnityEngine;
using Xunit;

public class PlayTests
{
	static Vector3 Hero { get { return Play.Player.transform.position; } }

	/// <summary>Walks right from the start, jumps the gap at x 400 and runs on.</summary>
	static void RunPastTheGap(int framesAfter)
	{
		Play.Stick(0.6f, 0);
		// At about one unit per frame, 392 frames bring the hero just short of x 400, and O is
		// then held for 8 frames.
		Play.Frames(392);
		Play.Tap(KeyEnum.BUTTON_O, 8);
		Play.Frames(framesAfter);
	}

	[Fact]
	public void Job08_NewGameFliesTheIntroThenTheGameCameraTakesOver()
	{
		Play.Load();
		Play.Tap(KeyEnum.BUTTON_O);
		Play.Frames(5);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
		Assert.True(AManager.instance.isIntroCamPlaying);
		Assert.Equal(30f, Play.Get<Camera>("INTRO_CAM").depth);
		Assert.Equal("ST01_I", Play.Get<Animation>("INTRO_CAM").playing);
		// Stick input during the intro is ignored: after 60 frames the hero still stands on
		// 0_PLAYER_START.
		Play.Stick(0.6f, 0);
		Play.Frames(60);
		Assert.Equal(Play.At("0_PLAYER_START").position, Hero);
		Play.Frames(100);
		// By frame 165 the intro camera has handed over, dropping its depth from 30 to -30.
		Assert.False(AManager.instance.isIntroCamPlaying);
		Assert.Equal(-30f, Play.Get<Camera>("INTRO_CAM").depth);
		Play.Frames(20);
		Assert.True(Hero.x > 10);
	}

	[Fact]
	public void Job09_TheHeroRunsAlongTheWaypointsAndWallsStopIt()
	{
		Play.NewGame();
		Play.Stick(0.6f, 0);
		Play.Frames(100);
		Assert.InRange(Hero.x, 95f, 105f);
		Assert.Equal(0f, Hero.z, 2);
		Assert.Equal(1, Play.Player.playerWP1);
		Assert.Equal(2, Play.Player.playerWP2);
		Assert.True(Play.Player.transform.forward.x > 0.99f);
		Play.Stick(-0.6f, 0);
		// Turning back from x 100 for 300 frames would reach about x -200, but the wall holds the
		// hero between x -40 and -30.
		Play.Frames(300);
		Assert.True(Play.Player.transform.forward.x < -0.99f);
		Assert.InRange(Hero.x, -40f, -30f);
	}

	[Fact]
	public void Job10_JumpDoubleJumpAndHoldingGoesHigher()
	{
		Play.NewGame();
		Assert.Contains("sound: snd_jump_biped", Play.Output(() => { Play.Press(KeyEnum.BUTTON_O); Play.Frames(1); }));
		Assert.Equal("BIPED_JUMP", Play.Get<Animation>("player_noHands").playing);
		Play.Frames(7);
		Play.Release(KeyEnum.BUTTON_O);
		Play.Frames(3);
		// A second press 3 frames after letting go, while still airborne, makes the double jump.
		Play.Press(KeyEnum.BUTTON_O);
		Play.Frames(1);
		Assert.Equal(2, Play.Player.cJump);
		Assert.Equal("BIPED_D_JUMP", Play.Get<Animation>("player_noHands").playing);
		Play.Release(KeyEnum.BUTTON_O);
		Play.Frames(150);
		Assert.True(Play.Player.isOnGround);
		Assert.Equal(0f, Hero.y, 2);

		float tapped = 0, held = 0;
		Play.Press(KeyEnum.BUTTON_O);
		Play.Frames(1);
		Play.Release(KeyEnum.BUTTON_O);
		for (int i = 0; i < 60; i++) { Play.Frames(1); tapped = System.Math.Max(tapped, Hero.y); }
		Play.Frames(100);
		Play.Press(KeyEnum.BUTTON_O);
		Play.Frames(3);
		Play.Release(KeyEnum.BUTTON_O);
		Play.Frames(2);
		Play.Press(KeyEnum.BUTTON_O);
		// The second run jumps for 3 frames, lets go for 2, then holds; its peak must exceed the
		// peak of a single one-frame tap by more than 10 units.
		for (int i = 0; i < 60; i++) { Play.Frames(1); held = System.Math.Max(held, Hero.y); }
		Play.Release(KeyEnum.BUTTON_O);
		Assert.True(held > tapped + 10, held + " vs " + tapped);
		Assert.True(Play.Player.superJumpDelay > 0);
	}

	[Fact]
	public void Job11_TheCameraFollowsTheHero()
	{
		Play.NewGame();
		Play.Stick(0.6f, 0);
		Play.Frames(200);
		cameraControl cam = Play.Get<cameraControl>("camCtrl");
		Assert.InRange(Play.At("camCtrl").position.x - Hero.x, -15f, 15f);
		Assert.Equal(Play.Get<CTRL_biped>("params_biped").DEF_bipedZoom, cam.Zoom);
		Vector3 toHero = (Hero - Play.At("cam_game").position).normalized;
		// A dot product above 0.3 keeps the hero within about 72 degrees of the game camera's
		// forward axis.
		Assert.True(Vector3.Dot(Play.At("cam_game").forward, toHero) > 0.3f);
	}

	[Fact]
	public void Job12_PickupsFillTheBarAndUnlockTheSpider()
	{
		Play.NewGame();
		Play.Stick(0.6f, 0);
		string said = Play.Output(() => Play.Frames(100));
		Assert.Equal(4, said.Split("sound: snd_collect").Length - 1);
		Assert.Null(GameObject.Find("xp_spider_0"));
		// Four pickups give a bar scale of 0.5, since 8 unlock the spider (4 / 8).
		Assert.Equal(0.5f, Play.At("XP_SPIDER").localScale.x, 3);
		Assert.False(Play.Player.available_spider);
		Play.Frames(65);
		Assert.Equal(8, Play.Player.xp_spider);
		Assert.True(Play.Player.available_spider);
		Assert.Equal("MAT_spider_btn_av", Play.Rend("BTN_Y").material.name);
		GUITexture panel = Play.Get<GUITexture>("panel_newModeAvailable");
		Assert.Equal("tx_spider", panel.texture.name);
		Play.Frames(20);
		Assert.True(panel.color.a > 0.2f);
		Play.Frames(100);
		// The panel fades in and then keeps fading below zero alpha.
		Assert.True(panel.color.a < 0);
	}

	[Fact]
	public void Job13_FormsChangeThroughTheirTransformClips()
	{
		Play.NewGame();
		Play.Player.available_spider = true;
		Play.Tap(KeyEnum.BUTTON_Y);
		Play.Frames(2);
		// The form changes only when the transform clip ends: mode stays 1 (biped) for 2 frames,
		// then becomes 2 (spider).
		Assert.Equal("TR_BIPED_SPIDER", Play.Get<Animation>("player_noHands").playing);
		Assert.Equal(1, Play.Player.mode);
		Play.Frames(10);
		Assert.Equal(2, Play.Player.mode);
		Assert.Equal(10f, Play.Player.playerCollisions.height);
		Assert.Equal("MAT_spider", Play.Rend("PL_NAME").material.name);
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(12);
		// A gives no tiger while the tiger is unavailable, so the spider stays.
		Assert.Equal(2, Play.Player.mode);
		Play.Tap(KeyEnum.BUTTON_U);
		Play.Frames(2);
		Assert.Equal("TR_SPIDER_BIPED", Play.Get<Animation>("player_noHands").playing);
		Play.Frames(10);
		Assert.Equal(1, Play.Player.mode);
		Assert.Equal("MAT_biped", Play.Rend("PL_NAME").material.name);
		Play.Player.available_tiger = true;
		// RT held for 6 frames through Input switches to the tiger (mode 3) and leaves no menu
		// open.
		Input.SetButton("RT", true);
		Play.Frames(6);
		Input.SetButton("RT", false);
		Play.Frames(12);
		Assert.Equal(3, Play.Player.mode);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
	}

	[Fact]
	public void Job14_TheSpiderClimbsTheWallAndLeapsToTheCeiling()
	{
		Play.NewGame();
		Play.Player.available_spider = true;
		Play.Tap(KeyEnum.BUTTON_Y);
		Play.Frames(20);
		Play.Stick(-0.6f, 0);
		Play.Frames(110);
		// Walking left into the wall, the spider climbs it: its up axis turns toward +x and it
		// rises above y 30.
		Assert.True(Play.Player.transform.up.x > 0.9f);
		Assert.InRange(Hero.x, -45f, -39f);
		Assert.True(Hero.y > 30);

		Play.NewGame();
		Play.Player.available_spider = true;
		Play.Tap(KeyEnum.BUTTON_Y);
		Play.Frames(20);
		Play.Push(0.6f, 0, 77);
		Play.Frames(20);
		Assert.InRange(Hero.x, 185f, 255f);
		Assert.Contains("sound: snd_jump_spider", Play.Output(() => Play.Tap(KeyEnum.BUTTON_O)));
		Play.Frames(40);
		Assert.False(Play.Get<CTRL_spider>("params_spider").spiderJumping);
		// After the spider jump it hangs from the ceiling upside down at y 30.
		Assert.Equal(-1f, Play.Player.transform.up.y, 2);
		Assert.Equal(30f, Hero.y, 2);
	}

	[Fact]
	public void Job15_TheTigerRunsFasterAndArcJumps()
	{
		Play.NewGame();
		Play.Player.available_tiger = true;
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(20);
		Assert.Equal(3, Play.Player.mode);
		arcCurve arc = Play.Get<arcCurve>("curveObject");
		float start = Hero.x;
		Play.Press(KeyEnum.BUTTON_O);
		Play.Frames(12);
		// Holding O stretches the arc past its minimum, and letting go shrinks it again.
		Assert.True(arc.curveScale > arc.minCurveScale);
		Assert.True(Hero.y > 10 && Hero.x > start + 10);
		float stretched = arc.curveScale;
		Play.Release(KeyEnum.BUTTON_O);
		Play.Frames(3);
		Assert.True(arc.curveScale < stretched);
		for (int i = 0; i < 60; i++)
		{
			float x = Hero.x;
			Play.Frames(1);
			// For 60 frames after release the arc jump must never carry the hero backward by more
			// than 0.01.
			Assert.True(Hero.x >= x - 0.01f, "turned back at " + x);
		}
		Assert.True(Play.Player.isOnGround);
		Assert.Equal(0f, Hero.y, 2);
		start = Hero.x;
		Play.Stick(0.6f, 0);
		Play.Frames(20);
		// The tiger covers 60 to 75 units in 20 frames where the biped covers about 20, roughly
		// three times as fast.
		Assert.InRange(Hero.x - start, 60f, 75f);
	}

	[Fact]
	public void Job16_FallingRespawnsAtTheCheckpointInTheInitialForm()
	{
		Play.NewGame();
		Play.Stick(0.6f, 0);
		int walked = 0;
		// Walks for at most 400 frames until the checkpoint is touched, and saves the camera
		// position at that moment for the respawn check.
		for (; walked < 400 && !Play.Player.reachedCheckpoint; walked++) Play.Frames(1);
		Assert.Equal("_checkPoint", GameObject.Find("checkPoint").tag);
		Vector3 cam = Play.At("camCtrl").position;
		// Tops the walk up to 385 frames in all, just short of the gap, then stops.
		Play.Frames(385 - walked);
		Play.Stick(0, 0);
		Play.Frames(10);
		Play.Player.available_tiger = true;
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(20);
		Assert.Equal(3, Play.Player.mode);
		Play.Stick(0.6f, 0);
		// Runs until the respawn brings the hero back to x 350 or less, for at most 60 frames.
		for (int i = 0; i < 60 && Hero.x > 350; i++) Play.Frames(1);
		// The respawn resets the form to the biped and puts the hero and the camera back where the
		// checkpoint left them.
		Assert.Equal(1, Play.Player.mode);
		Assert.InRange(Hero.x, 279f, 300f);
		Assert.Equal(0f, Hero.y, 2);
		Assert.Equal(cam, Play.At("camCtrl").position);

		Play.Tap(KeyEnum.BUTTON_RT, 2);
		Play.Frames(30);
		// After a restart from the pause menu the checkpoint has not been reached again, so the
		// fall that follows respawns the hero at the level start, on waypoints 0 and 1.
		Play.Choose(1);
		Play.Stick(0.6f, 0);
		Play.Frames(262);
		Play.Tap(KeyEnum.BUTTON_O, 3);
		Play.Frames(2);
		Play.Tap(KeyEnum.BUTTON_O, 20);
		for (int i = 0; i < 200 && Hero.x > 1; i++) Play.Frames(1);
		Assert.Equal(Play.At("0_PLAYER_START").position, Hero);
		Assert.Equal(0, Play.Player.playerWP1);
		Assert.Equal(1, Play.Player.playerWP2);
	}

	[Fact]
	public void Job17_PauseMenuFreezesResumesRestartsAndLeaves()
	{
		Play.NewGame();
		Play.Stick(0.6f, 0);
		Play.Frames(20);
		Play.Tap(KeyEnum.BUTTON_DPAD_UP, 2);
		Play.Frames(2);
		Assert.Equal(AManager.CM.pause, AManager.instance.activeMenu);
		Vector3 frozen = Hero;
		Play.Frames(20);
		// While paused the hero does not move at all.
		Assert.Equal(frozen, Hero);
		Assert.True(Play.Rend("btn_resume").enabled);
		Play.Tap(KeyEnum.BUTTON_DPAD_UP, 2);
		Play.Frames(2);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
		Play.Frames(10);
		Assert.True(Hero.x > frozen.x);

		Play.Stick(0, 0);
		Play.Frames(30);
		Input.SetButton("b_start", true);
		// Holding b_start for 30 frames toggles the pause only once; a fresh press is needed to
		// close it.
		Play.Frames(30);
		Input.SetButton("b_start", false);
		Assert.Equal(AManager.CM.pause, AManager.instance.activeMenu);
		Input.SetButton("b_start", true);
		Play.Frames(2);
		Input.SetButton("b_start", false);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);

		Play.Stick(0, 0);
		Play.Frames(30);
		Play.Tap(KeyEnum.BUTTON_RT, 2);
		Play.Frames(30);
		// O on the reopened pause menu resumes play.
		Play.Tap(KeyEnum.BUTTON_O);
		Play.Frames(5);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
		Play.Frames(30);

		Play.Tap(KeyEnum.BUTTON_RT, 2);
		Play.Frames(30);
		Play.Choose(1);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
		Assert.Equal(Play.At("0_PLAYER_START").position, Hero);
		Play.Frames(30);

		Play.Tap(KeyEnum.BUTTON_RT, 2);
		Play.Frames(30);
		// A second Choose(1) on the reopened pause menu leaves the game for the main menu at
		// submenu 0.
		Play.Choose(1);
		Assert.Equal(AManager.CM.main, AManager.instance.activeMenu);
		Assert.Equal(0, Play.MainMenu.currentSubMenu);
	}

	[Fact]
	public void Job18_TheLevelEndFliesTheOutroThenAKeyReturnsToTheMenu()
	{
		Play.NewGame();
		RunPastTheGap(820);
		Assert.True(Play.Player.stageComplete);
		Assert.True(AManager.instance.isOutroCamPlaying);
		Assert.Equal(30f, Play.Get<Camera>("OUTRO_CAM").depth);
		Assert.Equal("ST01_O", Play.Get<Animation>("OUTRO_CAM").playing);
		Assert.True(Play.Get<GUITexture>("panel_stageComplete").color.a > 0.2f);
		Play.Stick(0, 0);
		Play.Frames(160);
		Assert.False(AManager.instance.isOutroCamPlaying);
		Assert.Equal(-30f, Play.Get<Camera>("OUTRO_CAM").depth);
		// Once the outro ends, the game camera settles on endLevelZoom.
		Assert.Equal(Play.Get<cameraControl>("camCtrl").endLevelZoom, Play.Get<cameraControl>("camCtrl").Zoom);
		Play.Frames(50);
		Play.Tap(KeyEnum.BUTTON_O, 2);
		Play.Frames(3);
		Assert.Equal(AManager.CM.main, AManager.instance.activeMenu);
		Assert.False(Play.Player.stageComplete);
		// A key after the outro returns to the main menu, clears stageComplete and puts the hero
		// back at the start.
		Assert.Equal(Play.At("0_PLAYER_START").position, Hero);
	}

	[Fact]
	public void Job19_TheHudShowsOnlyDuringPlay()
	{
		Play.Load();
		hudControl hud = Play.Get<hudControl>("playerCtrl");
		Assert.Equal(0f, hud.MAT_biped.color.a);
		Play.Tap(KeyEnum.BUTTON_O);
		Play.Frames(5);
		Assert.Equal(0f, hud.MAT_tiger_btn_un.color.a);
		Play.Frames(160);
		// The HUD is hidden in the menu and during the intro, fully shown in play (alpha 1),
		// dimmed to 0.3 while paused and hidden again at the level end.
		Assert.Equal(1f, hud.MAT_biped.color.a);
		Assert.Equal(1f, hud.MAT_tiger_btn_un.color.a);
		Play.Tap(KeyEnum.BUTTON_DPAD_UP, 2);
		Play.Frames(22);
		Assert.Equal(0.3f, hud.MAT_biped.color.a);
		Play.Tap(KeyEnum.BUTTON_DPAD_UP, 2);
		Play.Frames(2);
		Assert.Equal(1f, hud.MAT_biped.color.a);
		RunPastTheGap(820);
		Assert.Equal(0f, hud.MAT_biped.color.a);
	}
}
