/*
 * Keeps the texture coordinates of one group of tile quads up to date as animated tiles change
 * frame. Init records the group's grid coordinates, atlas size, tile size and border padding.
 * SetTileset, SetMesh, SetMeshFilter and SetUVBuffer supply the remaining inputs that Update
 * relies on. Update advances each AnimTile and rewrites the four UVs of any quad whose frame
 * changed, then uploads them to one of two meshes in turn and points the MeshFilter at that mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileLayerGroup
{
    private Mesh m_Mesh;
    private Mesh m_secondMesh;
    private MeshFilter m_meshfilter;

    private TiledTileset m_Tileset;

    private Game m_game;

    /// <summary>
    /// Animated tiles of this group; each one knows the quad it drives through m_vertexIdx.
    /// </summary>
    private List<AnimTile> m_animTiles = new List<AnimTile>();

    /// <summary>
    /// Stay -1 until Init, so IsOfGroup fails for any non-negative coordinates.
    /// </summary>
    private int m_groupX = -1;
    private int m_groupY = -1;

    private int m_texWidth;
    private int m_texHeight;
    private int m_tileWidth;
    private int m_tileHeight;

    /// <summary>
    /// Padding around each tile in the atlas, in pixels.
    /// </summary>
    private Vector2 m_borderSize;

    /// <summary>
    /// Picks which of the two meshes receives the next UV upload.
    /// </summary>
    private bool ping = false;

    /// <summary>
    /// Four entries per quad, at indices vertexIdx*4 to vertexIdx*4+3.
    /// </summary>
    public Vector2[] m_uv;

    public TileLayerGroup()
    {
    }

    public void Init(int x,
                     int y,
                     int texWidth,
                     int texHeight,
                     int tileWidth,
                     int tileHeight,
                     Vector2 borderSize)
    {
        m_groupX = x;
        m_groupY = y;

        m_texWidth = texWidth;
        m_texHeight = texHeight;
        m_tileWidth = tileWidth;
        m_tileHeight = tileHeight;

        m_game = Game.GetGame();

        m_borderSize = borderSize;
    }

    public bool IsOfGroup(int x, int y)
    {
        if (m_groupX == x && m_groupY == y)
        {
            return true;
        }

        return false;
    }

    public void AddAnimTile(AnimTile animTile)
    {
        m_animTiles.Add(animTile);
    }

    /// <summary>
    /// Only the first AnimTile for the quad is handled, and the method returns straight after, so
    /// RemoveAt inside the loop never skips an element. If no AnimTile matches, nothing happens: a
    /// quad that was not animated does not become animated here.
    /// </summary>
    public void UpdateAnimTile(int vertextId, int tile)
    {
        for (int n = 0; n < m_animTiles.Count; n++)
        {
            AnimTile animTile = m_animTiles[n];

            if (animTile.m_vertexIdx == vertextId)
            {
                if (m_Tileset.IsAnimatedTile(tile))
                {
                    animTile.Reset();

                    TileProperties prop = m_Tileset.GetTileProperties(tile);
                    int frames = prop.mFrames;
                    int offset = prop.mOffset;
                    int duration = prop.mDuration;
                    int animMode = prop.mAnimMode;
                    animTile.SetupFrames(tile, frames, offset, duration, animMode);
                }
                else
                {
                    // tile is not anim tile anymore, so remove it from the anim tile list
                    m_animTiles.RemoveAt(n);
                }

                return;
            }
        }
    }

    /// <summary>
    /// Two meshes are kept so ChangeUV can alternate uploads between them.
    /// </summary>
    public void SetMesh(Mesh mesh, Mesh mesh2)
    {
        m_Mesh = mesh;
        this.m_secondMesh = mesh2;
    }

    public void SetMeshFilter(MeshFilter m)
    {
        m_meshfilter = m;
    }

    public Mesh GetSecondMesh()
    {
        return m_secondMesh;
    }

    public Mesh GetMesh()
    {
        return m_Mesh;
    }

    public void ChangeUV(Vector2[] uv)
    {
        // The flag flips before use, so the first call fills m_secondMesh and the second fills
        // m_Mesh.
        ping = !ping;
        if (ping == false)
        {
            m_Mesh.uv = uv;
            m_meshfilter.mesh = m_Mesh;
        }
        else
        {
            m_secondMesh.uv = uv;
            m_meshfilter.mesh = m_secondMesh;
        }
    }

    public void SetTileset(TiledTileset tileset)
    {
        m_Tileset = tileset;
    }

    public void Update()
    {
        if (m_animTiles.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_animTiles.Count; ++i)
        {
            AnimTile animTile = m_animTiles[i];

            int newTile = 0;
            if (animTile.Update(ref newTile))
            {
                int vertexIdx = animTile.m_vertexIdx;

                int res;

                // res is the number of tiles per atlas row; in high-res each tile is twice the
                // tile size. With a 1024 px texture, 16 px tiles and a 1 px border, high-res gives
                // 1024/34 = 30 and low-res gives 1024/18 = 56.
                if (!m_game.IsLowRes())
                {
                    res = (int)(m_texWidth / ((m_tileWidth * 2) + (m_borderSize.x * 2)));
                }
                else
                {
                    res = (int)(m_texWidth / (m_tileWidth + (m_borderSize.x * 2)));
                }

                float tx;
                float ty;
                float x;
                float y;

                if (!m_game.IsLowRes())
                {
                    // The column is newTile % res and the row is newTile / res, using integer
                    // division. With newTile 35, res 30, 16 px tiles and a 1 px border: column 5
                    // and row 1, so tx = 171, ty = 35, x = 203 and y = 67.
                    tx = Mathf.Floor(newTile % res) * ((m_tileWidth * 2) + (m_borderSize.x * 2)) + m_borderSize.x;   // x in pixels
                    ty = Mathf.Floor(newTile / res) * ((m_tileHeight * 2) + (m_borderSize.y * 2)) + m_borderSize.y;  // y in pixels
                    x = tx + (m_tileWidth * 2);
                    y = ty + (m_tileHeight * 2);
                }
                else
                {
                    tx = Mathf.Floor(newTile % res) * (m_tileWidth + (m_borderSize.x * 2)) + m_borderSize.x;   // x in pixels
                    ty = Mathf.Floor(newTile / res) * (m_tileHeight + (m_borderSize.y * 2)) + m_borderSize.y;  // y in pixels
                    x = tx + m_tileWidth;
                    y = ty + m_tileHeight;
                }


                // The rectangle is pulled inward: 171 and 203 become 171.125 and 202.75.
                float textureBleedFixOffset = 0.125f;
                float textureBleedFixOffset2 = 0.125f;
                // fix texture bleeding
                tx += textureBleedFixOffset;
                ty += textureBleedFixOffset2;
                x -= textureBleedFixOffset * 2;
                y -= textureBleedFixOffset2 * 2;

                // V is flipped because ty counts down from the top of the texture. The vertex
                // order is top-left, top-right, bottom-left, bottom-right.
                m_uv[(vertexIdx * 4)].x = tx / m_texWidth;
                m_uv[(vertexIdx * 4)].y = 1 - (ty / m_texHeight);

                m_uv[(vertexIdx * 4) + 1].x = x / m_texWidth;
                m_uv[(vertexIdx * 4) + 1].y = 1 - (ty / m_texHeight);

                m_uv[(vertexIdx * 4) + 2].x = tx / m_texWidth;
                m_uv[(vertexIdx * 4) + 2].y = 1 - (y / m_texHeight);

                m_uv[(vertexIdx * 4) + 3].x = x / m_texWidth;
                m_uv[(vertexIdx * 4) + 3].y = 1 - (y / m_texHeight);

                // Called once per changed tile, so ping flips that many times per Update. After
                // two changes in one Update, the filter ends on m_Mesh.
                ChangeUV(m_uv);
            }
        }
    }

    /// <summary>
    /// Advances each animation like Update and rewrites changed UVs, but uploads only to m_Mesh,
    /// without flipping ping or switching the filter.
    /// </summary>
    public void SetTile(int nX, int nY, int nTileIndex)
    {
        for (int i = 0; i < m_animTiles.Count; ++i)
        {
            AnimTile animTile = m_animTiles[i];

            int newTile = 0;
            if (animTile.Update(ref newTile))
            {
                int vertexIdx = animTile.m_vertexIdx;

                int res;

                if (!Game.GetGame().IsLowRes())
                {
                    res = (int)(m_texWidth / ((m_tileWidth * 2) + (m_borderSize.x * 2)));
                }
                else
                {
                    res = (int)(m_texWidth / (m_tileWidth + (m_borderSize.x * 2)));
                }

                float tx;
                float ty;
                float x;
                float y;

                if (!Game.GetGame().IsLowRes())
                {
                    tx = Mathf.Floor(newTile % res) * ((m_tileWidth * 2) + (m_borderSize.x * 2)) + m_borderSize.x;   // x in pixels
                    ty = Mathf.Floor(newTile / res) * ((m_tileHeight * 2) + (m_borderSize.y * 2)) + m_borderSize.y;  // y in pixels
                    x = tx + (m_tileWidth * 2);
                    y = ty + (m_tileHeight * 2);
                }
                else
                {
                    tx = Mathf.Floor(newTile % res) * (m_tileWidth + (m_borderSize.x * 2)) + m_borderSize.x;   // x in pixels
                    ty = Mathf.Floor(newTile / res) * (m_tileHeight + (m_borderSize.y * 2)) + m_borderSize.y;  // y in pixels
                    x = tx + m_tileWidth;
                    y = ty + m_tileHeight;
                }

                float textureBleedFixOffset = 0.125f;
                float textureBleedFixOffset2 = 0.125f;
                // fix texture bleeding
                tx += textureBleedFixOffset;
                ty += textureBleedFixOffset2;
                x -= textureBleedFixOffset * 2;
                y -= textureBleedFixOffset2 * 2;

                m_uv[(vertexIdx * 4)].x = tx / m_texWidth;
                m_uv[(vertexIdx * 4)].y = 1 - (ty / m_texHeight);

                m_uv[(vertexIdx * 4) + 1].x = x / m_texWidth;
                m_uv[(vertexIdx * 4) + 1].y = 1 - (ty / m_texHeight);

                m_uv[(vertexIdx * 4) + 2].x = tx / m_texWidth;
                m_uv[(vertexIdx * 4) + 2].y = 1 - (y / m_texHeight);

                m_uv[(vertexIdx * 4) + 3].x = x / m_texWidth;
                m_uv[(vertexIdx * 4) + 3].y = 1 - (y / m_texHeight);
            }
        }

       m_Mesh.uv = m_uv;
    }

    /// <summary>
    /// The array is kept by reference, and Update writes into it in place.
    /// </summary>
    public void SetUVBuffer(Vector2[] uvBuffer)
    {
        m_uv = uvBuffer;
    }

}
