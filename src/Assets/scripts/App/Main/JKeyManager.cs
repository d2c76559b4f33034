/*
 * Turns press and release events for one key at a time into the values GetKeyAction returns when
 * polled. It returns the key once on press, again after it has been held over 375 ms, then every
 * 50 ms while held, and once for a tap released before it was read. A return of 0 means no action.
 */
using System;
using UnityEngine;

class JKeyManager
{
	public const int KMS_NO_BUTTON = 0;
	public const int KMS_BUTTON_DOWN_NOT_READ_YET = 1;
	public const int KMS_BUTTON_READ_ONCE_WAIT_REPEAT = 2;
	public const int KMS_BUTTON_REPEAT_STATE = 3;
	public const int KMS_BUTTON_RELEASED_BUT_NOT_READ_YET = 4;

	public const int HOLD_TIME_MS = 375;
	public const int REPEAT_INTERVAL_MS = 50;

	private long _statetime;
	public int _key;
	private int _keystate;

	public JKeyManager()
	{
		this.ResetKeys();
	}

	public void ResetKeys()
	{
		this._statetime = 0;
		this._key = 0;
		this._keystate = 0;
	}

	public bool IsActive()
	{
		return _keystate != KMS_NO_BUTTON;
	}

	public void ProcessKeyEvent(int eCode, int key)
	{
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds.
		long milliSec = DateTime.Now.Ticks / 10000;

		switch (eCode)
		{
		case 2:
			// A second press of the key already tracked is ignored, so the hold timer does not
			// restart.
			if (key != _key)
			{
				_keystate = KMS_BUTTON_DOWN_NOT_READ_YET;
				_key = key;
				_statetime = milliSec;
			}
			break;
		case 3:
			if (key == _key)
			{
				// A release before the press was polled is kept, so the next poll still reports
				// the key once. A release while waiting or repeating clears the key at once.
				if (_keystate == KMS_BUTTON_DOWN_NOT_READ_YET)
				{
					_keystate = KMS_BUTTON_RELEASED_BUT_NOT_READ_YET;
				}
				else if (_keystate != KMS_BUTTON_RELEASED_BUT_NOT_READ_YET)
				{
					_keystate = KMS_NO_BUTTON;
					_key = 0;
				}
				_statetime = milliSec;
			}
			break;
		}
	}

	public int GetKeyAction()
	{
		long milliDiff;
		long milliNow = DateTime.Now.Ticks / 10000;
		int retKey = this._key;

		switch (this._keystate)
		{
		case KMS_NO_BUTTON:
			return 0;
		case KMS_BUTTON_DOWN_NOT_READ_YET:
			_keystate = KMS_BUTTON_READ_ONCE_WAIT_REPEAT;
			this._statetime = milliNow;
			return this._key;
		case KMS_BUTTON_RELEASED_BUT_NOT_READ_YET:
			retKey = this._key;
			this._keystate = KMS_NO_BUTTON;
			this._key = 0;
			this._statetime = 0;
			return retKey;
		case KMS_BUTTON_READ_ONCE_WAIT_REPEAT:
			milliDiff = milliNow - _statetime;
			// A negative difference, from the clock moving backwards, also counts as elapsed, so
			// the key cannot stall.
			if (milliDiff < 0 || milliDiff > HOLD_TIME_MS)
			{
				_keystate = KMS_BUTTON_REPEAT_STATE;
				retKey = this._key;
				this._statetime = milliNow;
			}
			else
			{
				retKey = 0;
			}
			return retKey;
		case KMS_BUTTON_REPEAT_STATE:
			milliDiff = milliNow - _statetime;
			if (milliDiff < 0 || milliDiff > REPEAT_INTERVAL_MS)
			{
				retKey = this._key;
				this._statetime = milliNow;
			}
			else
			{
				retKey = 0;
			}
			return (retKey);
		}
		return 0;
	}
}
