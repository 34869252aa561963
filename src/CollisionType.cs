using System;

/// <summary>
/// Collision bits of a map pixel or tile; a tile's type sits in bits 24-30 of its collision data.
/// </summary>
[Flags]
public enum CollisionType
{
    NONE = 0,
    SOLID = 1,
    PLATFORM = 2,
    DEADLY = 4,
    WATER = 8
}
