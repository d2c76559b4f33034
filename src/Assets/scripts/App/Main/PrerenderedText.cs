// A text drawn as a Daikon Forge label, with what it was drawn from (to tell when it must be drawn again).
public class PrerenderedText
{
	public string m_text;
	public AATextColors m_colors;
	public int m_fontSize;
	public int m_outlineSize;
	/// <summary>
	/// The label shown; the four fields above record what it was drawn from.
	/// </summary>
	public dfLabel label;
}
