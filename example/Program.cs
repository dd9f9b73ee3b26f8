// The start: does Unity's part for the stage scene. It builds and loads the scene, then reads one
// command a line from standard input until the input ends or the game quits (see README.md).
using System;
using System.Collections;
using System.Reflection;
using OuyaSDK;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Builds and loads the scene once, then handles one command per line. A command that throws is
	/// reported as "error: message" and the loop goes on, so one bad line never ends the run. The
	/// result is always 0.
	/// </summary>
	public static int Main()
	{
		Scene.Load();
		string line;
		// The quit flag is tested before ReadLine, so once the game quits no further input line is
		// consumed.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try { Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		if (Engine.quitRequested) Console.WriteLine("quit");
		return 0;
	}

	/// <summary>
	/// Parses with the invariant culture, so "0.5" reads the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	public static void Run(string[] a)
	{
		switch (a[0])
		{
			case "frames":
				// Runs up to N frames and stops early once the game quits; a count of 0 or less
				// runs none.
				for (int i = int.Parse(a[1]); i > 0 && !Engine.quitRequested; i--) Engine.Frame();
				break;
			case "press":
			case "release":
				// The key name must match a KeyEnum member exactly; otherwise Enum.Parse throws
				// and Main prints the error.
				OuyaInputManager.OuyaButtonEvent.sendButtonEvent(OuyaPlayer.player1, (KeyEnum)Enum.Parse(typeof(KeyEnum), a[1]),
					a[0] == "press" ? InputAction.KeyDown : InputAction.KeyUp);
				break;
			case "stick":
				OuyaInputManager.SetAxis("LX", OuyaPlayer.player1, F(a[1]));
				OuyaInputManager.SetAxis("LY", OuyaPlayer.player1, F(a[2]));
				break;
			case "axis": Input.SetAxis(a[1], F(a[2])); break;
			case "button": Input.SetButton(a[1], a[2] == "down"); break;
			case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), a[2] == "down"); break;
			case "click": Find(a[1]).SendMessage("OnMouseDown"); break;
			case "send": Find(a[1]).SendMessage(a[2]); break;
			case "draw":
				// Cleared first so that only the segments drawn by this one OnDrawGizmos call are
				// printed.
				Debug.lines.Clear();
				Find(a[1]).SendMessage("OnDrawGizmos");
				foreach (Segment s in Debug.lines) Console.WriteLine(s);
				Console.WriteLine(Debug.lines.Count + " segments");
				break;
			case "show": Console.WriteLine(a[1] + " = " + Format(Show(a[1]))); break;
			default: Console.WriteLine("unknown command: " + a[0]); break;
		}
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no object " + name);
		return go;
	}

	/// <summary>OBJECT.Member...: after the object, a component by class name, then fields or properties (name[i] indexes).</summary>
	public static object Show(string path)
	{
		// Example: "1_ROAD.stageData.slices[2].positionInRoad" finds the object 1_ROAD, then its
		// stageData component, then the slices array and its element 2, then that slice's
		// positionInRoad, which the scene sets to 2.
		string[] parts = path.Split('.');
		object v = Find(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			string part = parts[i];
			int index = -1;
			int bracket = part.IndexOf('[');
			// Only a bracket after at least one character counts as an index. For "slices[2]" the
			// bracket is at 6 and the substring from 7 of length 1 is "2", so the closing bracket
			// must be the last character.
			if (bracket > 0)
			{
				index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
				part = part.Substring(0, bracket);
			}
			object next = null;
			bool found = false;
			// On a GameObject, a component whose class name matches wins over any field or
			// property of that name.
			if (v is GameObject)
				foreach (Component c in ((GameObject)v).GetComponents())
					if (c.GetType().Name == part) { next = c; found = true; break; }
			// Walks from the runtime type up through its base types, private members included, and
			// takes a field before a property of the same name.
			for (Type t = v.GetType(); !found && t != null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(part, flags);
				PropertyInfo p = t.GetProperty(part, flags);
				if (f != null) { next = f.GetValue(v); found = true; }
				else if (p != null) { next = p.GetValue(v); found = true; }
			}
			if (!found) throw new ArgumentException("no member " + part);
			if (index >= 0) next = ((IList)next)[index];
			v = next;
			// A null anywhere along the path ends the walk, and the command prints it as null.
			if (v == null) return null;
		}
		return v;
	}

	/// <summary>
	/// Lists print their items recursively, so an int array {1, 2} shows as "[1, 2]".
	/// </summary>
	static string Format(object v)
	{
		if (v == null) return "null";
		if (v is IList && !(v is string))
		{
			System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
			foreach (object o in (IList)v) items.Add(Format(o));
			return "[" + string.Join(", ", items) + "]";
		}
		return v.ToString();
	}
}
