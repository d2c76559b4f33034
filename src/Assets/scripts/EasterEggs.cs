/*
 * Records key presses and fires a callback when the keys pressed since the last reset spell one of
 * the registered lock strings. EasterEggs owns one EasterEggsKeyStack that all locks share.
 * SendKey pushes each key and tests the locks in the order they were added. On the first match it
 * calls that lock's AAMode callback with its key string and clears the stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class EasterEggsLock
{
	public string _keystring;
	public AAMode _pMode;

	public EasterEggsLock()
	{
		_keystring = null;
		_pMode = null;
	}

	public EasterEggsLock(string keystring, AAMode pMode) {
		_keystring = keystring;
		_pMode = pMode;
	}
	

	public string GetKeyString() {
		return _keystring;
	}


	public void Call() {
		_pMode.EasterEggCallback(_keystring);
	}

};

public class EasterEggsKeyStack 
{
	public const int  EASTEREGGS_MAXKEYS = 16;

	public int _keystacksize;
	public int []_keystack = new int[EASTEREGGS_MAXKEYS];

	public  EasterEggsKeyStack()
	{
		_keystacksize = 0;
	}


	public void Reset() {
  	    _keystacksize = 0;
	}


	/* New key is pushed */
	public void PushKey(int key) 
	{
		// Once 16 keys are held, each further key overwrites the last slot, so the size stays at
		// 16 and the first 15 keys are kept.
		if (_keystacksize < EASTEREGGS_MAXKEYS) {
			_keystack[_keystacksize] = key;
			_keystacksize++;
		}
		else {
			_keystack[EASTEREGGS_MAXKEYS-1] = key;
			_keystacksize = EASTEREGGS_MAXKEYS;
		}
	}


    public bool IsUnlocks(EasterEggsLock pLock) 
	{
		if (pLock == null)
			return false;

		string s = pLock.GetKeyString();
		if (s == null) {
			return false;
		}

		// A lock matches only when its string length equals the number of keys pushed since the
		// last reset; for example, "UUD" needs exactly three keys.
		int n = s.Length;
		if (n != _keystacksize) {
			return false;
		}

		for (int i=0; i < n; i++) 
	    {       
            int nThisKey;
			char ch = s[i];
            char chL = char.ToLower(ch);
			// The letters l, r, u and d, in either case, map to the arrow keys; any other
			// character is taken as an offset from AVK_0, so '7' gives AVK_0 + 7.
			if (chL == 'l') 
				nThisKey = KeyPad.AVK_LEFT;
			else if (chL == 'r') 
				nThisKey = KeyPad.AVK_RIGHT;
			else if (chL == 'u') 
				nThisKey = KeyPad.AVK_UP;
			else if (chL == 'd') 
				nThisKey = KeyPad.AVK_DOWN;
			else  
				nThisKey = ch - '0' + KeyPad.AVK_0;

			if (nThisKey != _keystack[i])  {
				return false;
			}
		}
		return true;
	}
};


internal class EasterEggs
{
	public EasterEggsKeyStack    _kstack;
	public List<EasterEggsLock>  _locks;

	public EasterEggs()
	{
		_kstack = new EasterEggsKeyStack();
  	    _locks = new List<EasterEggsLock>();
		Reset();
	}


	public void Reset()
	{
		_kstack.Reset();
		_locks.Clear();
	}


	public void RestartKeys() 
	{
		_kstack.Reset();
	}
    
	public bool SendKey(int key) {

	    bool bHandled = false;

		// The stack is cleared only on a match, Reset or RestartKeys, so after a mismatch the keys
		// stay and later locks are compared against the longer sequence.
		_kstack.PushKey(key);

		for (int i = 0; i < _locks.Count; i++) 
		{
			EasterEggsLock pLock = _locks[i];
			if (_kstack.IsUnlocks(pLock)) {
				pLock.Call();
				_kstack.Reset();
              bHandled = true;
              break;
			}
		}

		return bHandled;
	}

	
	public void AddLock(string keystring, AAMode pMode)
	{
		EasterEggsLock pLock = new EasterEggsLock(keystring, pMode);
		_locks.Add(pLock);
	}

}
