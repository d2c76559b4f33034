using System;
using System.Collections.Generic;
using UnityEngine;

// One font at one size, drawing text as Daikon Forge labels. The size is kept in canvas pixels; _fontsize and
// _outlinesize are the screen pixel sizes of the labels. A line is the font size high and each character
// a third of it wide (see MeasureTextWidth).
public class AADrawText
{
	public int _fontsize;
	public int _outlinesize;

	private int m_size;
	private dfFont m_font;

	public AADrawText(string name)
	{
		m_font = new GameObject(name).AddComponent<dfFont>();
	}

	// sets the size and outline (canvas pixels) and the screen sizes that go with them
	public void SetSize(int size, int outlineSize)
	{
		Graphics graphics = AGR.get().GetGraphics();
		m_size = size;
		_fontsize = (int)(graphics.CanvasYToScreenY(size) + 0.5f);
		_outlinesize = (int)(graphics.CanvasYToScreenY(outlineSize) + 0.5f);
		m_font.FontSize = _fontsize;
		m_font.LineHeight = _fontsize;
	}

	public int getFontHeight()
	{
		return m_size;
	}

	// The font is missing, so every character gets the same width: a third of the size. The lists' fixed widths
	// ask for about that: the group stats table (SMALLER_1, 16-px margins, wood frame, 20-px field separations)
	// must hold "Grp", "Unlock", "Played", "Beaten", "Stars" in 800 px, i.e. at most 0.41 of the size a character,
	// and its titles were broken as "Unlock\nafter", "Best\ntime"... because one line did not fit (over 0.33).
	public int MeasureTextWidth(string s)
	{
		return s.Length * m_size / 3;
	}

	// the lines of s broken at its newlines and, when maxWidth > 0, between words to fit in maxWidth
	public List<string> GetWordWrappedLines(string s, int maxWidth)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in s.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string longerLine = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && maxWidth > 0 && MeasureTextWidth(longerLine) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = longerLine;
				}
			}
			lines.Add(line);
		}
		return lines;
	}

	// the size of the text in canvas pixels, and in screenSize in screen pixels
	public Vector2 measurePixelSize(string s, int offset, int length, int maxWidth, out Vector2 screenSize)
	{
		List<string> lines = GetWordWrappedLines(s.Substring(offset, length), maxWidth);
		int width = 0;
		foreach (string line in lines)
		{
			width = Math.Max(width, MeasureTextWidth(line));
		}
		Graphics graphics = AGR.get().GetGraphics();
		Vector2 size = new Vector2(width, lines.Count * getFontHeight());
		screenSize = new Vector2(graphics.CanvasXToScreenX(size.x), graphics.CanvasYToScreenY(size.y));
		return size;
	}

	public Vector2 measurePixelSize(char[] s, int offset, int length, int maxWidth, out Vector2 screenSize)
	{
		return measurePixelSize(new string(s, offset, length), 0, length, maxWidth, out screenSize);
	}

	// Puts the text in a label on the panel (in the given label when there is one), in this font and in
	// the colours, sized screenSize, and returns it with what it was made from.
	public PrerenderedText makePrerenderedText(string s, int offset, int length, AATextColors colors, dfPanel panel, dfLabel label, Vector2 screenSize)
	{
		if (label == null)
		{
			label = panel.AddControl<dfLabel>();
		}
		label.gameObject.layer = Dfn.DF_GUI_CAMERA_LAYER;
		label.Text = s.Substring(offset, length);
		label.Font = m_font;
		label.AutoSize = false;
		label.WordWrap = true;
		label.Size = screenSize;
		label.Outline = _outlinesize > 0;
		label.OutlineSize = _outlinesize;
		label.ShowGradient = colors._type == 2;
		label.Color = ToColor32(colors._type == 2 ? colors._c1 : colors._c2);
		label.BottomColor = ToColor32(colors._c2);
		label.OutlineColor = ToColor32(colors._type == 2 ? colors._c0 : colors._c1);

		PrerenderedText prt = new PrerenderedText();
		prt.m_text = label.Text;
		prt.m_colors = new AATextColors(colors._type, colors._c0, colors._c1, colors._c2);
		prt.m_fontSize = _fontsize;
		prt.m_outlineSize = _outlinesize;
		prt.label = label;
		return prt;
	}

	public PrerenderedText makePrerenderedText(char[] s, int offset, int length, AATextColors colors, dfPanel panel, dfLabel label, Vector2 screenSize)
	{
		return makePrerenderedText(new string(s, offset, length), 0, length, colors, panel, label, screenSize);
	}

	// Immediate drawing (the J2ME way) has no place here: the game's text stands in labels that stay,
	// made by makePrerenderedText.
	public void drawText(string s, int offset, int length, int x, int y, AATextColors colors, AARect clipRect)
	{
	}

	private static Color32 ToColor32(uint rgb)
	{
		return new Color32(Util.GET_RED(rgb), Util.GET_GREEN(rgb), Util.GET_BLUE(rgb), 255);
	}
}
