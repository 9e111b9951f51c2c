// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIUtility, ScaleMode): labels are kept by
// their rectangle; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public class GUIStyle
	{
	}

	public static class GUIUtility
	{
		/// <summary>The control holding the pointer; 0 when none.</summary>
		public static int hotControl;
	}

	public static class GUI
	{
		/// <summary>The text last drawn at each rectangle.</summary>
		public static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void Label(Rect position, string text, GUIStyle style) { labels[position] = text; }
	}
}
