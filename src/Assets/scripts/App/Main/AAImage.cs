using UnityEngine;

// An image: the frames of a ResDefs image as sprites of the two atlases. Frame i of an image of several
// frames is the atlas sprite named ResDefs name + i, a one-frame image the sprite of the name itself; the
// slices of a 3- or 9-slice frame (numFramesPerDraw) are drawn from its first one. A sprite missing from
// the atlases is a blank frame under its own name.
public class AAImage
{
	public static AAImage _blankImage;

	private static dfAtlas[] s_atlases = new dfAtlas[2];
	private static Texture2D[] s_textures = new Texture2D[2];
	private static float s_imageScale = 1f;

	public BasicSprite[] _sprites;
	public string _spritename;
	private int m_numFramesPerDraw;

	// The atlases are the DF GUI's default atlases, their textures atlas0 and atlas1. Lo-res art is drawn at
	// twice its size.
	public static void SetupAtlases(Texture2D atlas0, Texture2D atlas1, bool hiRes)
	{
		dfGUIManager manager = GameObject.Find("DF UI Root").GetComponent<dfGUIManager>();
		s_atlases = new dfAtlas[] { manager.DefaultAtlas, manager.DefaultAtlas2 };
		s_textures = new Texture2D[] { atlas0, atlas1 };
		s_imageScale = hiRes ? 1f : 2f;
		_blankImage = LoadImage(ResDefs.IDB_BLANK, 1, 1);
	}

	public static AAImage LoadImage(int imageId, int numFrames, int numFramesPerDraw)
	{
		AAImage image = new AAImage();
		image._spritename = ResDefs.GetResFileName(imageId);
		image.m_numFramesPerDraw = numFramesPerDraw;
		image._sprites = new BasicSprite[numFrames];
		for (int i = 0; i < numFrames; i++)
		{
			image._sprites[i] = GetSprite(numFrames == 1 ? image._spritename : image._spritename + i);
		}
		return image;
	}

	private static BasicSprite GetSprite(string name)
	{
		for (int i = 0; i < s_atlases.Length; i++)
		{
			dfAtlas.ItemInfo item = (s_atlases[i] != null) ? s_atlases[i][name] : null;
			if (item != null)
			{
				Texture2D texture = s_textures[i];
				return new BasicSprite(texture, i, new Rect(item.region.x * texture.width, item.region.y * texture.height,
					item.region.width * texture.width, item.region.height * texture.height), name);
			}
		}
		BasicSprite blank = (_blankImage != null) ? _blankImage._sprites[0] : new BasicSprite(s_textures[0], 0, new Rect(0, 0, 0, 0), name);
		return new BasicSprite(blank.texture, blank.textureIndex, blank.rect, name);
	}

	// frame sizes in canvas pixels
	public float GetFrameWidth(int frame)
	{
		return _sprites[frame].rect.width * s_imageScale;
	}

	public float GetFrameHeight(int frame)
	{
		return _sprites[frame].rect.height * s_imageScale;
	}

	public int GetNumFrames()
	{
		return _sprites.Length;
	}

	public int GetNumFramesPerDraw()
	{
		return m_numFramesPerDraw;
	}

	// Immediate drawing (the J2ME way, here to clear the window) has no place here: the Daikon Forge controls
	// and sprites stay on screen until the game hides or releases them.
	public static void DrawCenteredImage(int imageId, AARect rect, bool clear)
	{
	}
}
