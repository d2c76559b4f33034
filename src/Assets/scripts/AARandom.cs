/*
 * Returns random ints from 0 to nmax-1 using one System.Random; nmax of 1 or less gives 0.
 */
using System;

public class AARandom
{
    private Random _random;
    public AARandom()
    {
        _random = new Random();
    }
    public int GetInt(int nmax)
    {
        if (nmax <= 1) return 0;

        return Math.Abs(_random.Next(nmax));
    }
}
