using System;

// An integer rectangle in canvas pixels: top-left corner (x, y) and size (dx, dy), y growing downward.
public class AARect
{
	public int x;
	public int y;
	public int dx;
	public int dy;

	public AARect()
	{
	}

	public AARect(AARect rect)
	{
		RectSet(rect);
	}

	public AARect(int x, int y, int dx, int dy)
	{
		RectSet(x, y, dx, dy);
	}

	public void RectSet(AARect rect)
	{
		RectSet(rect.x, rect.y, rect.dx, rect.dy);
	}

	public void RectSet(int x, int y, int dx, int dy)
	{
		this.x = x;
		this.y = y;
		this.dx = dx;
		this.dy = dy;
	}

	public void RectSetDimensions(int dx, int dy)
	{
		this.dx = dx;
		this.dy = dy;
	}

	public void RectSetLocation(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public void RectMove(int xDelta, int yDelta)
	{
		x += xDelta;
		y += yDelta;
	}

	public void RectMultiply(int k)
	{
		RectSet(x * k, y * k, dx * k, dy * k);
	}

	public int RectGetCX()
	{
		return x + dx / 2;
	}

	public int RectGetCY()
	{
		return y + dy / 2;
	}

	public float RectGetCXF()
	{
		return x + dx / 2f;
	}

	public float RectGetCYF()
	{
		return y + dy / 2f;
	}

	public bool RectIsEmpty()
	{
		return dx <= 0 || dy <= 0;
	}

	public bool RectsAreEqual(AARect rect)
	{
		return x == rect.x && y == rect.y && dx == rect.dx && dy == rect.dy;
	}

	// shrinks each side (negative values grow it)
	public void RectInset(int xInset, int yInset)
	{
		RectInset(xInset, xInset, yInset, yInset);
	}

	public void RectInset(int left, int right, int top, int bottom)
	{
		RectSet(x + left, y + top, dx - left - right, dy - top - bottom);
	}

	// true if the rects overlap (touching is not overlapping)
	public bool RectIntersect(AARect rect)
	{
		return RectIntersect(rect, 0, 0);
	}

	// same, with rect first inset by insetDx and insetDy on each side (negative values grow it)
	public bool RectIntersect(AARect rect, int insetDx, int insetDy)
	{
		return x < rect.x + rect.dx - insetDx && rect.x + insetDx < x + dx
			&& y < rect.y + rect.dy - insetDy && rect.y + insetDy < y + dy;
	}

	public bool RectIsRect1InsideRect2(AARect rect2)
	{
		return x >= rect2.x && y >= rect2.y && x + dx <= rect2.x + rect2.dx && y + dy <= rect2.y + rect2.dy;
	}

	// result = this and rect2's common part (empty when they don't overlap); result may be this or rect2
	public void RectSetRectToIntersect(AARect rect2, AARect result)
	{
		int left = Math.Max(x, rect2.x);
		int top = Math.Max(y, rect2.y);
		int right = Math.Min(x + dx, rect2.x + rect2.dx);
		int bottom = Math.Min(y + dy, rect2.y + rect2.dy);
		result.RectSet(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
	}

	// result = the smallest rect holding this and rect2; result may be this or rect2
	public void RectSetRectToInclude(AARect rect2, AARect result)
	{
		int left = Math.Min(x, rect2.x);
		int top = Math.Min(y, rect2.y);
		int right = Math.Max(x + dx, rect2.x + rect2.dx);
		int bottom = Math.Max(y + dy, rect2.y + rect2.dy);
		result.RectSet(left, top, right - left, bottom - top);
	}

	// Moves this (size kept) so that it lies inside rect2. Along an axis where this is larger than rect2
	// it is centred on rect2, or put at rect2's left/top edge when alignTopLeftIfLarger.
	public void RectEnsureRect1IsInRect2(AARect rect2, bool alignTopLeftIfLarger = false)
	{
		x = EnsureIn(x, dx, rect2.x, rect2.dx, alignTopLeftIfLarger);
		y = EnsureIn(y, dy, rect2.y, rect2.dy, alignTopLeftIfLarger);
	}

	private static int EnsureIn(int loc, int size, int loc2, int size2, bool alignStartIfLarger)
	{
		if (size > size2)
			return alignStartIfLarger ? loc2 : loc2 + (size2 - size) / 2;
		return Math.Max(loc2, Math.Min(loc, loc2 + size2 - size));
	}

	// Places this (size kept) relative to rect2. Align codes: 0 left/top, 1 centre, 2 right/bottom,
	// 3 just outside before, 4 just outside after, 5 leave that axis. Margins push inward from the aligned edge.
	public void RectAlignRect1InRect2(AARect rect2, int hAlign, int vAlign, int hMargin = 0, int vMargin = 0)
	{
		x = Align(x, dx, rect2.x, rect2.dx, hAlign, hMargin);
		y = Align(y, dy, rect2.y, rect2.dy, vAlign, vMargin);
	}

	private static int Align(int loc, int size, int loc2, int size2, int align, int margin)
	{
		switch (align)
		{
			case 0: return loc2 + margin;
			case 1: return loc2 + (size2 - size) / 2 + margin;
			case 2: return loc2 + size2 - size - margin;
			case 3: return loc2 - size + margin;
			case 4: return loc2 + size2 - margin;
			default: return loc;
		}
	}

	// The gap from this to rect2 along x and y, plus one: +n when rect2 lies right/below, -n left/above,
	// so touching rects are 1 apart and 0 means the rects overlap along that axis.
	public void RectDistancesFromRect1ToRect2(AARect rect2, int[] distances)
	{
		distances[0] = Distance(x, dx, rect2.x, rect2.dx);
		distances[1] = Distance(y, dy, rect2.y, rect2.dy);
	}

	private static int Distance(int loc, int size, int loc2, int size2)
	{
		if (loc2 >= loc + size)
			return loc2 - (loc + size) + 1;
		if (loc >= loc2 + size2)
			return -(loc - (loc2 + size2) + 1);
		return 0;
	}

	// The distances this can move in the direction (xDir, yDir) before reaching outerRect's edges
	// (0 along an axis without motion); false when this is not inside outerRect.
	public bool RectDistancesFromInnerRect1ToOuterRect2(int xDir, int yDir, AARect outerRect, int[] distances)
	{
		if (!RectIsRect1InsideRect2(outerRect))
			return false;
		distances[0] = xDir > 0 ? outerRect.x + outerRect.dx - (x + dx) : (xDir < 0 ? outerRect.x - x : 0);
		distances[1] = yDir > 0 ? outerRect.y + outerRect.dy - (y + dy) : (yDir < 0 ? outerRect.y - y : 0);
		return true;
	}

	// pathRect = this moved dist pixels in the direction (xDir, yDir)
	public void RectSetPathRect(int dist, int xDir, int yDir, AARect pathRect)
	{
		pathRect.RectSet(this);
		pathRect.RectMove(Math.Sign(xDir) * dist, Math.Sign(yDir) * dist);
	}
}
