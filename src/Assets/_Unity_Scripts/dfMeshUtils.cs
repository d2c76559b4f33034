using UnityEngine;
using System.Collections.Generic;

// Builds the mesh of a tiled image for the MeshRenderer path, as dfTiledSprite/df9SliceTiledSprite show it on the
// DF path. An image drawn from 3 or 9 parts is one sprite cut into equal thirds (along the tiled direction, or 3 x 3):
// the outer parts keep their size, the middle ones are repeated along the tiled directions and stretched along the others.
public static class dfMeshUtils
{
    public static Mesh BuildMesh(BasicSprite sprite, Vector2 scale, float width, float height, bool tileHorz, bool tileVert, int numFramesPerDraw)
    {
        Mesh mesh = new Mesh();
        if (sprite.rect.width <= 0 || sprite.rect.height <= 0)
        {
            return mesh; // a blank sprite draws nothing, as in BasicSprite.BuildMesh
        }
        int cols = (numFramesPerDraw == 9 || (numFramesPerDraw == 3 && tileHorz)) ? 3 : 1;
        int rows = (numFramesPerDraw == 9 || (numFramesPerDraw == 3 && !tileHorz)) ? 3 : 1;
        float partWidth = sprite.rect.width / cols;
        float partHeight = sprite.rect.height / rows;
        // centred on the object's position like BasicSprite, y up
        float[] xs = CellEdges(-width / 2, width / 2, partWidth * scale.x, cols);
        float[] ys = CellEdges(height / 2, -height / 2, -partHeight * scale.y, rows);

        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < cols; col++)
            {
                Rect part = new Rect(sprite.rect.x + col * partWidth, sprite.rect.yMax - (row + 1) * partHeight, partWidth, partHeight);
                bool repeatX = tileHorz && (cols == 1 || col == 1);
                bool repeatY = tileVert && (rows == 1 || row == 1);
                AddCell(verts, uv, triangles, sprite.texture, part, xs[col], xs[col + 1], ys[row], ys[row + 1],
                        partWidth * scale.x, partHeight * scale.y, repeatX, repeatY);
            }
        }

        mesh.vertices = verts.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        return mesh;
    }

    // the edges of the cells: the outer parts are one part wide, the middle one (or the only one) fills the rest
    static float[] CellEdges(float start, float end, float partSize, int count)
    {
        if (count == 1)
        {
            return new float[] { start, end };
        }
        return new float[] { start, start + partSize, end - partSize, end };
    }

    // Fills the cell x0..x1, top y0 to bottom y1 with the part, repeated (the last copy cut short) or stretched.
    static void AddCell(List<Vector3> verts, List<Vector2> uv, List<int> triangles, Texture2D texture, Rect part,
                        float x0, float x1, float y0, float y1, float tileWidth, float tileHeight, bool repeatX, bool repeatY)
    {
        if (x1 <= x0 || y0 <= y1)
        {
            return;
        }
        float stepX = repeatX ? tileWidth : x1 - x0;
        float stepY = repeatY ? tileHeight : y0 - y1;
        int numX = Mathf.CeilToInt((x1 - x0) / stepX);
        int numY = Mathf.CeilToInt((y0 - y1) / stepY);
        float offsetX = 0.5f / texture.width; // half-texel inset to avoid bleeding at the image borders
        float offsetY = 0.5f / texture.height;
        for (int j = 0; j < numY; j++)
        {
            float top = y0 - j * stepY;
            float bottom = Mathf.Max(top - stepY, y1);
            float vTop = part.yMax / texture.height - offsetY;
            float vBottom = (part.yMax - part.height * (top - bottom) / stepY) / texture.height + offsetY;
            for (int i = 0; i < numX; i++)
            {
                float left = x0 + i * stepX;
                float right = Mathf.Min(left + stepX, x1);
                float uLeft = part.x / texture.width + offsetX;
                float uRight = (part.x + part.width * (right - left) / stepX) / texture.width - offsetX;

                int first = verts.Count;
                verts.Add(new Vector3(left, top, 0));
                verts.Add(new Vector3(right, top, 0));
                verts.Add(new Vector3(right, bottom, 0));
                verts.Add(new Vector3(left, bottom, 0));
                uv.Add(new Vector2(uLeft, vTop));
                uv.Add(new Vector2(uRight, vTop));
                uv.Add(new Vector2(uRight, vBottom));
                uv.Add(new Vector2(uLeft, vBottom));
                triangles.AddRange(new int[] { first, first + 1, first + 3, first + 3, first + 1, first + 2 });
            }
        }
    }
}
