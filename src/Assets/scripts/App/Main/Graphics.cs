/*
 * Sizes a logical canvas to the screen's aspect ratio, with its width fixed at 800 in portrait or
 * its height at 1024 in landscape, and points the "UI Camera" at it. The four conversion methods
 * scale coordinates between that canvas and screen pixels by the ratio of the two sizes.
 */
using UnityEngine;

public class Graphics {
	public int m_screenWidth;
	public int m_screenHeight;
	public int m_pixelScreenWidth;
	public int m_pixelScreenHeight;

	public Graphics ()
	{
		SetScreenAndCameraInfo (Screen.width, Screen.height);
	}

	public bool IsPortrait ()
	{
		return (m_screenWidth <= m_screenHeight);
	}

	public void SetScreenAndCameraInfo (int width, int height)
	{
		m_screenWidth = width;
		m_screenHeight = height;

		// Example: a 1080x1920 screen has ratio 0.5625, so the canvas is 800 by (int)(1422.2 +
		// 0.5) = 1422. A 1920x1080 screen gives 1024 high by (int)(1820.4 + 0.5) = 1820 wide.
		float pixelScreenAspectRatio = (float)m_screenWidth / (float)m_screenHeight;

		if (m_screenWidth <= m_screenHeight) {
			m_pixelScreenWidth = 800;
			m_pixelScreenHeight = (int)(m_pixelScreenWidth / pixelScreenAspectRatio + 0.5);
		} else {
			m_pixelScreenHeight = 1024;
			m_pixelScreenWidth = (int)(m_pixelScreenHeight * pixelScreenAspectRatio + 0.5);
		}

		Camera uiCamera = GameObject.Find ("UI Camera").GetComponent<Camera> ();

		// Half the canvas height as orthographic size, centred on the canvas, puts canvas (0, 0)
		// at the view's lower-left corner.
		uiCamera.orthographicSize = m_pixelScreenHeight / 2.0f;
		uiCamera.transform.position = new Vector3 (m_pixelScreenWidth / 2.0f, uiCamera.orthographicSize, uiCamera.transform.position.z);		
	}

	public float CanvasXToScreenX (float cx)
	{
		return cx * m_screenWidth / m_pixelScreenWidth;
	}

	public float ScreenXToCanvasX (float sx)
	{
		return sx * m_pixelScreenWidth / m_screenWidth;
	}

	public float CanvasYToScreenY (float cy)
	{
		return cy * m_screenHeight / m_pixelScreenHeight;
	}

	public float ScreenYToCanvasY (float sy)
	{
		return sy * m_pixelScreenHeight / m_screenHeight;	
	}
}
