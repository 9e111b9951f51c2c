// Stand-in for NGUI 2.x UILabel: a widget holding a text in a font.
using UnityEngine;

public class UILabel : UIWidget
{
	public UIFont font;
	// Shown as stars when drawn; the text itself is kept.
	public bool password = false;

	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// Printed size in font-size units: the widest line at half a unit a character, by the line count.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int widest = 0;
			foreach (string line in lines)
				if (line.Length > widest) widest = line.Length;
			return new Vector2(widest * 0.5f, lines.Length);
		}
	}
}
