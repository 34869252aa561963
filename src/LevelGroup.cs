/// <summary>
/// The levels of the world map.
/// </summary>
public class LevelGroup
{
    /// <summary>
    /// One level on the map: its id ("1-3"), level name, map cell, the id it unlocks, its time and
    /// its red diamonds.
    /// </summary>
    public class MapObjLevel
    {
        public string id;
        public string name;
        public int x;
        public int y;
        public string unlocks = string.Empty;
        public int time;
        public int redDiamonds;
    }
}
