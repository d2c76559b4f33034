/*
 * Forwards Unity input and lifecycle events to an AGR instance. Start creates and starts the app.
 * Each Update reports the screen size, and unless a network ad is showing it turns joystick axes
 * and named keys into key press and release events, converts the mouse position to canvas
 * coordinates for pointer events, and then ticks the app. Pause, enable and disable become suspend
 * or resume calls, guarded on null because OnEnable can run before Start has created the app.
 */
using System;
using UnityEngine;

public class UnityEntry : MonoBehaviour
{
	AGR _app;

	/// <summary>
	/// Direction currently held on the joystick, or None, so that Update sends a press or release
	/// only when this changes.
	/// </summary>
	private KeyCode m_joystickKeyCode;
	
	private class KeyPair
	{
		public string keystring;
		public KeyCode keycode;
		public KeyPair(string keystring, KeyCode keycode)
		{
			this.keycode = keycode;
			this.keystring = keystring;
		}
	}

	/// <summary>
	/// Several strings map to one key code, so both "w" and "up" send UpArrow; releasing either
	/// sends a release for that code.
	/// </summary>
	KeyPair[] _keypairs = new KeyPair[]
	{
		new KeyPair( "up", KeyCode.UpArrow ),
		new KeyPair( "w", KeyCode.UpArrow ),
		new KeyPair( "down", KeyCode.DownArrow ),
		new KeyPair( "s", KeyCode.DownArrow ),
		new KeyPair( "left", KeyCode.LeftArrow ),
		new KeyPair( "a", KeyCode.LeftArrow ),
		new KeyPair( "right", KeyCode.RightArrow ),
		new KeyPair( "d", KeyCode.RightArrow ),
		new KeyPair( "return", KeyCode.Return ),
		new KeyPair( "joystick button 0", KeyCode.Return ),
		new KeyPair( "escape", KeyCode.Backspace ),
		new KeyPair( "backspace", KeyCode.Backspace ),
		new KeyPair( "joystick button 6", KeyCode.Backspace ),
		new KeyPair( "joystick button 1", KeyCode.Backspace ),
		new KeyPair( "space", KeyCode.Keypad3 ),
		new KeyPair( "joystick button 3", KeyCode.Keypad3 ),
	};

	void Start()
	{
		_app = new AGR();
		m_joystickKeyCode = KeyCode.None;
		_app.startApp();
		Debug.Log("started");
	}
	
	/// <summary>
	/// Magnitudes under 0.5 count as zero, and the larger axis wins, so (0.7, -0.9) gives UpArrow.
	/// Equal magnitudes, including both zero, give None.
	/// </summary>
	private KeyCode GetKeycodeFromAxes( float xAxis, float yAxis )
	{
		if ( Math.Abs( xAxis ) < 0.5 )
		{
			xAxis = 0;
		}
		if ( Math.Abs( yAxis ) < 0.5 )
		{
			yAxis = 0;
		}

		if ( Math.Abs( xAxis ) > Math.Abs( yAxis ) )
		{
			if ( xAxis < 0 )
				return KeyCode.LeftArrow;
			else
				return KeyCode.RightArrow;
		}
		else if ( Math.Abs( yAxis ) > Math.Abs( xAxis ) )
		{
			if ( yAxis < 0 )
				return KeyCode.UpArrow;
			else
				return KeyCode.DownArrow;
		}
		return KeyCode.None;
	}
	
	private void HandleKeyPressed( KeyCode key, bool joystick )
	{
		_app.keyPressedDispatch( key );
		if ( joystick )
		{
			m_joystickKeyCode = key;
		}
	}
	
	private void HandleKeyReleased( KeyCode key, bool joystick )
	{
		_app.keyReleasedDispatch( key );
		if ( joystick )
		{
			m_joystickKeyCode = KeyCode.None;
		}
	}
	
	void Update()
	{
		_app.sizeChangedDispatch( Screen.width, Screen.height );
		if ( ! _app.IsNetworkAdShowing() )
		{
			float xAxis = Input.GetAxis( "Joystick Horizontal" );
			float yAxis = Input.GetAxis( "Joystick Vertical" );
			KeyCode joystickKeyCode = GetKeycodeFromAxes( xAxis, yAxis );
			// Going back to centre sends a release, leaving centre sends a press, and changing
			// direction releases the old key before pressing the new one. Holding the same
			// direction sends nothing.
			if ( joystickKeyCode == KeyCode.None && m_joystickKeyCode != KeyCode.None )
			{
				HandleKeyReleased ( m_joystickKeyCode, true );
			}
			else if ( joystickKeyCode != KeyCode.None && m_joystickKeyCode == KeyCode.None )
			{
				HandleKeyPressed( joystickKeyCode, true );
			}
			else if ( joystickKeyCode != KeyCode.None && joystickKeyCode != m_joystickKeyCode )
			{
				HandleKeyReleased( m_joystickKeyCode, true );
				HandleKeyPressed( joystickKeyCode, true );
			}

			foreach(KeyPair pair in _keypairs)
			{
				if ( Input.GetKeyDown( pair.keystring ) )
				{
					HandleKeyPressed( pair.keycode, false );
				}

				if ( Input.GetKeyUp( pair.keystring ) )
				{
					HandleKeyReleased( pair.keycode, false );
				}
			}

			float screenX = Input.mousePosition.x;
			// Unity's mouse y counts upward from the bottom, so this flips it to count down from
			// the top. With a height of 480, a mouse y of 0 becomes 479.
			float screenY = _app.GetGraphics().m_screenHeight - 1 - Input.mousePosition.y;
			// Adding 0.5 before the int cast rounds non-negative values to the nearest pixel.
			int canvasX = (int)(_app.GetGraphics().ScreenXToCanvasX( screenX ) + 0.5);
			int canvasY = (int)(_app.GetGraphics().ScreenYToCanvasY( screenY ) + 0.5);

			if (Input.GetMouseButtonDown(0))
			{
				_app.pointerPressedDispatch( canvasX, canvasY );
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// A drag at the final position comes before the release, so the app sees where the
				// pointer ended.
				_app.pointerDraggedDispatch( canvasX, canvasY );
				_app.pointerReleasedDispatch( canvasX, canvasY );
			}
			else if (Input.GetMouseButton(0))
			{
				_app.pointerDraggedDispatch( canvasX, canvasY );
			}
		}

		// The tick runs even while an ad is showing; only input is held back.
		_app.tickDispatch();
	}

	void OnApplicationPause( bool pause )
	{
		if ( _app != null )
		{
			if ( pause )
				_app.HandleSuspend();
			else
				_app.HandleResume();
		}
	}

	void OnEnable()
	{
		if ( _app != null )
		{
			_app.HandleResume();
		}
	}

	void OnDisable()
	{
		if ( _app != null )
		{
			_app.HandleSuspend();
		}
	}
}
