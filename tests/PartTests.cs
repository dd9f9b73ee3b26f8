/*
 * Checks single game parts without a full run: how pad events and stick directions reach the
 * gamePad flags, how the turntable spins and how a click toggles it, where the intro pose lands,
 * and which path lines stageData draws as gizmos into Debug.lines.
 */
using OuyaSDK;
using UnityEngine;
using Xunit;

public class PartTests
{
	static gamePad Pad { get { return Play.Get<gamePad>("OuyaGameObject"); } }

	[Fact]
	public void Job20_ControllerEventsAndStickDirectionsReachTheGamePad()
	{
		Play.NewGame();
		Play.Press(KeyEnum.BUTTON_U);
		Play.Press(KeyEnum.BUTTON_Y);
		Play.Press(KeyEnum.BUTTON_A);
		// U, Y and A held together set their own flags and also O_CANCEL and O_CONFIRM; releasing
		// all three clears all five.
		Assert.True(Pad.O_U && Pad.O_Y && Pad.O_A && Pad.O_CANCEL && Pad.O_CONFIRM);
		Play.Release(KeyEnum.BUTTON_U);
		Play.Release(KeyEnum.BUTTON_Y);
		Play.Release(KeyEnum.BUTTON_A);
		Assert.False(Pad.O_U || Pad.O_Y || Pad.O_A || Pad.O_CANCEL || Pad.O_CONFIRM);
		Play.Press(KeyEnum.BUTTON_O);
		Assert.True(Pad.O_O);
		Play.Release(KeyEnum.BUTTON_O);
		Play.Press(KeyEnum.BUTTON_LT);
		Assert.True(Pad.O_b_start);
		Play.Release(KeyEnum.BUTTON_LT);
		Assert.False(Pad.O_b_start);

		Play.Stick(0.5f, 0);
		Play.Frames(1);
		Assert.True(Pad.O_RIGHT && !Pad.O_LEFT);
		Play.Stick(-0.5f, 0);
		Play.Frames(1);
		Assert.True(Pad.O_LEFT && !Pad.O_RIGHT);
		// Stick y is read inverted: positive y sets O_DOWN and negative y sets O_UP.
		Play.Stick(0, 0.5f);
		Play.Frames(1);
		Assert.True(Pad.O_DOWN && !Pad.O_UP);
		Play.Stick(0, -0.5f);
		Play.Frames(1);
		Assert.True(Pad.O_UP && !Pad.O_DOWN);
	}

	[Fact]
	public void Job21_TheTurntableSpinsAtItsSpeedAndAClickStopsOrReverses()
	{
		Play.Load();
		Transform table = Play.At("turntable");
		float speed = Play.Private<float>(Play.Get<AutoRotateObject>("turntable"), "speed");
		Assert.NotEqual(60f, speed);
		Assert.Equal(WrapMode.Loop, Play.Get<Animation>("turntable").GetClip("idle1").wrapMode);
		Assert.Equal("idle1", Play.Get<Animation>("turntable").playing);
		float before = table.eulerAngles.y;
		Play.Frames(10);
		// Frames are 0.02 s apart, so 10 frames turn the table by speed × 0.2 degrees.
		Assert.Equal(speed * 0.2f, table.eulerAngles.y - before, 2);
		Play.Get<AutoRotateObject>("turntable").SendMessage("OnMouseDown");
		before = table.eulerAngles.y;
		Play.Frames(10);
		Assert.Equal(before, table.eulerAngles.y);
		// The first click stops the spin; the second resumes it reversed, so one frame takes speed
		// × 0.02 degrees off the angle.
		Play.Get<AutoRotateObject>("turntable").SendMessage("OnMouseDown");
		Play.Frames(1);
		Assert.Equal(before - speed * 0.02f, table.eulerAngles.y, 2);
	}

	[Fact]
	public void Job22_TheIntroPoseSnapsToItsSpotAndIdles()
	{
		Play.Load();
		GameObject.Find("introPose").SendMessage("playIdle");
		Assert.Equal(Play.At("introSpot").position, Play.At("introPose").position);
		Assert.Equal(90f, Play.At("introPose").eulerAngles.y, 2);
		Assert.Equal("BIPED_IDLE", Play.Get<Animation>("introPose").playing);
	}

	[Fact]
	public void Job23_StageGizmosDrawThePathBetweenSlices()
	{
		Play.Load();
		Debug.lines.Clear();
		Play.Get<stageData>("1_ROAD").OnDrawGizmos();
		Segment first = Debug.lines[0];
		Assert.Equal(Play.At("waypoint_out_0").position, first.from);
		Assert.Equal(Play.At("waypoint_out_1").position, first.to);
		// 8 pairs of slices: 2 path lines and 2 cubes of 12 edges each
		Assert.Equal(8 * 26, Debug.lines.Count);
		// showCam adds 13 lines per slice pair, and drawing then begins at camPos_0.
		Play.Get<stageData>("1_ROAD").showCam = true;
		Debug.lines.Clear();
		Play.Get<stageData>("1_ROAD").OnDrawGizmos();
		Assert.Equal(Play.At("camPos_0").position, Debug.lines[0].from);
		Assert.Equal(8 * 39, Debug.lines.Count);
	}
}
