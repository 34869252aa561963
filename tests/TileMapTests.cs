/*
 * These tests cover three things: CollisionHandler's per-pixel collision reads, the animated-tile
 * path, and TiledManager's lookup of a map property by name. The collision reads map a tile index
 * into a collision texture of 32-pixel tiles and mirror each read by the tile's flip code. The
 * animated-tile path runs from parsed TMX properties through TileLayerGroup, which rewrites a
 * quad's UVs each frame. The animation test recovers the shown tile index from the UV of whichever
 * mesh the filter holds.
 */
using UnityEngine;
using Xunit;

public class TileMapTests : SceneTest
{
    [Fact]
    public void CollisionReadsTheTilesPixelsThroughEachFlipAndZeroOutsideTheMap()
    {
        CollisionHandler map = new CollisionHandler();
        map.Create(64, 32);
        map.CreateCollisionData(64, 64);
        // Tile index 33 is column 1, row 1 of the collision texture.
        map.SetCollisionData(32 + 1, 32 + 2, 5);
        // Map cell 0,0 uses tile 33, so pixel 1,2 reads 5 while the swapped pixel 2,1 reads 0.
        map.SetCollisionTile(0, 0, 33);
        Assert.Equal(5, map.GetCollision(1, 2));
        Assert.Equal(0, map.GetCollision(2, 1));
        // Flip 1 mirrors x (31 - 1 = 30), flip 2 mirrors y (31 - 2 = 29), and flip 3 mirrors both.
        map.SetCollisionTileFlip(0, 0, 1);
        Assert.Equal(5, map.GetCollision(30, 2));
        map.SetCollisionTileFlip(0, 0, 2);
        Assert.Equal(5, map.GetCollision(1, 29));
        map.SetCollisionTileFlip(0, 0, 3);
        Assert.Equal(5, map.GetCollision(30, 29));

        // The two flags are stored together as one byte, and HasCollisionFlag tests a single bit
        // of it.
        map.SetCollisionCollType32(40, 10, (byte)(CollisionType.SOLID | CollisionType.DEADLY));
        Assert.True(map.HasCollisionFlag(40, 10, CollisionType.DEADLY));
        Assert.False(map.HasCollisionFlag(40, 10, CollisionType.WATER));
        // Reads left of the map or at its width of 64 give 0.
        Assert.Equal(0, map.GetCollision(-1, 0));
        Assert.Equal(0, map.GetCollision(64, 0));
    }

    /// <summary>
    /// The map property "time" is 120, and tile 4 of tileset "ground" carries the frame values that
    /// SetupFrames takes below.
    /// </summary>
    private const string TMX = "<map><properties><property name=\"time\" value=\"120\"/></properties>"
        + "<tileset name=\"ground\" firstgid=\"1\"><tile id=\"4\"><properties>"
        + "<property name=\"frames\" value=\"3\"/><property name=\"offset\" value=\"1\"/>"
        + "<property name=\"duration\" value=\"100\"/><property name=\"animmode\" value=\"1\"/>"
        + "</properties></tile></tileset></map>";

    [Fact]
    public void AnimatedTileRewritesTheQuadsUVsAsFramesChange()
    {
        Scene();
        TiledManager.Instance.Level = new TiledLevel(new XMLParser().Parse(TMX));
        TiledTileset tileset = TiledManager.Instance.GetTileset("ground");
        Assert.True(tileset.IsAnimatedTile(4));
        Assert.False(tileset.IsAnimatedTile(7));

        TileLayerGroup group = new TileLayerGroup();
        // High resolution: 16 px tiles drawn at 32 px, so two tiles to an atlas row of 64 px.
        group.Init(0, 0, 64, 128, 16, 16, new Vector2(0, 0));
        group.SetTileset(tileset);
        Mesh first = new Mesh();
        Mesh second = new Mesh();
        MeshFilter filter = new MeshFilter();
        group.SetMesh(first, second);
        group.SetMeshFilter(filter);
        // The UV buffer holds four entries, one quad, which vertex index 0 addresses.
        group.SetUVBuffer(new Vector2[4]);
        AnimTile tile = new AnimTile();
        tile.m_vertexIdx = 0;
        TileProperties p = tileset.GetTileProperties(4);
        tile.SetupFrames(4, p.mFrames, p.mOffset, p.mDuration, p.mAnimMode);
        group.AddAnimTile(tile);

        int[] tiles = new int[4];
        Mesh[] shown = new Mesh[4];
        for (int i = 0; i < 4; i++)
        {
            Engine.Step(0.1f);
            group.Update();
            shown[i] = filter.mesh;
            // The atlas column is u * 64 / 32 and the row is (1 - v) * 128 / 32, with two tiles to
            // a row. For example, u ≈ 0.5 and v ≈ 0.5 give 1 + 2 * 2 = 5.
            tiles[i] = (int)(filter.mesh.uv[0].x * 64 / 32) + 2 * (int)((1 - filter.mesh.uv[0].y) * 128 / 32);
        }
        // Forward then back: tiles 5, 6, 5, 4, written to the two meshes in turn.
        Assert.Equal(new int[] { 5, 6, 5, 4 }, tiles);
        // Each frame writes to the mesh the previous frame did not show, starting with second.
        Assert.Equal(new Mesh[] { second, first, second, first }, shown);
        // The last frame shows tile 4, at column 0, row 2, spanning pixels 64 to 96 down. Its u
        // sits 0.125 px inside the left edge, and m_uv[3].y sits at 95.75 px, inside the bottom
        // edge at 96.
        Assert.Equal(0.125f / 64, group.m_uv[0].x);
        Assert.Equal(1 - 95.75f / 128, group.m_uv[3].y, 5);

        // After entry 0 is set to tile 7, which the tileset reports as not animated, a further
        // frame leaves the UVs as they were.
        group.UpdateAnimTile(0, 7);
        Vector2 before = group.m_uv[0];
        Engine.Step(0.1f);
        group.Update();
        Assert.Equal(before, group.m_uv[0]);
    }

    [Fact]
    public void MapPropertyIsFoundByNameOrNull()
    {
        XMLNode map = new XMLParser().Parse(TMX);
        Assert.Equal("120", TiledManager.Instance.ParseXmlProperty(map, "time"));
        // The name match is case sensitive, so "Time" finds nothing.
        Assert.Null(TiledManager.Instance.ParseXmlProperty(map, "Time"));
    }
}
