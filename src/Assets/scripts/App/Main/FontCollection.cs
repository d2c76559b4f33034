using System.Collections.Generic;

// The game's fonts by name, sized from the Dfn font sizes.
public class FontCollection
{
	private static readonly string[] NAMES = { "SMALL", "SMALLER_1", "SMALLER_2", "SMALLER_3", "SMALLER_4", "LARGE", "HUGE", "FLOATY_POINTS" };

	private Dictionary<string, AADrawText> m_fonts = new Dictionary<string, AADrawText>();

	// null when the font is not loaded
	public AADrawText Get(string name)
	{
		AADrawText font;
		m_fonts.TryGetValue(name, out font);
		return font;
	}

	public void LoadFonts()
	{
		foreach (string name in NAMES)
		{
			m_fonts[name] = new AADrawText(name);
		}
		UpdateFontSizes();
	}

	public void Clear()
	{
		m_fonts.Clear();
	}

	// after a change of screen size: the huge font depends on the orientation
	public void UpdateFontSizes()
	{
		bool portrait = AGR.get().GetGraphics().IsPortrait();
		int[] sizes = { Dfn.FONTSIZE_SMALL, Dfn.FONTSIZE_SMALLER_1, Dfn.FONTSIZE_SMALLER_2, Dfn.FONTSIZE_SMALLER_3, Dfn.FONTSIZE_SMALLER_4,
			Dfn.FONTSIZE_LARGE, portrait ? Dfn.FONTSIZE_HUGE_PORTRAIT : Dfn.FONTSIZE_HUGE_LANDSCAPE, Dfn.FLOATY_POINTS_FONT_SIZE };
		int[] outlineSizes = { Dfn.OUTLINESIZE_SMALL, Dfn.OUTLINESIZE_SMALL, Dfn.OUTLINESIZE_SMALL, Dfn.OUTLINESIZE_SMALL, Dfn.OUTLINESIZE_SMALL,
			Dfn.OUTLINESIZE_LARGE, portrait ? Dfn.OUTLINESIZE_HUGE_PORTRAIT : Dfn.OUTLINESIZE_HUGE_LANDSCAPE, Dfn.FLOATY_POINTS_OUTLINE_SIZE };
		for (int i = 0; i < NAMES.Length; i++)
		{
			m_fonts[NAMES[i]].SetSize(sizes[i], outlineSizes[i]);
		}
	}
}
