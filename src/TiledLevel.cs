/*
 * Turns each tileset node that map>0>tileset names into a TiledTileset, keyed by its name; a
 * repeated name replaces the earlier set.
 */
using System.Collections.Generic;

/// <summary>
/// A TMX map's tilesets, by name.
/// </summary>
public class TiledLevel
{
    private Dictionary<string, TiledTileset> m_tilesets = new Dictionary<string, TiledTileset>();

    public TiledLevel(XMLNode map)
    {
        foreach (XMLNode node in map.GetNodeList("map>0>tileset"))
        {
            TiledTileset tileset = new TiledTileset(node);
            this.m_tilesets[tileset.m_name] = tileset;
        }
    }

    public TiledTileset GetTileset(string name)
    {
        // Throws KeyNotFoundException for a name that was not loaded.
        return this.m_tilesets[name];
    }
}
