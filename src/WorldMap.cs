/*
 * Loads the world map's TMX text once, on first need, into static fields shared by every WorldMap
 * and by static callers such as Level's constructor; the cursor position is static too, so it
 * outlasts the component being disabled. When enabled, the map registers each level id with the
 * game progress. Pad releases move the cursor only onto a neighbouring level that is not locked,
 * and jump starts or offers the level under it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map, on the menu's m_worldmap. Its levels come from Resources/Maps/worldmap.tmx: one
/// object a level, named by its id, at a map cell, with the level's name, the id it unlocks, its time
/// and its red diamonds as properties. The arrows move between unlocked levels; jump starts one.
/// </summary>
public class WorldMap : MonoBehaviour, DPadListener
{
    /// <summary>
    /// Shows the id of the level under the cursor, or empty text on a cell with no level.
    /// </summary>
    public UILabel m_label;

    private static XMLNode ms_map;

    private static Dictionary<string, LevelGroup.MapObjLevel> ms_levels;

    /// <summary>
    /// The cursor in map cells, matched exactly against each level's x and y; it is (0,0) until
    /// SetCurrentPosition or a move changes it.
    /// </summary>
    private static Vector2 ms_position;

    public Dictionary<string, LevelGroup.MapObjLevel> m_levels
    {
        get
        {
            return WorldMap.Levels();
        }
    }

    private static Dictionary<string, LevelGroup.MapObjLevel> Levels()
    {
        // ms_levels doubles as the loaded flag, so the asset is parsed on the first call only.
        if (ms_levels == null)
        {
            ms_map = new XMLParser().Parse(((TextAsset)Resources.Load("Maps/worldmap")).text);
            ms_levels = new Dictionary<string, LevelGroup.MapObjLevel>();
            foreach (XMLNode node in ms_map.GetNodeList("map>0>objectgroup>0>object"))
            {
                LevelGroup.MapObjLevel level = new LevelGroup.MapObjLevel();
                level.id = node.GetValue("@name");
                // Read as whole numbers; a fractional value throws FormatException.
                level.x = System.Convert.ToInt32(node.GetValue("@x"));
                level.y = System.Convert.ToInt32(node.GetValue("@y"));
                // Unknown names are skipped; a missing property leaves name null, unlocks empty,
                // and time and red diamonds 0, and Level's constructor then takes the time from
                // the map's own time property.
                foreach (XMLNode property in node.GetNodeList("properties>0>property"))
                {
                    string value = property.GetValue("@value");
                    switch (property.GetValue("@name"))
                    {
                        case "level":
                            level.name = value;
                            break;
                        case "unlocks":
                            level.unlocks = value;
                            break;
                        case "time":
                            level.time = System.Convert.ToInt32(value);
                            break;
                        case "reddiamonds":
                            level.redDiamonds = System.Convert.ToInt32(value);
                            break;
                    }
                }
                // Objects with the same name: the later one replaces the earlier.
                ms_levels[level.id] = level;
            }
        }
        return ms_levels;
    }

    public static XMLNode GetMapNode()
    {
        WorldMap.Levels();
        return ms_map;
    }

    /// <summary>
    /// The map's data of a level, or null for a level that is not on the map.
    /// </summary>
    public static LevelGroup.MapObjLevel GetLevel(string id)
    {
        LevelGroup.MapObjLevel level;
        return WorldMap.Levels().TryGetValue(id, out level) ? level : null;
    }

    public static string GetLevelUnlockedBy(string id)
    {
        LevelGroup.MapObjLevel level = WorldMap.GetLevel(id);
        // Empty both for an unknown id and for a level without an unlocks property.
        return level == null ? string.Empty : level.unlocks;
    }

    public static Vector2 GetCurrentPosition()
    {
        return ms_position;
    }

    public static void SetCurrentPosition(Vector2 position)
    {
        ms_position = position;
    }

    private static LevelGroup.MapObjLevel LevelAt(float x, float y)
    {
        // A linear scan; if two levels share a cell, whichever the dictionary yields first is
        // returned.
        foreach (LevelGroup.MapObjLevel level in WorldMap.Levels().Values)
        {
            if (level.x == x && level.y == y)
            {
                return level;
            }
        }
        return null;
    }

    private void OnEnable()
    {
        foreach (string id in WorldMap.Levels().Keys)
        {
            Game.GetGame().GetGameProgress().AddLevel(id);
        }
        this.UpdateLabel();
    }

    private void UpdateLabel()
    {
        LevelGroup.MapObjLevel level = LevelAt(ms_position.x, ms_position.y);
        this.m_label.text = level == null ? string.Empty : level.id;
    }

    private void Move(int dx, int dy)
    {
        LevelGroup.MapObjLevel level = LevelAt(ms_position.x + dx, ms_position.y + dy);
        // Only the adjacent cell is tried: from (2,3), LEFT checks (1,3) and never looks past an
        // empty or locked cell, so the cursor stays put.
        if (level != null && Game.GetGame().GetGameProgress().CheckLevelStatus(level.id) != GameProgress.LevelStatus.LEVEL_LOCKED)
        {
            ms_position = new Vector2(level.x, level.y);
            this.UpdateLabel();
        }
    }

    public void Release()
    {
        base.gameObject.SetActive(false);
        // Drops the listener only if this map holds it, so a listener set elsewhere is kept.
        if (Game.GetGame().MyController.GetListener() == this)
        {
            Game.GetGame().MyController.SetListener(null);
        }
    }

    public void OnPadPress(DPadKey key)
    {
    }

    public void OnPadRelease(DPadKey key)
    {
        switch (key)
        {
            case DPadKey.KEY_LEFT:
                this.Move(-1, 0);
                break;
            case DPadKey.KEY_RIGHT:
                this.Move(1, 0);
                break;
            case DPadKey.KEY_LOOKUP:
                // y grows downward on this map, so look up subtracts one.
                this.Move(0, -1);
                break;
            case DPadKey.KEY_LOOKDOWN:
                this.Move(0, 1);
                break;
            case DPadKey.KEY_JUMP:
                LevelGroup.MapObjLevel level = LevelAt(ms_position.x, ms_position.y);
                if (level == null)
                {
                    break;
                }
                GameProgress progress = Game.GetGame().GetGameProgress();
                // A locked level and one that is not available both open the menu's freemium
                // popup; DontRequireReceiver keeps a menu without that method from raising an
                // error.
                if (progress.CheckLevelStatus(level.id) != GameProgress.LevelStatus.LEVEL_LOCKED && progress.LevelAvailable(level.id))
                {
                    Game.GetGame().StartLevel(level.name, level.id);
                }
                else
                {
                    Game.GetGame().GetMenu().SendMessage("OpenFreemiumPopup", this, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case DPadKey.KEY_FIRE:
            case DPadKey.KEY_PAUSE:
                Game.GetGame().GoToPlayScreen();
                Game.GetGame().GetMenu().GoToPlay();
                break;
        }
    }
}
