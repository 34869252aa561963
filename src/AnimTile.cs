using UnityEngine;

/// <summary>
/// One animated tile of a TileLayerGroup, at the quad m_vertexIdx. Frame k shows tile + k × offset,
/// each frame lasts duration ms; animMode 0 loops, 1 runs forward then back.
/// </summary>
public class AnimTile
{
    public int m_vertexIdx;

    private int m_tile;
    private int m_frames;
    private int m_offset;
    private int m_duration;
    private int m_animMode;

    private int m_frame;
    private int m_step = 1;
    private float m_elapsed;

    public void SetupFrames(int tile, int frames, int offset, int duration, int animMode)
    {
        this.m_tile = tile;
        this.m_frames = frames;
        this.m_offset = offset;
        this.m_duration = duration;
        this.m_animMode = animMode;
    }

    public void Reset()
    {
        this.m_frame = 0;
        this.m_step = 1;
        this.m_elapsed = 0;
    }

    /// <summary>
    /// True when the frame changes; newTile is then the tile to show.
    /// </summary>
    public bool Update(ref int newTile)
    {
        this.m_elapsed += Time.deltaTime * 1000f;
        if (this.m_frames < 2 || this.m_elapsed < this.m_duration)
        {
            return false;
        }
        this.m_elapsed -= this.m_duration;
        if (this.m_animMode == 1)
        {
            if (this.m_frame + this.m_step < 0 || this.m_frame + this.m_step >= this.m_frames)
            {
                this.m_step = -this.m_step;
            }
            this.m_frame += this.m_step;
        }
        else
        {
            this.m_frame = (this.m_frame + 1) % this.m_frames;
        }
        newTile = this.m_tile + this.m_frame * this.m_offset;
        return true;
    }
}
