// Stand-in for the OUYA controller SDK (a device; the SDK is not here): the player, button and
// action enums and OuyaInputManager's button events and stick axes that OuyaGamePad uses, plus the
// calls the example and the tests make to feed them, as the controller would.
using System.Collections.Generic;

namespace OuyaSDK
{
	public enum OuyaPlayer { none, player1, player2, player3, player4 }

	public enum KeyEnum
	{
		NONE, BUTTON_O, BUTTON_U, BUTTON_Y, BUTTON_A, BUTTON_LB, BUTTON_RB, BUTTON_LT, BUTTON_RT,
		BUTTON_DPAD_UP, BUTTON_DPAD_DOWN, BUTTON_DPAD_LEFT, BUTTON_DPAD_RIGHT
	}

	public enum InputAction { None, KeyDown, KeyUp }

	public static class OuyaInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Clear() { axes.Clear(); OuyaButtonEvent.listeners.Clear(); }

		public static float GetAxis(string axis, OuyaPlayer player)
		{
			float f;
			axes.TryGetValue(player + "." + axis, out f);
			return f;
		}

		/// <summary>The controller moving a stick: LX, LY (LY negative is up).</summary>
		public static void SetAxis(string axis, OuyaPlayer player, float value) { axes[player + "." + axis] = value; }

		public static class OuyaButtonEvent
		{
			public delegate void ButtonEventHandler(OuyaPlayer player, KeyEnum button, InputAction action);
			internal static readonly List<ButtonEventHandler> listeners = new List<ButtonEventHandler>();

			public static void addButtonEventListener(ButtonEventHandler handler) { listeners.Add(handler); }
			public static void removeButtonEventListener(ButtonEventHandler handler) { listeners.Remove(handler); }

			/// <summary>The controller pressing or releasing a button.</summary>
			public static void sendButtonEvent(OuyaPlayer player, KeyEnum button, InputAction action)
			{
				foreach (ButtonEventHandler h in listeners.ToArray()) h(player, button, action);
			}
		}
	}
}
