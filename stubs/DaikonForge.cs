// Stand-in for Daikon Forge GUI (the df* types in the global namespace) plus the game's own additions to it
// (dfPreviewMapSprite, df9SliceTiledSprite, dfGUIManager.DefaultAtlas2). Nothing is rendered: the controls keep
// their properties and their children in a tree under the dfGUIManager, so what the screen shows can be read back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum dfPivotPoint
{
	MiddleCenter
}

// A texture atlas: the texture and its sprites by name.
public class dfAtlas : MonoBehaviour
{
	public class ItemInfo
	{
		public string name;
		public Rect region;		// the sprite's rect in the texture, in UV coordinates (0..1)
	}

	// the placeholder art: a blank 64 px board cell and its one sprite, "blank", that every missing sprite copies
	public Texture2D Texture { get; set; } = new Texture2D(64, 64);
	public List<ItemInfo> Items = new List<ItemInfo> { new ItemInfo { name = "blank", region = new Rect(0, 0, 1, 1) } };

	// null when the atlas has no sprite of that name
	public ItemInfo this[string name]
	{
		get { return Items.FirstOrDefault(item => item.name == name); }
	}
}

public class dfControl : MonoBehaviour
{
	public int zindex = -1;

	private dfGUIManager m_manager;
	private dfControl m_parent;
	private List<dfControl> m_controls = new List<dfControl>();
	private bool m_isVisible = true;

	public dfControl Parent { get { return m_parent; } }

	// the child controls in draw order (lowest ZOrder first)
	public IList<dfControl> Controls
	{
		get { return m_controls.Where(c => !c.m_destroyed).OrderBy(c => c.zindex).ToList(); }
	}

	public Vector3 RelativePosition { get; set; }
	public Vector2 Size { get; set; }
	public float Width { get { return Size.x; } set { Size = new Vector2(value, Size.y); } }
	public float Height { get { return Size.y; } set { Size = new Vector2(Size.x, value); } }
	public dfPivotPoint Pivot { get; set; }
	public int ZOrder { get { return zindex; } set { zindex = value; } }
	public float Opacity { get; set; } = 1f;
	public Color32 Color { get; set; } = new Color32(255, 255, 255, 255);
	public bool ClipChildren { get; set; }

	// visible only when all its parents are visible too
	public bool IsVisible
	{
		get { return m_isVisible && (m_parent == null || m_parent.IsVisible); }
		set { m_isVisible = value; }
	}

	public bool GetIsVisibleRaw()
	{
		return m_isVisible;
	}

	public dfGUIManager GetManager()
	{
		return m_manager;
	}

	public T AddControl<T>() where T : dfControl
	{
		return NewControl<T>(gameObject, m_manager, this, m_controls);
	}

	// Nothing is rendered, so there is no render data to rebuild.
	public void Invalidate()
	{
	}

	// A new control on its own GameObject under the given one, on the same (GUI) layer, on top of its siblings.
	internal static T NewControl<T>(GameObject parentObject, dfGUIManager manager, dfControl parent, List<dfControl> siblings) where T : dfControl
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.layer = parentObject.layer;
		go.transform.parent = parentObject.transform;
		T control = go.AddComponent<T>();
		control.m_manager = manager;
		control.m_parent = parent;
		siblings.RemoveAll(c => c.m_destroyed);	// controls destroyed with their GameObject leave the tree
		control.zindex = siblings.Count == 0 ? 0 : siblings.Max(c => c.zindex) + 1;
		siblings.Add(control);
		return control;
	}
}

public class dfPanel : dfControl
{
}

public class dfSprite : dfControl
{
	public dfAtlas Atlas { get; set; }
	public string SpriteName { get; set; }
}

public class dfTiledSprite : dfSprite
{
	public Vector2 TileScale { get; set; } = new Vector2(1, 1);
}

public class dfTextureSprite : dfControl
{
	public Texture Texture { get; set; }
	public bool CropTexture { get; set; }
	public Rect CropRect { get; set; }	// in texture pixels
}

public class dfFont : MonoBehaviour
{
	public int FontSize { get; set; }
	public int LineHeight { get; set; }
}

public class dfLabel : dfControl
{
	public string Text { get; set; } = "";
	public dfFont Font { get; set; }
	public bool AutoSize { get; set; }
	public bool WordWrap { get; set; }
	public bool Outline { get; set; }
	public int OutlineSize { get; set; }
	public Color32 OutlineColor { get; set; }
	public bool ShowGradient { get; set; }
	public Color32 BottomColor { get; set; }
}

// The game's tiled sprite for images drawn from several frames (3- or 9-slice), tiled along the chosen directions.
public class df9SliceTiledSprite : dfTiledSprite
{
	public bool TileHorz { get; set; }
	public bool TileVert { get; set; }
	public int NumFramesPerDraw { get; set; }
}

// The game's level preview: a tile map drawn inside a border over a background, the sprites taken from two atlases.
public class dfPreviewMapSprite : dfTiledSprite
{
	public dfAtlas Atlas2 { get; set; }
	public int AtlasIndex { get; set; }
	public List<int> TileMap { get; set; }
	public Vector2 TileSizeInPixels { get; set; }
	public int BorderAtlasIndex { get; set; }
	public string BorderSpriteName { get; set; }
	public int BkgAtlasIndex { get; set; }
	public string BkgSpriteName { get; set; }
	public Vector2 BkgSize { get; set; }
	public Vector2 MapSize { get; set; }
}

// The root of the GUI ("DF UI Root"): holds the atlases and the top-level controls.
public class dfGUIManager : MonoBehaviour
{
	private List<dfControl> m_controls = new List<dfControl>();

	public dfAtlas DefaultAtlas { get; set; }
	public dfAtlas DefaultAtlas2 { get; set; }

	// the top-level controls in draw order (lowest ZOrder first)
	public IList<dfControl> Controls
	{
		get { return m_controls.Where(c => !c.m_destroyed).OrderBy(c => c.zindex).ToList(); }
	}

	// pixel-perfect: the UI is the size of the screen
	public Vector2 GetScreenSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	public T AddControl<T>() where T : dfControl
	{
		return dfControl.NewControl<T>(gameObject, this, null, m_controls);
	}
}
