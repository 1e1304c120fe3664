// Plain stand-in for the Unity engine (not the engine itself): immediate-mode GUI. Nothing is
// drawn; each call records what it would draw (style name, text, rect on screen) so the start can
// print the screen, and GUI.Button answers this frame's release inside its rect of a touch that
// began there.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";

		public GUIStyle ()
		{
		}

		public GUIStyle (GUIStyle other)
		{
			name = other.name;
		}

		public static implicit operator GUIStyle (string name)
		{
			return GUI.skin.GetStyle (name);
		}
	}

	// A blank skin: every style asked for answers, with its name and no art.
	public class GUISkin : Object
	{
		private Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle> ();

		public GUIStyle GetStyle (string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue (styleName, out style)) {
				style = new GUIStyle { name = styleName };
				styles [styleName] = style;
			}
			return style;
		}

		public GUIStyle box { get { return GetStyle ("box"); } }
		public GUIStyle textField { get { return GetStyle ("textfield"); } }
		public GUIStyle textArea { get { return GetStyle ("textarea"); } }
	}

	public static class GUI
	{
		public class Drawn
		{
			public string kind;
			public string style;
			public string text;
			public Rect rect;

			public override string ToString ()
			{
				return kind + " [" + style + "] \"" + text + "\" " + rect;
			}
		}

		private static GUISkin defaultSkin = new GUISkin ();
		private static GUISkin currentSkin;
		private static List<Vector2> groups = new List<Vector2> ();
		private static List<Drawn> drawing = new List<Drawn> ();
		private static bool releaseUsed;

		public static List<Drawn> lastFrame = new List<Drawn> ();
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static GUISkin skin {
			get { return currentSkin ? currentSkin : defaultSkin; }
			set { currentSkin = value; }
		}

		internal static void BeginFrame ()
		{
			drawing = new List<Drawn> ();
			releaseUsed = false;
		}

		// Each script's OnGUI starts with the GUI's state reset, as in the engine.
		internal static void BeginCall ()
		{
			matrix = Matrix4x4.identity;
			currentSkin = null;
			groups.Clear ();
		}

		internal static void EndFrame ()
		{
			lastFrame = drawing;
		}

		private static Vector2 Offset ()
		{
			Vector2 offset = Vector2.zero;
			foreach (Vector2 g in groups) {
				offset += g;
			}
			return offset;
		}

		// The rect in screen pixels (top-left origin) through the groups and GUI.matrix.
		private static Rect OnScreen (Rect rect)
		{
			Vector2 o = Offset ();
			Vector3 a = matrix.MultiplyPoint3x4 (new Vector3 (rect.x + o.x, rect.y + o.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4 (new Vector3 (rect.xMax + o.x, rect.yMax + o.y, 0));
			return new Rect (Mathf.Min (a.x, b.x), Mathf.Min (a.y, b.y), Mathf.Abs (b.x - a.x), Mathf.Abs (b.y - a.y));
		}

		private static void Record (string kind, Rect rect, string text, GUIStyle style)
		{
			drawing.Add (new Drawn { kind = kind, style = style == null ? "" : style.name, text = text ?? "", rect = OnScreen (rect) });
		}

		private static string Name (Texture image)
		{
			return image ? "<" + image.name + ">" : "";
		}

		// The first touch inside the rect (through the groups and GUI.matrix) in this phase, or any
		// phase when ended is false, that began inside it too (the control holds the touch from
		// press to release): the point in the rect's own coordinates.
		private static Vector2? Touched (Rect rect, bool ended)
		{
			Matrix4x4 inverse = matrix.inverse;
			Vector2 o = Offset ();
			Rect placed = new Rect (rect.x + o.x, rect.y + o.y, rect.width, rect.height);
			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.GetTouch (i);
				Vector2 p = inverse.MultiplyPoint3x4 (new Vector3 (t.position.x, Screen.height - t.position.y, 0));
				Vector2 down = inverse.MultiplyPoint3x4 (new Vector3 (t.pressedAt.x, Screen.height - t.pressedAt.y, 0));
				if ((!ended || t.phase == TouchPhase.Ended) && placed.Contains (p) && placed.Contains (down)) {
					return p - o;
				}
			}
			return null;
		}

		// This frame's release inside the rect, taken by the first button that asks.
		private static bool Released (Rect rect)
		{
			if (releaseUsed || !Touched (rect, true).HasValue) {
				return false;
			}
			releaseUsed = true;
			return true;
		}

		public static void Box (Rect position, string text) { Record ("Box", position, text, skin.box); }
		public static void Box (Rect position, string text, GUIStyle style) { Record ("Box", position, text, style); }
		public static void Box (Rect position, Texture image) { Record ("Box", position, Name (image), skin.box); }
		public static void DrawTexture (Rect position, Texture image) { Record ("Texture", position, Name (image), null); }

		public static bool Button (Rect position, string text, GUIStyle style)
		{
			Record ("Button", position, text, style);
			return Released (position);
		}

		public static float HorizontalSlider (Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Vector2? held = Touched (position, false);
			if (held.HasValue) {
				value = leftValue + (held.Value.x - position.x) / position.width * (rightValue - leftValue);
			}
			Record ("Slider", position, value.ToString ("0"), slider);
			return value;
		}

		public static string TextField (Rect position, string text)
		{
			return TextField (position, text, skin.textField);
		}

		public static string TextField (Rect position, string text, GUIStyle style)
		{
			Record ("TextField", position, text, style);
			return text;
		}

		public static string TextArea (Rect position, string text)
		{
			Record ("TextArea", position, text, skin.textArea);
			return text;
		}

		public static void BeginGroup (Rect position)
		{
			groups.Add (new Vector2 (position.x, position.y));
		}

		public static void BeginGroup (Rect position, string text, GUIStyle style)
		{
			Record ("Group", position, text, style);
			BeginGroup (position);
		}

		public static void EndGroup ()
		{
			if (groups.Count > 0) {
				groups.RemoveAt (groups.Count - 1);
			}
		}

		internal static Vector2 Unclip (Vector2 point)
		{
			return point + Offset ();
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot (float angle, Vector2 pivotPoint)
		{
			Vector3 pivot = GUI.Unclip (pivotPoint);
			GUI.matrix = Matrix4x4.TRS (pivot, Quaternion.Euler (0, 0, angle), Vector3.one) * Matrix4x4.TRS (-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
