/*
 * Checks the title menu by loading the scene with Play.Load, feeding pad input through Play and
 * reading back menu state, renderers and materials. It covers where the menu opens, how the list
 * selection steps and wraps, the options checkboxes, the stage-brick grid, the store answer and
 * quitting. As the tests reach them, the main list runs 0 new game, 1 stages, 2 options, 3 store,
 * 4 quit.
 */
using OuyaSDK;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void Job01_SceneLoadsIntoTheMainMenu()
	{
		Play.Load();
		Assert.Equal(AManager.CM.main, AManager.instance.activeMenu);
		Assert.True(AManager.instance.gamePaused);
		Assert.True(Play.Rend("btn_newGame").enabled);
		Assert.True(Play.Rend("btn_quit").material.color.a > 0.5f);
		// The scene opens paused, drawing only the main list; the options checkboxes and the
		// pause-only resume button stay hidden.
		Assert.False(Play.Rend("chk_music").enabled);
		Assert.False(Play.Rend("btn_resume").enabled);
		menuElement first = Play.Get<menuElement>("btn_newGame");
		// The selected button sits nearer the camera than its rest position, and the cursor is
		// kept level with it.
		Assert.True(first.transform.position.z < first.defaultPosition.z);
		Assert.Equal(first.transform.position.y, Play.At("cursor").position.y);
		Assert.Equal(0f, AManager.instance.loadingScreen.color.a);
	}

	[Fact]
	public void Job02_ListSelectionMovesOneElementPerRepeatAndWraps()
	{
		Play.Load();
		// Stick y is negative for up, so up from the first button wraps to the last, index 4, and
		// down from there wraps back to 0.
		Play.Push(0, -0.6f);
		Assert.Equal(4, Play.MainMenu.currentButton);
		Play.Push(0, 0.6f);
		Assert.Equal(0, Play.MainMenu.currentButton);
		// A held stick steps once within 2 frames, then waits: there is no step through frame 15
		// and the next one comes by frame 17, so repeats are about 15 frames apart.
		Play.Stick(0, 0.6f);
		Play.Frames(2);
		Assert.Equal(1, Play.MainMenu.currentButton);
		Play.Frames(13);
		Assert.Equal(1, Play.MainMenu.currentButton);
		Play.Frames(2);
		Assert.Equal(2, Play.MainMenu.currentButton);
		Play.Stick(0, 0);
		Play.Frames(20);
		Assert.True(Play.At("btn_options").position.z < Play.At("btn_stages").position.z);
		Assert.Equal(Play.At("btn_options").position.y, Play.At("cursor").position.y);
	}

	[Fact]
	public void Job03_OptionsOpensAtItsFirstButtonAndCancelReturns()
	{
		Play.Load();
		Play.Choose(2);
		Assert.Equal(1, Play.MainMenu.currentSubMenu);
		Assert.Equal(0, Play.MainMenu.currentButton);
		Assert.True(Play.Rend("chk_music").enabled);
		Assert.False(Play.Rend("btn_newGame").enabled);
		// A cancels back to the main list with the selection reset to its first button.
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(40);
		Assert.Equal(0, Play.MainMenu.currentSubMenu);
		Assert.Equal(0, Play.MainMenu.currentButton);
		Assert.True(Play.Rend("btn_newGame").enabled);
		Assert.False(Play.Rend("chk_music").enabled);
	}

	[Fact]
	public void Job04_CheckboxesSwitchMusicAndSound()
	{
		Play.Load();
		Assert.True(AManager.instance.music.isPlaying);
		Play.Choose(2);
		Play.Choose(0);
		Assert.False(Play.Get<menuElement>("chk_music").isChecked);
		Assert.Equal("MAT_checkBox_off", Play.Rend("chk_music").material.name);
		Assert.False(AManager.instance.musicEnabled);
		Assert.False(AManager.instance.music.isPlaying);
		Play.Choose(1);
		Assert.False(AManager.instance.soundEnabled);
		Play.Tap(KeyEnum.BUTTON_A);
		Play.Frames(60);
		// O starts a new game, and the 160 frames cover the intro flight before the hero takes
		// input.
		Play.Tap(KeyEnum.BUTTON_O);
		Play.Frames(160);
		// With sound off the jump still happens but plays nothing.
		Assert.DoesNotContain("snd_jump_biped", Play.Output(() => Play.Tap(KeyEnum.BUTTON_O)));
		Assert.True(Play.Player.transform.position.y > 0);
		Play.Frames(60);
		AManager.instance.soundEnabled = true;
		Play.Get<menuElement>("chk_sound").isChecked = true;
		Assert.Contains("sound: snd_jump_biped", Play.Output(() => Play.Tap(KeyEnum.BUTTON_O)));
	}

	[Fact]
	public void Job05_StageBricksShowTheirStateAndTheGridCursorMoves()
	{
		Play.Load();
		Play.Choose(1);
		Assert.Equal(2, Play.MainMenu.currentSubMenu);
		// Brick 0 starts bought and labelled while the others show unbought art, yet brick 1
		// already counts as unlocked.
		Assert.Equal("MAT_brick_bought", Play.Rend("brick_0_icon").material.name);
		Assert.Equal("MAT_stage_0", Play.Rend("brick_0_text").material.name);
		Assert.Equal("MAT_brick_unbought", Play.Rend("brick_1_icon").material.name);
		Assert.Equal("MAT_label_unbought", Play.Rend("brick_11_text").material.name);
		Assert.True(Play.Get<stageBrick>("brick_1").unlocked);
		// Up on the grid's top row keeps row 0, and right moves the column from 0 to 1.
		Play.Push(0, 0.6f);
		Assert.Equal(0, Play.Private<int>(Play.MainMenu, "cursor_y"));
		Assert.Equal(0, Play.Private<int>(Play.MainMenu, "cursor_x"));
		Play.Push(0.6f, 0);
		Assert.Equal(1, Play.Private<int>(Play.MainMenu, "cursor_x"));
		Assert.Equal(0, Play.Private<int>(Play.MainMenu, "cursor_y"));
	}

	[Fact]
	public void Job06_TheStoreAnswersUnpaidUnlessTheTestPays()
	{
		Play.Load();
		// The store prints the unpaid answer and leaves gameBought false; after SetPaid(true), a
		// second O completes the purchase.
		Assert.Contains("purchase not completed", Play.Output(() => Play.Choose(3)));
		Assert.False(AManager.instance.gameBought);
		OuyaStore.SetPaid(true);
		Play.Tap(KeyEnum.BUTTON_O);
		Play.Frames(60);
		Assert.True(AManager.instance.gameBought);
		Play.Push(0, -0.6f);
		Play.Push(0, -0.6f);
		Play.Choose(0);
		Assert.Equal("MAT_brick_bought", Play.Rend("brick_1_icon").material.name);
		Assert.Equal("MAT_stage_1", Play.Rend("brick_1_text").material.name);
		Assert.Equal("MAT_locked", Play.Rend("brick_2_text").material.name);
	}

	[Fact]
	public void Job07_QuitEndsTheProgram()
	{
		Play.Load();
		Play.Choose(4);
		Assert.True(Engine.quitRequested);
	}
}
