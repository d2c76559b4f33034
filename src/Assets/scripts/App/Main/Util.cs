using System;
using System.Text;
using Soomla.Store;
using UnityEngine;

// Static helpers: colours and flags, C-style char buffers, numbers and times, easing, animation and motion.
public class Util
{
	// the font glyph of one star in stars strings
	private const char STAR_CHAR = '*';
	private const int MAX_NUM_STARS = 3;

	private static uint[] s_crcTable;

	//--------------------------------------------------------------------------------
	// Colours (0xRRGGBB, alpha 0xAA in 0xAARRGGBB pixels) and bit flags

	public static uint MAKE_RGB(uint r, uint g, uint b)
	{
		return (r << 16) | (g << 8) | b;
	}

	public static byte GET_RED(uint argb) { return (byte)(argb >> 16); }
	public static byte GET_GREEN(uint argb) { return (byte)(argb >> 8); }
	public static byte GET_BLUE(uint argb) { return (byte)argb; }
	public static byte GET_ALPHA(uint argb) { return (byte)(argb >> 24); }

	public static byte SetFlagByte(byte flags, int flag) { return (byte)(flags | flag); }
	public static byte ClearFlagByte(byte flags, int flag) { return (byte)(flags & ~flag); }
	public static bool IsFlagSetByte(byte flags, int flag) { return (flags & flag) != 0; }

	public static ushort SetFlagUShort(ushort flags, int flag) { return (ushort)(flags | flag); }
	public static ushort ClearFlagUShort(ushort flags, int flag) { return (ushort)(flags & ~flag); }
	public static bool IsFlagSetUShort(ushort flags, int flag) { return (flags & flag) != 0; }

	//--------------------------------------------------------------------------------
	// C-style strings: char buffers ended by '\0' (or by the buffer's end)

	public static void StrCpy(char[] dst, string src)
	{
		StrCpy(dst, 0, src);
	}

	public static void StrCpy(char[] dst, int offset, string src)
	{
		src.CopyTo(0, dst, offset, src.Length);
		if (offset + src.Length < dst.Length)
			dst[offset + src.Length] = '\0';
	}

	public static int StrLen(char[] s)
	{
		int len = Array.IndexOf(s, '\0');
		return len < 0 ? s.Length : len;
	}

	public static void StrSet(char[] dst, char c, int n)
	{
		StrCpy(dst, new string(c, n));
	}

	public static string StrReplace(string s, string find, string replace)
	{
		return s.Replace(find, replace);
	}

	public static string NewString(byte[] data, int pos, int length)
	{
		return Encoding.Latin1.GetString(data, pos, length);
	}

	// CRC-32 (zlib) of the save files and the level maps
	public static uint crc32(byte[] data, int offset, int length)
	{
		uint crc = 0xffffffff;
		for (int i = offset; i < offset + length; i++)
			crc = CrcTable()[(crc ^ data[i]) & 0xff] ^ (crc >> 8);
		return ~crc;
	}

	public static uint crc32(char[] data, int offset, int length)
	{
		return crc32(Encoding.Latin1.GetBytes(data, offset, length), 0, length);
	}

