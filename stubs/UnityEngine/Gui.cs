// Stand-in for Unity's legacy GUI: GUITexture and GUIText keep their values and answer HitTest;
// GUI.Button records what OnGUI drew and is true after the mouse went up inside it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIElement : Behaviour
	{
		// the element's rectangle on the screen, in pixels from the bottom left
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			return new Rect(p.x * Screen.width, p.y * Screen.height, s.x * Screen.width, s.y * Screen.height);
		}

		public bool HitTest(Vector3 screenPosition) { return enabled && GetScreenRect().Contains(screenPosition); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			Rect i = pixelInset;
			return new Rect(p.x * Screen.width + i.x, p.y * Screen.height + i.y, s.x * Screen.width + i.width, s.y * Screen.height + i.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Material material { get; set; }
		public Vector2 pixelOffset { get; set; }
		public float tabSize { get; set; } = 4f;

		// the text's box: about half the font size per character
		public override Rect GetScreenRect()
		{
			float size = fontSize > 0 ? fontSize : 16, w = text.Length * size * 0.5f, h = size * (text.Split('\n').Length);
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
			int a = (int)anchor;
			x -= a % 3 == 1 ? w / 2 : a % 3 == 2 ? w : 0;
			y -= a / 3 == 0 ? h : a / 3 == 1 ? h / 2 : 0;
			return new Rect(x, y, w, h);
		}
	}

	public sealed class TextMesh : Component
	{
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public float tabSize { get; set; } = 4f;
		public string text { get; set; } = "";
	}

	public class GUI
	{
		/// <summary>Host member: the buttons OnGUI drew this frame (GUI space: y runs top-down).</summary>
		public static readonly List<KeyValuePair<Rect, string>> Drawn = new List<KeyValuePair<Rect, string>>();

		internal static bool layout;

		internal static void BeginFrame() { Drawn.Clear(); }

		// the layout pass draws and answers nothing
		public static bool Button(Rect position, string text)
		{
			if (layout) return false;
			Drawn.Add(new KeyValuePair<Rect, string>(position, text));
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
