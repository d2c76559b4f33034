// A text colour set. _c0 is the colour behind the text (0xff00ff: none). Type 1 draws the text in _c2
// outlined in _c1; type 2 draws it in a gradient from _c1 (top) to _c2 (bottom), outlined in _c0.
public class AATextColors
{
	public int _type;
	public uint _c0;
	public uint _c1;
	public uint _c2;

	public AATextColors()
	{
	}

	public AATextColors(int type, uint c0, uint c1, uint c2)
	{
		_type = type;
		_c0 = c0;
		_c1 = c1;
		_c2 = c2;
	}

	public bool equals(AATextColors colors)
	{
		return colors != null && _type == colors._type && _c0 == colors._c0 && _c1 == colors._c1 && _c2 == colors._c2;
	}
}
