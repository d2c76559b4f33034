// Something drawn in a rect, with the world-to-screen offset: a bg manager, or the play mode under a list.
public interface IDrawable
{
	void DrawableDraw(AARect rect, int wCToSCX, int wCToSCY);
}