	private static uint[] CrcTable()
	{
		if (s_crcTable == null)
		{
			s_crcTable = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
				s_crcTable[n] = c;
			}
		}
		return s_crcTable;
	}

	//--------------------------------------------------------------------------------
	// Numbers, times and stars. A time t holds fracDigits decimal digits of seconds
	// (1: tenths of a second, as the score manager keeps it; 0: whole seconds).

	public static int GetNumChars(int value)
	{
		return value.ToString().Length;
	}

	public static int GetMinutes(int t, int fracDigits)
	{
		return t / (60 * Pow10(fracDigits));
	}

	public static int GetSeconds(int t, int fracDigits)
	{
		return t / Pow10(fracDigits) % 60;
	}

	public static int GetSecondsFraction(int t, int fracDigits)
	{
		return t % Pow10(fracDigits);
	}

	private static int Pow10(int n)
	{
		return n > 0 ? 10 * Pow10(n - 1) : 1;
	}

	// writes "m:ss" ("mm:ss" when padMinutes), then ".t" with fracDigits digits when the time has them
	public static void FormatTimeString(int t, bool padMinutes, int fracDigits, char[] dst)
	{
		string s = GetMinutes(t, fracDigits).ToString(padMinutes ? "00" : "0") + ":" + GetSeconds(t, fracDigits).ToString("00");
		if (fracDigits > 0)
			s += "." + GetSecondsFraction(t, fracDigits).ToString(new string('0', fracDigits));
		StrCpy(dst, s);
	}

	public static string GetStarsString(int numStars)
	{
		return new string(STAR_CHAR, numStars);
	}

	// Appends to s: a space and numStars stars (0 to 3), or, for the Dfn padding modes, the spaces that keep
	// a number's place beside its stars object (a stars-wide pad between a leading and a trailing space,
	// the pad alone, or the two spaces alone).
	public static void AppendStarsToString(char[] s, int numStarsOrPadding)
	{
		string pad = new string(' ', MAX_NUM_STARS);
		string add;
		if (numStarsOrPadding == Dfn.LEADING_AND_TRAILING_SPACE_AND_PADDING)
			add = " " + pad + " ";
		else if (numStarsOrPadding == Dfn.ONLY_SPACE_PADDING)
			add = pad;
		else if (numStarsOrPadding == Dfn.LEADING_AND_TRAILING_SPACE_BUT_NO_PADDING)
			add = "  ";
		else
			add = " " + GetStarsString(numStarsOrPadding);
		StrCpy(s, StrLen(s), add);
	}

	public static int MergeValues(int value1, int value2, bool higherIsBetter)
	{
		return higherIsBetter ? Math.Max(value1, value2) : Math.Min(value1, value2);
	}

	// value + scroll, wrapped around [min, max] or held inside it
	public static int ScrollValue(int value, int scroll, int min, int max, bool wrap)
	{
		value += scroll;
		if (value > max)
			value = wrap ? min : max;
		else if (value < min)
			value = wrap ? max : min;
		return value;
	}

	// puts the store's price of the item where text has "%s" (empty while the market has not told it)
	public static string PutPriceInString(string text, string storeItemId)
	{
		PurchasableVirtualItem item = StoreInfo.GetItemByItemId(storeItemId);
		return StrReplace(text, "%s", item != null ? item.PurchaseType.MarketItem.MarketPriceAndCurrency : "");
	}

	// one analytics event per game played: the level, how it ended, and its counts
	public static void LogGame(GoogleAnalyticsV3 ga, int group, int level, bool won, bool died, int coins, int time, int moves, int score)
	{
		ga.LogEvent("Level " + group + "-" + level, won ? "Won" : (died ? "Died" : "Quit"),
			"coins " + coins + ", time " + time + ", moves " + moves, score);
	}

	//--------------------------------------------------------------------------------
	// Motion and geometry (speeds are in pixels per second, times in milliseconds)

	public static int GetMagnitudeSum(int a, int b)
	{
		return Math.Abs(a) + Math.Abs(b);
	}

	public static int GetMagnitudeSqrt(int a, int b)
	{
		return (int)Math.Sqrt((double)a * a + (double)b * b);
	}

	// the components of (dx, dy) rescaled to the length magnitude
	public static void GetNewMagnitudeComponents(int dx, int dy, int magnitude, int[] xy)
	{
		double length = Math.Sqrt((double)dx * dx + (double)dy * dy);
		xy[0] = length > 0 ? (int)(dx * magnitude / length) : 0;
		xy[1] = length > 0 ? (int)(dy * magnitude / length) : 0;
	}

	// dAndT[0] = the whole pixels moved at speed since lastMoveTime (at most maxDeltaTime of it counts),
	// dAndT[1] = the time used up by them, to add to lastMoveTime so that the fractions carry over
	public static void GetDistAndTimeDeltas(int speed, int time, int lastMoveTime, int maxDeltaTime, int[] dAndT)
	{
		int deltaTime = time - lastMoveTime;
		int skipped = Math.Max(0, deltaTime - maxDeltaTime);
		dAndT[0] = speed * (deltaTime - skipped) / 1000;
		dAndT[1] = skipped + (speed != 0 ? dAndT[0] * 1000 / speed : deltaTime - skipped);
	}

	public static bool ThresholdCrossed(int value, int speed, int end)
	{
		return speed > 0 ? value >= end : (speed < 0 ? value <= end : true);
	}

	// whether rect2 lies ahead of rect1 along the direction of motion
	public static bool Rect2IsInFrontOfRect1(AARect rect1, int xDir, int yDir, AARect rect2)
	{
		return (xDir > 0 && rect2.x > rect1.x) || (xDir < 0 && rect2.x < rect1.x)
			|| (yDir > 0 && rect2.y > rect1.y) || (yDir < 0 && rect2.y < rect1.y);
	}

	// whether rect2 lies behind rect1 along the direction of motion
	public static bool Rect2IsInBackOfRect1(AARect rect1, int xDir, int yDir, AARect rect2)
	{
		return Rect2IsInFrontOfRect1(rect1, -xDir, -yDir, rect2);
	}

	// Sets the shake offset at the timer's time: startIntensity pixels fading to 0 over duration, along x
	// when horzShake else along y, swinging with the given period (ms), or one way when period < 0.
	// duration becomes 0 when the shake is over.
	public static void UpdateShakeData(PeldaVioTimer timer, int startTime, ref int duration, float startIntensity, float period, bool horzShake, ref Vector3 delta)
	{
		if (duration <= 0)
			return;
		int t = timer.Time() - startTime;
		if (t >= duration)
		{
			duration = 0;
			delta.Set(0, 0, 0);
			return;
		}
		float offset = startIntensity * (duration - t) / duration;
		if (period > 0)
			offset *= (float)Math.Sin(2 * Math.PI * t / period);
		delta.Set(horzShake ? offset : 0, horzShake ? 0 : offset, 0);
	}

	//--------------------------------------------------------------------------------
	// Easing (the Dfn *_FUNCTION ids: 0 none, 1 linear, then Expo, Circ, Quad, Sine, Cubic, Quart, Quint,
	// Elastic, Bounce and Back, each as Out, In, InOut and OutIn)

	// the distance travelled at time t of an ease over distance in duration
	public static int Ease(int function, int t, int duration, int distance)
	{
		return (int)Ease(function, (double)t, 0, distance, duration);
	}

	public static double Ease(int function, double t, double start, double change, double duration)
	{
		double x = duration > 0 ? Math.Min(t / duration, 1) : 1;
		if (function <= Dfn.LINEAR_FUNCTION)
			return start + change * x;
		int kind = (function - Dfn.EXPO_EASE_OUT_FUNCTION) / 4;
		switch ((function - Dfn.EXPO_EASE_OUT_FUNCTION) % 4)
		{
			case 0: x = 1 - EaseIn(kind, 1 - x); break;
			case 1: x = EaseIn(kind, x); break;
			case 2: x = x < 0.5 ? EaseIn(kind, 2 * x) / 2 : 1 - EaseIn(kind, 2 - 2 * x) / 2; break;
			default: x = x < 0.5 ? (1 - EaseIn(kind, 1 - 2 * x)) / 2 : 0.5 + EaseIn(kind, 2 * x - 1) / 2; break;
		}
		return start + change * x;
	}

	// the ease-in curves of Robert Penner's easing equations, for x from 0 to 1
	private static double EaseIn(int kind, double x)
	{
		switch (kind)
		{
			case 0: return x == 0 ? 0 : Math.Pow(2, 10 * (x - 1));
			case 1: return 1 - Math.Sqrt(1 - x * x);
			case 2: return x * x;
			case 3: return 1 - Math.Cos(x * Math.PI / 2);
			case 4: return x * x * x;
			case 5: return Math.Pow(x, 4);
			case 6: return Math.Pow(x, 5);
			case 7: return x == 0 || x == 1 ? x : -Math.Pow(2, 10 * (x - 1)) * Math.Sin((x - 1.075) * 2 * Math.PI / 0.3);
			case 8: return 1 - BounceOut(1 - x);
			default: return x * x * (2.70158 * x - 1.70158);
		}
	}

	private static double BounceOut(double x)
	{
		if (x < 1 / 2.75)
			return 7.5625 * x * x;
		if (x < 2 / 2.75)
			return 7.5625 * (x -= 1.5 / 2.75) * x + 0.75;
		if (x < 2.5 / 2.75)
			return 7.5625 * (x -= 2.25 / 2.75) * x + 0.9375;
		return 7.5625 * (x -= 2.625 / 2.75) * x + 0.984375;
	}

	//--------------------------------------------------------------------------------
	// Frame animation. Types: 0 loop, 1 back and forth, 2 one shot; any other type stays on its frame.

	public static bool IsOneShotAnimation(int animType)
	{
		return animType == 2;
	}

	public static bool IsAnimationComplete(int animType, int currentFrame, int frameCount, bool forward)
	{
		return IsOneShotAnimation(animType) && (forward ? currentFrame >= frameCount - 1 : currentFrame <= 0);
	}

	// the next frame; forward[0] flips at the ends of a back-and-forth animation
	public static int AdvanceCurrentFrame(int animType, bool[] forward, int currentFrame, int frameCount)
	{
		int step = forward[0] ? 1 : -1;
		switch (animType)
		{
			case 0:
				return (currentFrame + step + frameCount) % frameCount;
			case 1:
				if (currentFrame + step < 0 || currentFrame + step >= frameCount)
				{
					forward[0] = !forward[0];
					step = -step;
				}
				return Math.Max(0, Math.Min(frameCount - 1, currentFrame + step));
			case 2:
				return Math.Max(0, Math.Min(frameCount - 1, currentFrame + step));
			default:
				return currentFrame;
		}
	}
}
