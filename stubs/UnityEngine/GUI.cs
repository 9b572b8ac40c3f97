// Stand-in for the engine's immediate-mode GUI: records what each OnGUI pass draws; the host clicks buttons and types text.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// What the last OnGUI pass drew: "label: ...", "button: ...", "box: ...", "field: ...".
		public static List<string> Shown = new List<string>();
		static readonly List<string> pendingClicks = new List<string>(), clicks = new List<string>();
		static string pendingText, text;
		static int pendingField, field, fieldsDrawn;

		// Host: the button with this label returns true in the next OnGUI pass.
		public static void SimulateClick(string label) { pendingClicks.Add(label); }

		// Host: the next pass's text field number index (from 0) returns this text.
		public static void SimulateText(string value, int index = 0) { pendingText = value; pendingField = index; }

		internal static void Reset() { Shown.Clear(); pendingClicks.Clear(); clicks.Clear(); pendingText = text = null; }

		internal static void BeginFrame()
		{
			Shown = new List<string>();
			clicks.Clear(); clicks.AddRange(pendingClicks); pendingClicks.Clear();
			text = pendingText; pendingText = null; field = pendingField; fieldsDrawn = 0;
		}

		internal static void EndFrame() { clicks.Clear(); if (text != null) { pendingText = text; pendingField = field; text = null; } }

		public static bool Button(Rect position, string label)
		{
			Shown.Add("button: " + label);
			return clicks.Remove(label);
		}

		public static void Label(Rect position, string label) { Shown.Add("label: " + label); }

		public static void Box(Rect position, string label) { Shown.Add("box: " + label); }

		public static string TextField(Rect position, string value)
		{
			if (fieldsDrawn++ == field && text != null) { value = text; text = null; }
			Shown.Add("field: " + value);
			return value;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }

		public static void EndScrollView() { }
	}
}
