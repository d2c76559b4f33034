/*
 * Holds one rectangular sprite cut from a texture and keeps a Unity quad mesh matching it. Set
 * stores the texture, index, rect and name, then BuildMesh rebuilds the vertices and UVs from
 * them. CheckUpdateRectAndMesh calls Set only when the texture or rect differs.
 */
using UnityEngine;

public class BasicSprite
{
	Vector3[] verts = new Vector3[4];
	Vector2[] uv = new Vector2[4];
	/// <summary>
	/// Two triangles over the corners top-left 0, top-right 1, bottom-right 2 and bottom-left 3
	/// form the quad.
	/// </summary>
	int[] triangles = new int[6] { 0, 1, 3, 3, 1, 2 };

	public Mesh mesh = new Mesh();

	// texture of the sprite
	public Texture2D texture;
	public int textureIndex;

	// position of the sprite within the texture
	public Rect rect;

	// name of the sprite
	public string name;

	//-----------
	// Constructor

	public BasicSprite(Texture2D spriteTexture, int spriteTextureIndex, Rect spriteRect, string spriteName)
	{
		Set(spriteTexture, spriteTextureIndex, spriteRect, spriteName);
	}

	public BasicSprite(BasicSprite sprite)
		: this(sprite.texture, sprite.textureIndex, sprite.rect, sprite.name)
	{ }




	//--------------
	// Custom methods
	public void Set(Texture2D spriteTexture, int spriteTextureIndex, Rect spriteRect, string spriteName)
	{
		this.texture = spriteTexture;
		this.textureIndex = spriteTextureIndex;
		this.rect = spriteRect;
		this.name = spriteName;

		BuildMesh();
	}

	public void CheckUpdateRectAndMesh(BasicSprite sprite, Rect spriteRect)
	{
		// Only the texture and rect are compared, so a changed index or name alone does not
		// trigger a rebuild.
		if(sprite.texture != texture || spriteRect != rect)
			Set(sprite.texture, sprite.textureIndex, spriteRect, sprite.name);
	}

	public void BuildMesh()
	{
		// A rect with zero or negative width or height leaves the mesh cleared and empty.
		if(rect.width > 0 && rect.height > 0)
		{
			// The quad is centred on the origin; a 64x32 rect at scale 0.01 gives corners at
			// ±0.32, ±0.16.
			Vector2 scaledRectSize = new Vector2(this.rect.width*AGR.get().m_universalImageScale, this.rect.height*AGR.get().m_universalImageScale);
			verts[0] = new Vector3(-scaledRectSize.x/2, scaledRectSize.y/2,0);
			verts[1] = new Vector3(scaledRectSize.x/2, scaledRectSize.y/2,0);
			verts[2] = new Vector3(scaledRectSize.x/2, -scaledRectSize.y/2,0);
			verts[3] = new Vector3(-scaledRectSize.x/2, -scaledRectSize.y/2,0);
		
		
			// Converts pixels to 0..1 UV space; x 64 on a 256-wide texture gives 0.25.
			Rect newRect = new Rect(rect.x/texture.width,
									rect.y/texture.height,
									rect.width/texture.width,
									rect.height/texture.height);
			float offsetX = 0.5f/texture.width; // half-texel inset to avoid bleeding at the image borders
			float offsetY = 0.5f/texture.height;
			uv[0] = new Vector2(newRect.x + offsetX, newRect.yMax - offsetY);
			uv[1] = new Vector2(newRect.xMax - offsetX, newRect.yMax - offsetY);
			uv[2] = new Vector2(newRect.xMax - offsetX, newRect.y + offsetY);
			uv[3] = new Vector2(newRect.x + offsetX, newRect.y + offsetY);

		
			mesh.Clear();
			mesh.vertices = verts;
			mesh.uv = uv;
			mesh.triangles = triangles;
		}
		else
			mesh.Clear();

	}
}
