using UnityEngine;


// Note: This class does not extend MonoBehavior

public class KeyPad 
{

	public const int AVK_0 = 48;

	public const int AVK_1 = 49;
	public const int AVK_2 = 50;
	public const int AVK_3 = 51;
	public const int AVK_4 = 52;
	public const int AVK_5 = 53;
	public const int AVK_6 = 54;
	public const int AVK_7 = 55;
	public const int AVK_8 = 56;
	public const int AVK_9 = 57;
	public const int AVK_POUND = 35;
	public const int AVK_STAR = 42;
	public const int AVK_UNKNOWN = 0;

	public const int AVK_UP = 1;
	public const int AVK_DOWN = 2;
	public const int AVK_LEFT = 3;
	public const int AVK_RIGHT = 4;

	public const int AVK_SELECT = 5;

	public const int AVK_CLR = 6; // Backspace (on pc) Clear (on cell)
	public const int AVK_BACK = 7; // Escape (on pc) Same as Left soft key on cell

	public const int AVK_SOFT1 = 8;
	public const int AVK_SOFT2 = 9;

	// Keys sent when they are not mapped to keys on the device
	public const int AVK_LETTER = 10;
	public const int AVK_MENU = 11;
	
	// Soft key IDs.  These identify a button to replace when we are rendering
	// something to a screen buffer
	public const int DEFAULT_LEFT_SOFT_KEY_CODE = -6;
	public const int DEFAULT_RIGHT_SOFT_KEY_CODE = -7;
	public const int DEFAULT_CLEAR_KEY_CODE = -8;
	public const int DEFAULT_BACK_KEY_CODE = -8;

	// Allow keys types
	public const int AK_EVERYTHING = 0;
	public const int AK_NOTHING = 1;
	// Only the back key is allowed - so that the loading screen is reasonable
	public const int AK_BACK_ONLY = 2;

	private int m_allowkeystype;
	private static KeyPad m_instance;

	// This records whether there is a key pressed now.
	private int avkcode_ = 0;

	//----------------------------------------------------------------------
    public KeyPad()
    {
    	m_instance = this;
   	}

	//----------------------------------------------------------------------
	public static KeyPad getInstance()
	{
		return m_instance;
	}

	//----------------------------------------------------------------------
	private int getAVKcode(KeyCode key)
	{
		if (m_allowkeystype == AK_NOTHING)
			return AVK_UNKNOWN;
		if (m_allowkeystype == AK_BACK_ONLY) 
			return AVK_UNKNOWN;

		switch(key)
		{
			case KeyCode.Keypad1: return AVK_1;
			case KeyCode.Keypad2: return AVK_2;
			case KeyCode.Keypad3: return AVK_3;
			case KeyCode.Keypad4: return AVK_4;
			case KeyCode.Keypad5: return AVK_5;
			case KeyCode.Keypad6: return AVK_6;
			case KeyCode.Keypad7: return AVK_7;
			case KeyCode.Keypad8: return AVK_8;
			case KeyCode.Keypad9: return AVK_9;
			case KeyCode.Keypad0: return AVK_0;
			case KeyCode.Asterisk: return AVK_STAR;
			case KeyCode.Hash: return AVK_POUND;

			case KeyCode.RightArrow: return AVK_RIGHT;
			case KeyCode.LeftArrow: return AVK_LEFT;
			case KeyCode.UpArrow: return AVK_UP;
			case KeyCode.DownArrow: return AVK_DOWN;
			case KeyCode.Space: return AVK_SELECT;
			case KeyCode.Return: return AVK_SELECT;
			case KeyCode.Backspace: return AVK_CLR;
			default:
			break;
		}

		return AVK_UNKNOWN;
	}

	//----------------------------------------------------------------------
	public int keyPressed(KeyCode keycode)
	{
		avkcode_ = getAVKcode(keycode);
		return avkcode_;
	}

	//----------------------------------------------------------------------
	public int keyReleased(KeyCode keycode)
	{
		int avkCode = getAVKcode(keycode);

		// Should be setting key release when key was pressed
		if (avkcode_ == avkCode)
		{
			avkcode_ = AVK_UNKNOWN;
		}

		// Report key release even if we don't see the key press
		return avkCode;
	}

}
