/// <summary>
/// The animation of a tile: frame count, tile offset between frames, frame length in ms and mode
/// (0 loops, 1 runs forward then back).
/// </summary>
public class TileProperties
{
    public int mFrames;
    public int mOffset;
    public int mDuration;
    public int mAnimMode;
}
