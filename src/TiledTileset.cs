/*
 * Reads a TMX tileset node: its name and, for each tile element, the four animation properties,
 * stored under the tile's id attribute. IsAnimatedTile tells which stored tiles have more than one
 * frame, and GetTileProperties hands back the stored record.
 */
using System.Collections.Generic;

/// <summary>
/// A tileset of a TMX map with the animation properties of its tiles (frames, offset, duration,
/// animmode), by tile index within the set.
/// </summary>
public class TiledTileset
{
    public string m_name;

    private Dictionary<int, TileProperties> m_tiles = new Dictionary<int, TileProperties>();

    public TiledTileset(XMLNode tileset)
    {
        this.m_name = tileset.GetValue("@name");
        foreach (XMLNode tile in tileset.GetNodeList("tile"))
        {
            TileProperties properties = new TileProperties();
            foreach (XMLNode property in tile.GetNodeList("properties>0>property"))
            {
                // Every property's value is converted before its name is checked, so even an
                // unused property with non-numeric text throws FormatException.
                int value = System.Convert.ToInt32(property.GetValue("@value"));
                switch (property.GetValue("@name"))
                {
                    case "frames":
                        properties.mFrames = value;
                        break;
                    case "offset":
                        properties.mOffset = value;
                        break;
                    case "duration":
                        properties.mDuration = value;
                        break;
                    case "animmode":
                        properties.mAnimMode = value;
                        break;
                }
            }
            // A tile without one of the four properties keeps 0 for it; a repeated id replaces the
            // earlier entry.
            this.m_tiles[System.Convert.ToInt32(tile.GetValue("@id"))] = properties;
        }
    }

    public bool IsAnimatedTile(int tile)
    {
        // ContainsKey guards the indexer, so a tile with no entry, or with 0 or 1 frames, gives
        // false instead of throwing.
        return this.m_tiles.ContainsKey(tile) && this.m_tiles[tile].mFrames > 1;
    }

    public TileProperties GetTileProperties(int tile)
    {
        return this.m_tiles[tile];
    }
}
