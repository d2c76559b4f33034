/*
 * Converts packed pixel data to Unity colors, builds sprite GameObjects, and maps positions
 * between coordinate spaces. Sprites become either a MeshRenderer/MeshFilter pair or a control
 * added to the panel found by sorting layer name, and matching Update methods later refresh their
 * mesh, crop rect, tiling or atlas. The static m_sharedMaterials array is shared state:
 * CreateGameObject fills a slot the first time a texture index is seen, and the mesh Update
 * methods assign whatever that slot holds. Positions arrive in a canvas space whose y grows
 * downward, so the helpers flip y against the graphics screen height before assigning Unity
 * positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UnityUtils
{
    /// <summary>
    /// One cached material per BasicSprite.textureIndex, so only indices 0 and 1 are valid; any
    /// other index throws IndexOutOfRangeException in CreateGameObject and the Update methods.
    /// </summary>
    public static Material[] m_sharedMaterials = new Material[2];

    // Fill a Color32 array with pixel data from a 2D texture
    public static void getRGB(Texture2D srcImg, Color32[] rgb, int offset, int scanlength, 
        int destx, int desty, int destwidth, int destheight)
    {
        // GetPixels returns destwidth*destheight colors starting at the bottom row, and they are
        // written into rgb from index 0, so rgb must hold at least that many entries.
        Color[] temppix = srcImg.GetPixels(destx, desty, destwidth, destheight);
        for (int i = 0; i < temppix.Length; i++)
        {
            // The implicit Color to Color32 conversion clamps each channel to 0..1 and scales it
            // to 0..255.
            rgb[i] = temppix[i];
        }
    }

    public static Color32[] RGBtoColor32Flip(uint[] rgb, int scanwidth)
    {
        // A source length that is not a multiple of scanwidth leaves its last partial row as
        // default all-zero entries, and a scanwidth of 0 throws on this division.
        int numrows = rgb.Length / scanwidth;
        Color32[] colorArray = new Color32[rgb.Length];
        for (int i = 0; i < numrows; i++)
        {
            int x = i * scanwidth;
            // Source row i is written to row numrows-1-i: with scanwidth 4 and 12 entries, numrows
            // is 3, so indices 0..3 land at 8..11 and 8..11 land at 0..3.
            int y2 = (numrows - 1 - i) * scanwidth;
            for (int j = 0; j < scanwidth; j++)
            {
                // The Util getters extract each channel from the packed uint; the bit layout is
                // decided there.
                byte r = Util.GET_RED(rgb[x]);
                byte g = Util.GET_GREEN(rgb[x]);
                byte b = Util.GET_BLUE(rgb[x]);
                byte a = Util.GET_ALPHA(rgb[x]);
                colorArray[y2] = new Color32(r, g, b, a);
                x++;
                y2++;
            }
        }
        return colorArray;
    }

    public static Color32[] RGBtoColor32(uint[] rgb)
    {
        Color32[] colorArray = new Color32[rgb.Length];
        for (int i = 0; i < rgb.Length; i++)
        {
            byte r = Util.GET_RED(rgb[i]);
            byte g = Util.GET_GREEN(rgb[i]);
            byte b = Util.GET_BLUE(rgb[i]);
            byte a = Util.GET_ALPHA(rgb[i]);
            colorArray[i] = new Color32(r, g, b, a);
        }
        return colorArray;
    }

    public static Color[] Color32ToColor(Color32[] src)
    {
        Color[] dest = new Color[src.Length];
        for (int i = 0; i < src.Length; i++)
        {
            // The implicit Color32 to Color conversion divides each byte by 255.
            dest[i] = src[i];
        }
        return dest;
    }

    /// <summary>
    /// The weights run opposite to Mathf.Lerp: t = 1 yields c1 and t = 0 yields c2, e.g. t = 0.25
    /// with c1.r = 1 and c2.r = 0 gives r = 0.25. The result is narrowed to Color32 on return.
    /// </summary>
    public static Color32 Lerp(Color c1, Color c2, float t)
    {
        return new Color
        {
            r = c1.r * t + c2.r * (1.0f - t),
            g = c1.g * t + c2.g * (1.0f - t),
            b = c1.b * t + c2.b * (1.0f - t),
            a = c1.a * t + c2.a * (1.0f - t)
        };
    }

    public static Texture2D createImage(String filename) {
        // Resources.Load takes a path relative to a Resources folder without extension and yields
        // null when nothing matches, so callers may receive null.
        Texture2D texture = (Texture2D)Resources.Load(filename, typeof(Texture2D));

        return texture;
    }

    public static dfPanel GetPanel(string sortingLayerName)
    {
        // A null name falls back to "Default", so the panel GameObject must carry the same name as
        // its sorting layer.
        if (sortingLayerName == null)
        {
            sortingLayerName = "Default";
        }
        GameObject panelGO = GameObject.Find(sortingLayerName);
        // When no GameObject has that name, panelGO is null and this call throws.
        return panelGO.GetComponent<dfPanel>();
    }

    public static void SetGameObjectName(GameObject gameObject, BasicSprite sprite, string sortingLayerName)
    {
        // Both null and empty sprite names fall back to a label built from the sorting layer, e.g.
        // "unknown on Default".
        if (sprite != null && sprite.name != null && sprite.name != string.Empty)
        {
            gameObject.name = sprite.name;
        }
        else
        {
            gameObject.name = "unknown on " + sortingLayerName;
        }
    }

    /// <summary>
    /// Returns true only for the cached instances, compared with Unity's equality; a null argument
    /// also matches while any slot is still empty.
    /// </summary>
    public static bool MaterialIsSharedMaterial(Material material)
    {
        for (int i = 0; i < m_sharedMaterials.Length; i++)
        {
            if (material == m_sharedMaterials[i])
            {
                return true;
            }
        }
        return false;
    }


    public static GameObject CreateGameObject(BasicSprite sprite, string sortingLayerName, int sortingOrder, int layer, out MeshRenderer renderer, out MeshFilter filter)
    {
        GameObject tempGameObject = new GameObject();
        renderer = tempGameObject.AddComponent<MeshRenderer>();
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
        // The first sprite seen with a given textureIndex fixes that slot's texture; later sprites
        // with the same index reuse this material even if their own texture differs.
        if (m_sharedMaterials[sprite.textureIndex] == null)
        {
            m_sharedMaterials[sprite.textureIndex] = new Material(Shader.Find("Sprites/Default"));
            m_sharedMaterials[sprite.textureIndex].mainTexture = sprite.texture;
            m_sharedMaterials[sprite.textureIndex].color = new Color(1f, 1f, 1f, 1f);
        }
        // Assigning sharedMaterial lets every renderer with this texture index use one material
        // instance instead of each getting its own copy.
        renderer.sharedMaterial = m_sharedMaterials[sprite.textureIndex];
        renderer.receiveShadows = false;
        renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        // The filter is returned without a mesh; CreateBasicGameObject and CreateTiledGameObject
        // fill it immediately afterwards.
        filter = tempGameObject.AddComponent<MeshFilter>();
        tempGameObject.layer = layer;
        SetGameObjectName(tempGameObject, sprite, sortingLayerName);
        return tempGameObject;
    }

    public static GameObject CreateBasicGameObject(BasicSprite sprite, string sortingLayerName, int sortingOrder, int layer, out MeshRenderer renderer, out MeshFilter filter)
    {
        GameObject tempGameObject = CreateGameObject(sprite, sortingLayerName, sortingOrder, layer, out renderer, out filter);
        UpdateBasicSprite(renderer, filter, sprite);
        return tempGameObject;
    }

    public static GameObject CreateTiledGameObject(BasicSprite sprite, string sortingLayerName, int sortingOrder, int layer, int width, int height, bool tileHorz, bool tileVert, int numFramesPerDraw, out MeshRenderer renderer, out MeshFilter filter)
    {
        GameObject tempGameObject = CreateGameObject(sprite, sortingLayerName, sortingOrder, layer, out renderer, out filter);
        UpdateTiledSprite(filter, sprite, width, height, tileHorz, tileVert, numFramesPerDraw);
        return tempGameObject;
    }

    public static GameObject CreateBasicOrTiledGameObject(BasicSprite sprite, string sortingLayerName, int sortingOrder, int layer, int width, int height, bool tileHorz, bool tileVert, int numFramesPerDraw, out MeshRenderer renderer, out MeshFilter filter)
    {
        // Either tiling flag selects the tiled mesh; otherwise width, height and numFramesPerDraw
        // play no part.
        if (tileHorz || tileVert)
        {
            return CreateTiledGameObject(sprite, sortingLayerName, sortingOrder, layer, width, height, tileHorz, tileVert, numFramesPerDraw, out renderer, out filter);
        }
        else
        {
            return CreateBasicGameObject(sprite, sortingLayerName, sortingOrder, layer, out renderer, out filter);
        }
    }

    public static GameObject CreateDFGameObject(BasicSprite sprite, string sortingLayerName, int sortingOrder, int layer, int width, int height, bool tileHorz, bool tileVert, int numFramesPerDraw, out dfPanel dfpanel, out dfControl dfcontrol)
    {
        GameObject gameObject = null;
        dfpanel = GetPanel(sortingLayerName);
        if (sprite == null)
        {
            // A null sprite is replaced by the first sprite of the blank image so later name and
            // atlas lookups have a value.
            sprite = AAImage._blankImage._sprites[0];
        }
        // The control type follows numFramesPerDraw and tiling: 0 or less gives a preview map
        // sprite, 1 with tiling gives dfTiledSprite, 2 or more with tiling gives
        // df9SliceTiledSprite, and any positive count without tiling gives dfTextureSprite. The
        // preview branch skips UpdateDFSprite, so there the sprite only supplies the GameObject
        // name.
        if (numFramesPerDraw < 1)
        {
            dfcontrol = dfpanel.AddControl<dfPreviewMapSprite>();
            dfPreviewMapSprite dfpreviewmapsprite = (dfPreviewMapSprite)dfcontrol;
            dfpreviewmapsprite.Atlas = dfpreviewmapsprite.GetManager().DefaultAtlas;
            dfpreviewmapsprite.Atlas2 = dfpreviewmapsprite.GetManager().DefaultAtlas2;
        }
        else
        {
            if (tileHorz || tileVert)
            {
                if (numFramesPerDraw == 1)
                {
                    dfcontrol = dfpanel.AddControl<dfTiledSprite>();
                }
                else
                {
                    dfcontrol = dfpanel.AddControl<df9SliceTiledSprite>();
                }
            }
            else
            {
                dfcontrol = dfpanel.AddControl<dfTextureSprite>();
            }
            UnityUtils.UpdateDFSprite(dfcontrol, sprite, width, height, tileHorz, tileVert, numFramesPerDraw);
        }
        
        gameObject = dfcontrol.gameObject;
        gameObject.layer = layer;

        SetGameObjectName(gameObject, sprite, sortingLayerName);
        return gameObject;
    }

    public static void UpdateBasicSprite(MeshRenderer renderer, MeshFilter filter, BasicSprite sprite)
    {
        // Null filter or sprite makes this a no-op, but renderer is not checked and must be
        // non-null whenever both of them are.
        if (filter != null && sprite != null)
        {
            filter.mesh = sprite.mesh;
            renderer.sharedMaterial = m_sharedMaterials[sprite.textureIndex];
        }
    }

    public static Rect GetSpriteRect(Rect originalSpriteRect, AARect screenRect, AARect clipRect, bool flipHorz, bool flipVert)
    {
        // Clip all four sides.
        AARect sourceClip = new AARect(0, 0, 0, 0);
        // With a clip rect, sourceClip becomes its overlap with screenRect, then is shifted so it
        // is measured from screenRect's top-left; without one it covers the whole screenRect from
        // (0, 0).
        if (clipRect != null)
        {
            screenRect.RectSetRectToIntersect(clipRect, sourceClip);
            sourceClip.RectMove(-screenRect.x, -screenRect.y);
        }
        else
        {
            sourceClip.RectSetDimensions(screenRect.dx, screenRect.dy);
        }

        Rect spriteRect = new Rect(sourceClip.x, sourceClip.y, sourceClip.dx, sourceClip.dy);
        // Dividing by the universal image scale turns canvas pixels into sprite pixels. Example
        // with scale 2, screenRect (100,50,40,20) and clipRect (110,50,100,100): overlap
        // (110,50,30,20), shifted to (10,0,30,20), scaled to (5,0,15,10).
        spriteRect.x /= AGR.get().m_universalImageScale;
        spriteRect.y /= AGR.get().m_universalImageScale;
        spriteRect.width /= AGR.get().m_universalImageScale;
        spriteRect.height /= AGR.get().m_universalImageScale;

        if (flipHorz)
        {
            // Sprite Width - sprite pixel width within window - start pixel
            spriteRect.x = (int)originalSpriteRect.width - spriteRect.x - spriteRect.width;
        }
        // The mirror is applied when flipVert is false because the canvas counts y from the top
        // and the rect is measured the other way. Continuing the example with originalSpriteRect
        // (200,300,20,10): y = 10 - 0 - 10 = 0, and after translation the result is
        // (205,300,15,10).
        if (!flipVert)
        {
            // Sprite Height - sprite pixel height within window - start pixel
            spriteRect.y = (int)originalSpriteRect.height - spriteRect.y - spriteRect.height;
        }
        // Now translate the Rect to the correct position on the sprite
        spriteRect.x += originalSpriteRect.x;
        spriteRect.y += originalSpriteRect.y;
     
        return spriteRect;
    }

    public static void UpdateClippedBasicSprite(MeshRenderer renderer, MeshFilter filter, BasicSprite sprite, BasicSprite clippedSprite, AARect screenRect, AARect clipRect, bool flipHorz, bool flipVert)
    {
        if (renderer != null && filter != null && sprite != null && clippedSprite != null)
        {
            Rect spriteRect = GetSpriteRect(sprite.rect, screenRect, clipRect, flipHorz, flipVert);
            // clippedSprite rebuilds its rect and mesh from the full sprite and the computed
            // source region, and its own textureIndex then chooses the cached material.
            clippedSprite.CheckUpdateRectAndMesh(sprite, spriteRect);

            filter.mesh = clippedSprite.mesh;
            renderer.sharedMaterial = m_sharedMaterials[clippedSprite.textureIndex];
        }
    }

    public static void UpdateTiledSprite(MeshFilter filter, BasicSprite sprite, float width, float height, bool tileHorz, bool tileVert, int numFramesPerDraw)
    {
        // A zero or negative size skips the rebuild and leaves the previous mesh in place; sprite
        // itself is not null-checked.
        if (filter != null && width > 0 && height > 0)
        {
            filter.mesh = dfMeshUtils.BuildMesh(sprite, new Vector2(AGR.get().m_universalImageScale, AGR.get().m_universalImageScale), width, height, tileHorz, tileVert, numFramesPerDraw);
        }
    }

    public static void UpdateBasicOrTiledSprite(MeshRenderer renderer, MeshFilter filter, BasicSprite sprite, float width, float height, bool tileHorz, bool tileVert, int numFramesPerDraw)
    {
        if (tileHorz || tileVert)
        {
            UnityUtils.UpdateTiledSprite(filter, sprite, width, height, tileHorz, tileVert, numFramesPerDraw);
        }
        else
        {
            UpdateBasicSprite(renderer, filter, sprite);
        }
    }

    public static void UpdateDFSprite(dfControl dfcontrol, BasicSprite sprite, float width, float height, bool tileHorz = false, bool tileVert = false, int numFramesPerDraw = 1)
    {
        if (dfcontrol != null)
        {
            Graphics graphics = AGR.get().m_graphics;
            if (sprite == null)
            {
                sprite = AAImage._blankImage._sprites[0];
            }
            // Flipping and Rotations occur from the middle of the sprite. This aligns the middle with the 
            // c.f. defpanel (0, 0) position.
            dfcontrol.Pivot = dfPivotPoint.MiddleCenter;
            if (dfcontrol is dfTextureSprite)
            {
                dfTextureSprite sprite2 = ((dfTextureSprite)dfcontrol);
                // On this branch the size comes from the sprite rect times the universal scale,
                // converted to screen units, and the width and height arguments are ignored.
                sprite2.Width = graphics.CanvasXToScreenX(sprite.rect.width * AGR.get().m_universalImageScale);
                sprite2.Height = graphics.CanvasYToScreenY(sprite.rect.height * AGR.get().m_universalImageScale);

                sprite2.Texture = sprite.texture;
                sprite2.CropTexture = true;
                // CropRect limits the drawn area to the sprite's region of the shared texture.
                sprite2.CropRect = sprite.rect;
            }
            else
            {
                if (dfcontrol is df9SliceTiledSprite)
                {
                    df9SliceTiledSprite dftilesprite = (df9SliceTiledSprite)dfcontrol;
                    dftilesprite.TileScale = new Vector2(graphics.CanvasXToScreenX(AGR.get().m_universalImageScale), graphics.CanvasYToScreenY(AGR.get().m_universalImageScale));
                    dftilesprite.TileHorz = tileHorz;
                    dftilesprite.TileVert = tileVert;
                    dftilesprite.NumFramesPerDraw = numFramesPerDraw;
                }
                else
                {
                    // Any control that is neither of the two types above reaches this cast and
                    // throws InvalidCastException.
                    dfTiledSprite dftilesprite = (dfTiledSprite)dfcontrol;
                    dftilesprite.TileScale = new Vector2(graphics.CanvasXToScreenX(AGR.get().m_universalImageScale), graphics.CanvasYToScreenY(AGR.get().m_universalImageScale));
                }

                dfSprite sprite2 = (dfSprite)dfcontrol;
                // Atlas and sprite name are reassigned only when the name differs from the current
                // one; textureIndex 0 selects DefaultAtlas and any other index DefaultAtlas2. A
                // null sprite name throws here.
                if (sprite.name.CompareTo(sprite2.SpriteName) != 0)
                {
                    if (sprite.textureIndex == 0)
                    {
                        sprite2.Atlas = sprite2.GetManager().DefaultAtlas;
                    }
                    else
                    {
                        sprite2.Atlas = sprite2.GetManager().DefaultAtlas2;
                    }
                    sprite2.SpriteName = sprite.name;
                }

                // A zero or negative size keeps the control's current dimensions.
                if (width > 0 && height > 0)
                {
                    sprite2.Width = graphics.CanvasXToScreenX(width);
                    sprite2.Height = graphics.CanvasYToScreenY(height);
                }
            }
        }
    }

    public static Vector2 ConvertScreenToUICamCanvas(Vector2 screenpixel)
    {
        Vector2 UICamCanvas;
        Graphics graphics = AGR.get().GetGraphics();
        // The Vector3 is narrowed to Vector2 on assignment, so z is dropped.
        UICamCanvas = new Vector3(graphics.ScreenXToCanvasX(screenpixel.x), graphics.ScreenYToCanvasY(screenpixel.y));
        return UICamCanvas;
    }

    public static Vector2 ConvertUICamCanvasToScreen(Vector2 canvaspixel)
    {
        Vector2 screenPoint;
        Graphics graphics = AGR.get().GetGraphics();
        screenPoint = new Vector3(graphics.CanvasXToScreenX(canvaspixel.x), graphics.CanvasYToScreenY(canvaspixel.y));
        return screenPoint;
    }

    public static Vector3 ConvertGameCamCanvasToUnityWorld(Vector3 point)
    {
        // Because the GameCam Canvas is 0-y top, Unity Vector2 y is 0 bottom, need to flip.
        point.y = AGR.get().GetGraphics().m_pixelScreenHeight - point.y;
        point.x /= 1f;
        point.y /= 1f;
        return point;
    }

    public static Vector3 ConvertUnityWorldToGameCamCanvas(Vector3 point)
    {
        point.x *= 1f;
        point.y *= 1f;
        point.y = AGR.get().GetGraphics().m_pixelScreenHeight - point.y;
        return point;
    }

    public static Vector3 ConvertGameCamCanvasToUICamCanvas(Vector3 point)
    {
        Vector3 gameWorldPoint = ConvertGameCamCanvasToUnityWorld(point);
        // The main camera maps the world point to screen pixels, whose y grows upward.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(gameWorldPoint);
        point = ConvertScreenToUICamCanvas(screenPoint);
        // A final flip returns the canvas-style top-down y after the screen-to-canvas conversion.
        point.y = AGR.get().GetGraphics().m_pixelScreenHeight - point.y;
        return point;
    }

    public static void SetNormalGameObjectPosition(GameObject gameObject, AARect rect, float xDelta = 0, float yDelta = 0)
    {
        // The object is centered on the rect: rect (10,20,30,40) with no deltas gives (25,40).
        float x = rect.x + rect.dx / 2.0f + xDelta;
        float y = rect.y + rect.dy / 2.0f + yDelta;
        SetNormalGameObjectPosition(gameObject, x, y);
    }

    public static void SetNormalGameObjectPosition(GameObject gameObject, float x, float y)
    {
        if (gameObject != null)
        {
            Vector3 pos = new Vector3(x, y, 0);
            gameObject.transform.position = ConvertGameCamCanvasToUnityWorld(pos);
        }
    }

    public static void SetDFGameObjectPosition(dfPanel panel, dfControl control, AARect rect, float xDelta = 0, float yDelta = 0)
    {
        float x = rect.x + rect.dx / 2.0f + xDelta;
        float y = rect.y + rect.dy / 2.0f + yDelta;
        SetDFGameObjectPosition(panel, control, x, y);
    }

    public static void SetDFGameObjectPosition(dfPanel panel, dfControl control, float x, float y)
    {
        if (control != null)
        {
            Graphics graphics = AGR.get().m_graphics;
            float panelRelativeX = 0;
            float panelRelativeY = 0;
            if (panel != null)
            {
                panelRelativeX = panel.RelativePosition.x;
                panelRelativeY = panel.RelativePosition.y;
            }
            // RelativePosition is the control's top-left corner relative to its panel, so half the
            // control size and the panel's own offset are subtracted. Example: canvas-to-screen
            // gives (400,300), the control is 100x50 and the panel sits at (20,10), so the result
            // is (330,265).
            Vector3 screenPos = new Vector3(graphics.CanvasXToScreenX(x) - control.Width / 2.0f - panelRelativeX, graphics.CanvasYToScreenY(y) - control.Height / 2.0f - panelRelativeY, 0);
            control.RelativePosition = screenPos;
        }
    }

    public static void InitTexture(Texture2D texture, int width, int height)
    {
        Color[] colors = new Color[width * height];
        for (int i = 0; i < width * height; i++)
        {
            colors[i] = Color.clear;
        }
        // SetPixels only changes the CPU-side copy; the caller must call Apply on the texture
        // before the cleared pixels appear. The texture must be at least width by height.
        texture.SetPixels(0, 0, width, height, colors);
    }

    public static void AddParticleSystem(string prefabString, AARect rect, List<GameObject> particleSystems)
    {
        Vector3 v = new Vector3();
        
        // The prefab is loaded by Resources path; if the path matches nothing, Instantiate
        // receives null and throws.
        GameObject ps = (GameObject)GameObject.Instantiate(Resources.Load(prefabString));
        v.Set(rect.x + rect.dx / 2, rect.y + rect.dy / 2, 0);
        v = ConvertGameCamCanvasToUnityWorld(v);
        ps.transform.position = new Vector3(v.x, v.y, 0);
        // The list takes ownership of the instance, so the caller is responsible for destroying it
        // later.
        particleSystems.Add(ps);
        // The prefab's root object must carry a ParticleSystem component, or this call throws.
        ps.GetComponent<ParticleSystem>().Play();
    }
}
