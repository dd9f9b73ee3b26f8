// Test helper: loads the example's scene through the engine stand-in and drives it as a player does.
using System;
using System.IO;
using System.Reflection;
using OuyaSDK;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static void Load()
	{
		OuyaStore.SetPaid(false);
		Scene.Load();
		Frames(30);
	}

	/// <summary>Loads, starts New game from the main menu and waits out the intro flight.</summary>
	public static void NewGame()
	{
		Load();
		Tap(KeyEnum.BUTTON_O);
		Frames(160);
	}

	public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	public static void Press(KeyEnum k) { OuyaInputManager.OuyaButtonEvent.sendButtonEvent(OuyaPlayer.player1, k, InputAction.KeyDown); }
	public static void Release(KeyEnum k) { OuyaInputManager.OuyaButtonEvent.sendButtonEvent(OuyaPlayer.player1, k, InputAction.KeyUp); }
	public static void Tap(KeyEnum k, int hold = 1) { Press(k); Frames(hold); Release(k); }

	public static void Stick(float x, float y)
	{
		OuyaInputManager.SetAxis("LX", OuyaPlayer.player1, x);
		OuyaInputManager.SetAxis("LY", OuyaPlayer.player1, y);
	}

	/// <summary>Holds the stick for a few frames, then lets it go.</summary>
	public static void Push(float x, float y, int frames = 3)
	{
		Stick(x, y);
		Frames(frames);
		Stick(0, 0);
		Frames(3);
	}

	/// <summary>Moves the list selection down to an element and confirms it, then waits out the menu delays.</summary>
	public static void Choose(int downSteps)
	{
		for (int i = 0; i < downSteps; i++) Push(0, 0.6f);
		Tap(KeyEnum.BUTTON_O);
		Frames(60);
	}

	public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
	public static Transform At(string name) { return GameObject.Find(name).transform; }
	public static playerControl Player { get { return Get<playerControl>("playerCtrl"); } }
	public static menuBrowser MainMenu { get { return Get<menuBrowser>("mainMenu"); } }
	public static Renderer Rend(string name) { return GameObject.Find(name).renderer; }

	public static T Private<T>(object o, string field)
	{
		return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>What the game prints while the action runs.</summary>
	public static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { action(); } finally { Console.SetOut(old); }
		return w.ToString();
	}
}
