/// <summary>
/// Plain data for a rolling number: delays, step interval and size, current and end values, and an
/// item.
/// </summary>
public class NumberRoller
{
    public int delay_preshow;
    public int delay_preroll;
    public int delay_postroll;
    public int interval;
    public int delta;
    public int curValue;
    public int endValue;

    public int item;
};
