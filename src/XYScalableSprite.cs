/*
 * Nine-slice sprite built from a 4×4 vertex grid whose border rows and columns keep fixed sizes
 * while the middle stretches with the transform's local scale. prepareCache computes local offsets
 * and UVs from the current scale, rect and borders; writeVertices places them at the transform's
 * world position and rotation; writeTriangles emits two triangles per grid cell, skipping the
 * center cell when frame is set. prepareCache has to run before writeVertices, and again after
 * scale, borders or rect change.
 */
using UnityEngine;

public class XYScalableSprite : SpriteSection
{
    public enum HorizontalAlignment
    {
        LEFT,
        CENTER,
        RIGHT
    }

    public enum VerticalAlignment
    {
        TOP,
        CENTER,
        BOTTOM
    }

    /// <summary>
    /// Each border vector holds its size in local units in x and its UV fraction in y.
    /// </summary>
    public Vector2 left = Vector2.zero;

    public Vector2 right = Vector2.zero;

    public Vector2 up = Vector2.zero;

    public Vector2 down = Vector2.zero;

    /// <summary>
    /// Indexed [row, column], with row 0 at the top.
    /// </summary>
    private Vector3[,] offset_cache = new Vector3[4,4];

    private Vector2[,] uvs_cache = new Vector2[4,4];

    public XYScalableSprite.HorizontalAlignment horizontalAnchorPoint = XYScalableSprite.HorizontalAlignment.CENTER;

    public XYScalableSprite.VerticalAlignment verticalAnchorPoint = XYScalableSprite.VerticalAlignment.CENTER;

    public bool frame = true;

    public override int getVertexCount()
    {
        return 16;
    }

    public override int getTriangleCount()
    {
        // A hollow frame has 8 quads (16 triangles), otherwise 9 (18); the vertex count stays 16
        // because center vertices are still written.
        return (!this.frame) ? 18 : 16;
    }

    public override void prepareCache()
    {
        Rect rect = this.uvArr[this.rectIdx];
        Vector3 localScale = this.trans.localScale;
        // Absolute values, so any flip comes only from the sign of the parent's lossy scale.
        localScale = new Vector3(Mathf.Abs(localScale.x), Mathf.Abs(localScale.y), 0f);
        Vector3 lossyScale = this.trans.parent.lossyScale;
        // localScale.x 10 with left.x 2 and right.x 2 gives columns at 0, 2, 8 and 10.
        float[] offx = new float[]
        {
            0f,
            this.left.x,
            localScale.x - this.right.x,
            localScale.x
        };
        float[] offy = new float[]
        {
            localScale.y,
            localScale.y - this.up.x,
            this.down.x,
            0f
        };
        float[] uvx = new float[]
        {
            0f,
            this.left.y,
            1f - this.right.y,
            1f
        };
        float[] uvy = new float[]
        {
            1f,
            1f - this.up.y,
            this.down.y,
            0f
        };
        // The sprite is centered by default; LEFT shifts by half the width so the left edge sits
        // on the pivot.
        Vector2 anchorShift = new Vector2();
        if (this.horizontalAnchorPoint == XYScalableSprite.HorizontalAlignment.LEFT)
        {
            anchorShift.x += localScale.x * 0.5f;
        }
        else if (this.horizontalAnchorPoint == XYScalableSprite.HorizontalAlignment.RIGHT)
        {
            anchorShift.x -= localScale.x * 0.5f;
        }
        anchorShift.x *= Mathf.Sign(lossyScale.x);
        if (this.verticalAnchorPoint == XYScalableSprite.VerticalAlignment.TOP)
        {
            anchorShift.y -= localScale.y * 0.5f;
        }
        else if (this.verticalAnchorPoint == XYScalableSprite.VerticalAlignment.BOTTOM)
        {
            anchorShift.y += localScale.y * 0.5f;
        }
        anchorShift.y *= Mathf.Sign(lossyScale.y);
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // With lossyScale.x 1 and CENTER the example columns land at -5, -3, 3, 5; LEFT
                // adds 5, giving 0, 2, 8, 10. The anchor shift takes only the sign of the lossy
                // scale, not its size.
                this.offset_cache[i, j] = new Vector3(anchorShift.x + -localScale.x * 0.5f * lossyScale.x + offx[j] * lossyScale.x, anchorShift.y - localScale.y * 0.5f * lossyScale.y + offy[i] * lossyScale.y, 0f);
                // UV fractions map into the current atlas rect, with row 0 at the rect's top.
                this.uvs_cache[i, j] = new Vector2(rect.x + rect.width * uvx[j], rect.y + rect.height * uvy[i]);
            }
        }
    }

    public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam_right)
    {
        Vector3 position = this.trans.position;
        Quaternion rotation = this.trans.rotation;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Each vertex goes at index v + row·4 + column.
                vertices[v + i * 4 + j] = position + rotation * this.offset_cache[i, j];
                uvs[v + i * 4 + j] = this.uvs_cache[i, j];
                colors[v + i * 4 + j] = this.color32;
            }
        }
    }

    public override void writeTriangles(int[] triangles, int t, int v)
    {
        int quad = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (this.frame && i == 1 && j == 1)
                {
                    continue;
                }
                // Cell (i, j) has top-left vertex a = v + i·4 + j and gives triangles (a, a+1,
                // a+4) and (a+1, a+5, a+4); cell (2, 0) gives v+8, v+9, v+12 and v+9, v+13, v+12.
                triangles[t + quad * 6] = v + j + i * 4;
                triangles[t + quad * 6 + 1] = v + j + i * 4 + 1;
                triangles[t + quad * 6 + 2] = v + j + i * 4 + 4;
                triangles[t + quad * 6 + 3] = v + j + i * 4 + 1;
                triangles[t + quad * 6 + 4] = v + j + i * 4 + 5;
                triangles[t + quad * 6 + 5] = v + j + i * 4 + 4;
                // Only cells that are written advance quad, so skipping the center leaves no gap.
                quad++;
            }
        }
    }
}
