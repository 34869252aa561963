/*
 * Resolves pixel coordinates to collision values for a tile map. Each 32x32-pixel cell stores a
 * packed int: bits 24–30 a fixed collision type, bits 22–23 a flip mode, bits 0–21 an index into a
 * per-pixel collision atlas. Create and CreateCollisionData must run before GetCollision reads
 * either grid.
 */
using System;
using UnityEngine;

public class CollisionHandler
{
	private const int COLL_SHIFT = 24;

	private const int COLL_MASK = 2130706432;

	private const int FLIP_SHIFT = 22;

	private const int FLIP_MASK = 12582912;

	private const int TILE_MASK = 4194303;

	private const int FLIP_NONE = 0;

	private const int FLIP_HORIZONTAL = 1;

	private const int FLIP_VERTICAL = 2;

	private static CollisionHandler instance = null;

	public int[,] m_collisionMap;

	private byte[,] m_collisionData;

	private int m_collTilesX;

	private int m_collTilesY;

	private int m_Width;

	private int m_Height;

	public static CollisionHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CollisionHandler();
			}
			return instance;
		}
	}

	/// <summary>
	/// Integer division drops any partial cell, so a 100-pixel width gives 3 columns.
	/// </summary>
	public void Create(int nWidth, int nHeight)
	{
		m_collisionMap = new int[nWidth / 32, nHeight / 32];
		m_Width = nWidth;
		m_Height = nHeight;
	}

	public int GetWidth()
	{
		return m_Width;
	}

	public int GetHeight()
	{
		return m_Height;
	}

	public void SetCollisionTile(int nX, int nY, int nTileData)
	{
		m_collisionMap[nX, nY] = nTileData;
	}

	public void SetCollisionTileCollType(int nX, int nY, byte collType)
	{
		// Keeps the low 24 bits, so flip and tile index survive.
		m_collisionMap[nX, nY] = (collType << COLL_SHIFT) | (m_collisionMap[nX, nY] & 0xFFFFFF);
	}

	public void SetCollisionTileFlip(int nX, int nY, byte flipType)
	{
		// Clears only the two flip bits.
		m_collisionMap[nX, nY] = (flipType << FLIP_SHIFT) | (m_collisionMap[nX, nY] & (COLL_MASK | TILE_MASK));
	}

	public void SetCollisionCollType32(int nX, int nY, byte collType)
	{
		SetCollisionTileCollType(nX / 32, nY / 32, collType);
	}

	public int GetCollision(int nX, int nY)
	{
		if (nX < 0 || nY < 0)
		{
			return 0;
		}
		int tileData;
		try
		{
			tileData = m_collisionMap[nX >> 5, nY >> 5];
		}
		catch (IndexOutOfRangeException ex)
		{
			UnityEngine.Debug.Log(ex);
			return 0;
		}
		// A nonzero collision type makes the whole cell uniform and skips the atlas.
		if ((tileData & COLL_MASK) != 0)
		{
			return tileData >> COLL_SHIFT;
		}
		// The atlas is 32 tiles wide: index 33 gives tileX 1, tileY 1.
		int tileX = tileData & TILE_MASK & 0x1F;
		int tileY = (tileData & TILE_MASK) >> 5;
		int flip = (tileData & FLIP_MASK) >> FLIP_SHIFT;
		if (flip == FLIP_NONE)
		{
			// Pixel (70, 40) lies in cell (2, 1) at offset (6, 8); with tile 33 it reads atlas
			// pixel (38, 40).
			return m_collisionData[(tileX << 5) + (nX & 0x1F), (tileY << 5) + (nY & 0x1F)];
		}
		// Flip 3 mirrors both axes, 1 mirrors x only (offset 6 reads column 25), and the remaining
		// value 2 mirrors y.
		if ((flip & FLIP_HORIZONTAL) != 0 && (flip & FLIP_VERTICAL) != 0)
		{
			return m_collisionData[(tileX << 5) + (31 - (nX & 0x1F)), (tileY << 5) + (31 - (nY & 0x1F))];
		}
		if ((flip & FLIP_HORIZONTAL) != 0)
		{
			return m_collisionData[(tileX << 5) + (31 - (nX & 0x1F)), (tileY << 5) + (nY & 0x1F)];
		}
		return m_collisionData[(tileX << 5) + (nX & 0x1F), (tileY << 5) + (31 - (nY & 0x1F))];
	}

	public bool HasCollisionFlag(int nX, int nY, CollisionType nColType)
	{
		CollisionType collisionType = (CollisionType)GetCollision(nX, nY);
		// True only when every bit of nColType is set; an empty flag set always matches.
		if ((collisionType & nColType) == nColType)
		{
			return true;
		}
		return false;
	}

	public void CreateCollisionData(int texHeight, int texWidth)
	{
		// Indexed [x, y] although height is the first parameter.
		m_collisionData = new byte[texWidth, texHeight];
		for (int i = 0; i < texWidth; i++)
		{
			for (int j = 0; j < texHeight; j++)
			{
				m_collisionData[i, j] = 0;
			}
		}
		m_collTilesX = texWidth / 32;
		m_collTilesY = texHeight / 32;
	}

	public void SetCollisionData(int x, int y, byte collData)
	{
		m_collisionData[x, y] = collData;
	}

	public byte GetCollisionData(int x, int y)
	{
		return m_collisionData[x, y];
	}

	public void ClearCollision(int nX, int nY)
	{
		m_collisionMap[nX, nY] = 0;
	}
}
