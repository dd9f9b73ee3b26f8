/*
 * Runs xUnit rule checks through the Play helper, which loads or starts a game, feeds stick and
 * button input, and advances frames. Each test then asserts on stage data, gamepad flags, player
 * state or menu state.
 */
using OuyaSDK;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void RoadMidpointsWrapWhileCameraAndWaypointLookupsClamp()
	{
		Play.Load();
		stageData road = Play.Get<stageData>("1_ROAD");
		// Mid waypoints wrap, so index slices.Length reads as 0 and -1 reads as the last slice.
		Assert.Equal(road.midWP(0), road.midWP(road.slices.Length));
		Assert.Equal(road.midWP(road.slices.Length - 1), road.midWP(-1));
		Assert.Equal(new Vector3(-100, 0, 0), road.midWP(0));
		// Camera lookups clamp instead: past the end gives the last slice, below zero the first.
		Assert.Equal(road.getCam(road.slices.Length - 1), road.getCam(road.slices.Length + 3));
		Assert.Equal(road.getCam(0), road.getCam(-2));
		// An index before the start yields the waypoint_out_0 transform's position.
		Assert.Equal(Play.At("waypoint_out_0").position, road.getWP(-1));
	}

	[Fact]
	public void StickDeadzoneSwallowsSmallPushesAndItsEdgeCounts()
	{
		Play.NewGame();
		gamePad pad = Play.Get<gamePad>("OuyaGameObject");
		// A push of (0.2, 0.1) must set no direction, while 0.25 on one axis must set O_RIGHT.
		Play.Stick(0.2f, 0.1f);
		Play.Frames(1);
		Assert.False(pad.O_RIGHT || pad.O_DOWN);
		Play.Stick(0.25f, 0);
		Play.Frames(1);
		Assert.True(pad.O_RIGHT);
	}

	[Fact]
	public void OnlyTheTigerIsKeptOffSteepSurfaces()
	{
		Play.NewGame();
		playerControl p = Play.Player;
		Vector3 steep = new Vector3(0.5f, 0.86f, 0), gentle = new Vector3(-0.3f, 0.95f, 0);
		Assert.True(p.canWalkOn(steep));
		p.mode = p.M_TIGER;
		Assert.False(p.canWalkOn(steep));
		// With the tiger, an x of -0.31 is rejected while -0.3 is accepted.
		Assert.False(p.canWalkOn(new Vector3(-0.31f, 0.95f, 0)));
		Assert.True(p.canWalkOn(gentle));
	}

	[Fact]
	public void AFormUnlocksOnlyAtItsMaximumXP()
	{
		Play.NewGame();
		playerControl p = Play.Player;
		// One point below the maximum keeps the form locked; reaching it exactly unlocks it.
		p.xp_tiger = p.max_xp_tiger - 1;
		p.manageXP();
		Assert.False(p.available_tiger);
		p.xp_tiger = p.max_xp_tiger;
		p.manageXP();
		Assert.True(p.available_tiger);
		// Two frames let the A button material and the new-mode panel texture update.
		Play.Frames(2);
		Assert.Equal("MAT_tiger_btn_av", Play.Rend("BTN_A").material.name);
		Assert.Equal("tx_tiger", Play.Get<GUITexture>("panel_newModeAvailable").texture.name);
	}

	[Fact]
	public void ADisabledMenuElementDoesNotRunItsFunction()
	{
		Play.Load();
		Play.Get<menuElement>("btn_quit").enabled = false;
		// Choosing item 4 must print "notenabled" and leave quitRequested unset.
		Assert.Contains("notenabled", Play.Output(() => Play.Choose(4)));
		Assert.False(Engine.quitRequested);
	}

	[Fact]
	public void PauseHoldsAgainstTheOpeningPressAndCancelOnItsRootResumes()
	{
		Play.NewGame();
		Play.Press(KeyEnum.BUTTON_DPAD_UP);
		// Holding the opening press for eight frames must not close the pause menu again.
		Play.Frames(8);
		Assert.Equal(AManager.CM.pause, AManager.instance.activeMenu);
		Play.Release(KeyEnum.BUTTON_DPAD_UP);
		Play.Frames(30);
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(2);
		Assert.Equal(AManager.CM.none, AManager.instance.activeMenu);
		Assert.False(AManager.instance.gamePaused);
		Assert.False(Play.Player.paused);
	}

	[Fact]
	public void TheOutroCannotBeSkippedEarlyOrWithTheJumpStillHeld()
	{
		Play.NewGame();
		Play.Press(KeyEnum.BUTTON_O);
		Play.Player.SendMessage("OnTriggerEnter", GameObject.Find("levelEnd").GetComponent<BoxCollider>());
		Play.Frames(1);
		Play.Release(KeyEnum.BUTTON_O);
		// Jump is still held as the trigger fires, and taps this soon after must not end the
		// outro.
		Play.Tap(KeyEnum.BUTTON_O, 2);
		Assert.True(Play.Player.stageComplete);
		Play.Press(KeyEnum.BUTTON_O);
		// Holding through the whole delay must not skip; only a fresh tap after release returns to
		// the main menu.
		Play.Frames(Play.Player.baseOutroSkipDelay);
		Assert.True(Play.Player.stageComplete);
		Play.Release(KeyEnum.BUTTON_O);
		Play.Frames(1);
		Play.Tap(KeyEnum.BUTTON_O);
		Assert.False(Play.Player.stageComplete);
		Assert.Equal(AManager.CM.main, AManager.instance.activeMenu);
	}
}
