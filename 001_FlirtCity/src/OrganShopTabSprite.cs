/*
 * Draws a sliced sprite whose right end is bent into a point. OnFill splits the sprite into a 4×4
 * grid using five lines per axis (outer edge, inner border, centre line, inner border, outer edge)
 * with matching texture coordinates, and emits one quad per cell. Cells in the two right columns
 * are pushed right by rightCenterOffset, scaled by how near their corner lies to the vertical
 * centre, so the right edge comes to a point at the centre line. Outer cells take the sprite
 * colour and the four inner cells stay white.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrganShopTabSprite : UISprite
{
    /// <summary>
    /// Outer sprite rectangle and its border-inset inner rectangle, first filled in atlas pixels,
    /// then replaced by 0..1 texture coordinates on each fill.
    /// </summary>
    Rect mOuterUV;
    Rect mInnerUV;

    /// <summary>
    /// How far the right edge sticks out at the centre line, in the same units as
    /// drawingDimensions; zero keeps the right edge straight.
    /// </summary>
    [HideInInspector,SerializeField] protected float rightCenterOffset = 50;

    /// <summary>
    /// Five grid lines per axis, indexed 0 to 4 from left/bottom to right/top, overwritten on every
    /// fill.
    /// </summary>
    private Vector3[] m_TempPos = new Vector3[5];
    private Vector2[] m_TempUVs = new Vector2[5];

    /// <summary>
    /// Pinned to Sliced: the getter ignores the base value and the setter discards whatever is
    /// assigned, since OnFill only builds the sliced layout.
    /// </summary>
    public override Type type
    {
        get
        {
            return Type.Sliced;
        }
        set
        {
            base.type = Type.Sliced;
        }
    }

    /// <summary>
    /// Sets the type before base initialisation so the sprite starts sliced.
    /// </summary>
    protected override void OnInit ()
    {
        base.type = Type.Sliced;
        base.OnInit();
    }

    /// <summary>
    /// Emits 16 quads, each with four vertices, four UVs and four colours in bottom-left, top-left,
    /// top-right, bottom-right order; nothing is added without a texture or sprite.
    /// </summary>
    public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector4 v = drawingDimensions;
        // Border sizes in drawing units: x left, y bottom, z right, w top.
        Vector4 vector2 = border * base.atlas.pixelSize;
        Texture mainTexture = this.mainTexture;
        if ((mainTexture == null))
        {
            return;
        }
        if (mSprite == null)
        {
            return;
        }
        this.mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        // The inner rectangle starts borderLeft and borderTop into the sprite and is narrowed by
        // both borders on each axis.
        this.mInnerUV.Set(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop, (mSprite.width - mSprite.borderLeft) - mSprite.borderRight, (mSprite.height - mSprite.borderBottom) - mSprite.borderTop);
        this.mOuterUV = NGUIMath.ConvertToTexCoords(this.mOuterUV, mainTexture.width, mainTexture.height);
        this.mInnerUV = NGUIMath.ConvertToTexCoords(this.mInnerUV, mainTexture.width, mainTexture.height);
        // Corners come from drawingDimensions: x,y is the bottom-left and z,w the top-right.
        this.m_TempPos[0].x = v.x;
        this.m_TempPos[0].y = v.y;
        this.m_TempPos[4].x = v.z;
        this.m_TempPos[4].y = v.w;
        this.m_TempPos[1].x = this.m_TempPos[0].x + vector2.x;
        this.m_TempPos[3].x = this.m_TempPos[4].x - vector2.z;

        // This is the average of the two inner border lines, so it lands on the centre line
        // for any pivot: for -50..50 with 20-pixel borders, (-30 + 30) / 2 = 0.
        this.m_TempPos[2].x = (this.m_TempPos[1].x + this.m_TempPos[3].x) / 2f;

        this.m_TempUVs[0].x = this.mOuterUV.xMin;
        this.m_TempUVs[1].x = this.mInnerUV.xMin;
        // Midpoint of the inner texture rectangle, matching the centre grid line.
        this.m_TempUVs[2].x = this.mInnerUV.xMax - (this.mInnerUV.xMax - this.mInnerUV.xMin) / 2f;
        this.m_TempUVs[3].x = this.mInnerUV.xMax;
        this.m_TempUVs[4].x = this.mOuterUV.xMax;
        this.m_TempPos[1].y = this.m_TempPos[0].y + vector2.y;
        this.m_TempPos[3].y = this.m_TempPos[4].y - vector2.w;
        this.m_TempPos[2].y = (this.m_TempPos[1].y + this.m_TempPos[3].y) / 2f;
        this.m_TempUVs[0].y = this.mOuterUV.yMin;
        this.m_TempUVs[1].y = this.mInnerUV.yMin;
        this.m_TempUVs[2].y = this.mInnerUV.yMax - (this.mInnerUV.yMax - this.mInnerUV.yMin) / 2f;
        this.m_TempUVs[3].y = this.mInnerUV.yMax;
        this.m_TempUVs[4].y = this.mOuterUV.yMax;
        // Both colours carry the widget's final alpha; with a premultiplied-alpha atlas the RGB is
        // multiplied by it too.
        Color white = Color.white;
        Color color2 = base.color;
        white.a = finalAlpha;
        color2.a = this.finalAlpha;
        Color32 softColor = base.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(white) : white;
        Color32 customColor = base.atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color2) : color2;
        Color32 col;

        // centerWeight reduces to bottom border height divided by the distance from the bottom
        // edge to the centre line: the share of the full offset reached at the inner border lines.
        // Example: height 0..100 with 20-unit borders gives 20 / 50 = 0.4, so with offset 50 the
        // right points sit at +0, +20, +50, +20, +0 going up, two straight slopes. The same weight
        // is used at the top border line.
        float centerRitghtPosition = rightCenterOffset * (m_TempPos[1].y - m_TempPos[0].y) / (m_TempPos[2].y - m_TempPos[0].y) + m_TempPos[4].x;
        // A zero offset skips the division and leaves the shape rectangular.
        float centerWeight = rightCenterOffset == 0 ? 0 :(centerRitghtPosition - m_TempPos[4].x) / rightCenterOffset;

        // i walks columns and j rows; y and z are the next index on each axis, so each cell spans
        // line i to i+1 and j to j+1.
        for (int i = 0; i < 4; i++)
        {
            int y = i + 1;
            for (int j = 0; j < 4; j++)
            {
                // Any cell touching the outer border takes the sprite colour; the four inner cells
                // are drawn white.
                if ((j == 0 || j == 3 || i == 0 || i == 3))
                {
                    col = customColor;
                }
                else
                {
                    col = softColor;
                }
                int z = j + 1;

                // Column 2 (centre line to right inner border) keeps its left edge; its right edge
                // moves by 0 at the top and bottom edges, by offset × centerWeight at the inner
                // border lines and by the full offset at the centre line.
                if (i == 2)
                {
                    switch (j)
                    {
                        case 0:
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[j].y));
                            break;
                        case 1:
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            break;
                        case 2:
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset, m_TempPos[j].y));
                            break;
                        case 3:
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            break;
                    }
                }
                else if (i == 3)
                {
                    switch (j)
                    {
                        case 0:
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[j].y));
                            break;
                        case 1:
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            break;
                        case 2:
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset, m_TempPos[j].y));
                            break;
                        case 3:
                            verts.Add(new Vector3(m_TempPos[i].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[z].y));
                            verts.Add(new Vector3(m_TempPos[y].x + rightCenterOffset * centerWeight, m_TempPos[j].y));
                            break;
                    }
                }
                else
                {
                    verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[j].y));
                    verts.Add(new Vector3(m_TempPos[i].x, m_TempPos[z].y));
                    verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[z].y));
                    verts.Add(new Vector3(m_TempPos[y].x, m_TempPos[j].y));
                }

                

                // UVs are not shifted, so the texture stretches across the bent cells.
                uvs.Add(new Vector2(this.m_TempUVs[i].x, this.m_TempUVs[j].y));
                uvs.Add(new Vector2(this.m_TempUVs[i].x, this.m_TempUVs[z].y));
                uvs.Add(new Vector2(this.m_TempUVs[y].x, this.m_TempUVs[z].y));
                uvs.Add(new Vector2(this.m_TempUVs[y].x, this.m_TempUVs[j].y));
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
                cols.Add(col);
            }
        }
    }

}
