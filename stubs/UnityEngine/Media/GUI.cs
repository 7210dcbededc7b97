// Stand-in for Unity's immediate-mode GUI: nothing is drawn; the texts of the labels and buttons of the last OnGUI pass are kept in
// GUI.Shown, a button answers "pressed" in the pass after the host clicks it (GUI.Click), and fields return their input.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";

		public static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle() { }
	}

	public sealed class GUISkin : Object
	{
		static GUIStyle Named(string n) { return new GUIStyle { name = n }; }

		public GUIStyle box = Named("box"), button = Named("button"), toggle = Named("toggle"), label = Named("label"),
			textField = Named("textfield"), textArea = Named("textarea"), window = Named("window"),
			horizontalSlider = Named("horizontalslider"), horizontalSliderThumb = Named("horizontalsliderthumb"),
			verticalSlider = Named("verticalslider"), verticalSliderThumb = Named("verticalsliderthumb"),
			horizontalScrollbar = Named("horizontalscrollbar"), verticalScrollbar = Named("verticalscrollbar"), scrollView = Named("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];

		IEnumerable<GUIStyle> All()
		{
			foreach (GUIStyle s in new[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
				verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView }) yield return s;
			foreach (GUIStyle s in customStyles) yield return s;
		}
		/// <summary>The style of that name, case ignored, or null.</summary>
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in All()) if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public static class GUI
	{
		static GUISkin currentSkin;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		/// <summary>
		/// Never set to true by the controls here, unlike Unity, where a control whose value
		/// changes sets it.
		/// </summary>
		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin
		{
			get { if (currentSkin == null) currentSkin = new GUISkin { name = "GameSkin" }; return currentSkin; }
			set { currentSkin = value; }
		}

		/// <summary>The texts of the labels and buttons shown by the last frame's OnGUI pass.</summary>
		public static readonly List<string> Shown = new List<string>();
		static readonly List<string> drawing = new List<string>();
		static readonly HashSet<string> clicks = new HashSet<string>();

		/// <summary>The host's side: the button with this text is clicked in the coming OnGUI pass.</summary>
		public static void Click(string text) { clicks.Add(text); }
		internal static void BeginPass() { drawing.Clear(); }
		internal static void EndPass() { Shown.Clear(); Shown.AddRange(drawing); clicks.Clear(); }
		internal static void Show(string text) { drawing.Add(text ?? ""); }
		/// <summary>
		/// Ignores GUI.enabled, so a disabled button still reports a click, unlike Unity; and
		/// clicks match by text, so every button with that text answers pressed in that pass.
		/// </summary>
		internal static bool Pressed(string text) { Show(text); return clicks.Contains(text ?? ""); }

		public static void Label(Rect position, string text) { Show(text); }
		/// <summary>
		/// Unlike Label, the box's text is not added to Shown.
		/// </summary>
		public static void Box(Rect position, string text) { }

		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }

		internal static void ResetState()
		{
			currentSkin = null;
			color = backgroundColor = contentColor = Color.white;
			enabled = true; changed = false; depth = 0; tooltip = "";
			matrix = Matrix4x4.identity;
			Shown.Clear(); drawing.Clear(); clicks.Clear();
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Show(text); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }

		public static void Space(float pixels) { }
		/// <summary>
		/// With no scrolling here, the position passed in comes back unchanged.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
