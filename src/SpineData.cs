/*
 * Serializable data classes describe sprite collider outlines, a named link to a sprite
 * collection, and sprites attached with position, rotation, depth, scale and a list of sprites to
 * toggle between. The island and attach classes each pair CopyFrom, which fills the receiver from
 * a source, with CompareTo, which checks the same fields for equality. This lets callers take a
 * copy and later tell whether it was changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class tk2dSpriteColliderIsland  {
	public bool connected = true;
	public Vector2[] points;
	/// <summary>
	/// A connected outline needs at least three points to enclose an area, while an open one needs
	/// two to form a segment.
	/// </summary>
	public bool IsValid () {
		if (connected)
			return points.Length >= 3;
		else
			return points.Length >= 2;
	}
	public void CopyFrom(tk2dSpriteColliderIsland src) {
		connected = src.connected;
		// A new array is allocated so that later edits to one island's points do not affect the
		// other.
		points = new Vector2[src.points.Length];
		for (int i = 0; i < points.Length; ++i)
			points[i] = src.points[i];
	}
	/// <summary>
	/// Returns true only when the flag, the point count and every point in order all match, so the
	/// same points in another order compare unequal.
	/// </summary>
	public bool CompareTo(tk2dSpriteColliderIsland src) {
		if (connected != src.connected)
			return false;
		if (points.Length != src.points.Length)
			return false;
		for (int i = 0; i < points.Length; ++i)
			if (points[i] != src.points[i])
				return false;
		
		return true;
	}
}
[Serializable]
public class tk2dLinkedSpriteCollection {
    public tk2dSpriteCollection spriteCollection;
    public string name = "";
}

[Serializable]
public class AttachSprite
{
    public int spriteId = -1;
    public List<int> toggleSpriteId = new List<int>();
    public Vector3 position = new Vector3(30, 30);
    public float angle;
    public int depth;
    public bool show;
    public Vector3 scale = new Vector3(1, 1, 1);
    public float time;
    public int curFrame;


    public int curShowIndex;
    public AttachType attachType;
    public WrapMode wrapMode = WrapMode.Loop;

    /// <summary>
    /// Returns -1 when curShowIndex is past the end of the list, for example index 2 with two
    /// entries.
    /// </summary>
    public int GetCurSpriteId()
    {
        if (toggleSpriteId.Count > curShowIndex)
        {
            return toggleSpriteId[curShowIndex];
        }
        return -1;
    }

    public void CopyFrom(AttachSprite src)
    {
        spriteId = src.spriteId;
        position = src.position;
        angle = src.angle;
        depth = src.depth;
        show = src.show;
        scale = src.scale;
        curShowIndex = src.curShowIndex;
        attachType = src.attachType;
        wrapMode = src.wrapMode;
        // Duplicates are dropped and first-seen order is kept, so a source list [5,7,5] becomes
        // [5,7].
        toggleSpriteId.Clear();
        for (int i = 0; i < src.toggleSpriteId.Count; ++i)
        {
            if (!toggleSpriteId.Contains(src.toggleSpriteId[i]))
            {
                toggleSpriteId.Add(src.toggleSpriteId[i]);
            }
        }

        // An empty source list falls back to a single entry holding spriteId, which gives
        // GetCurSpriteId a value at index 0.
        if (toggleSpriteId.Count == 0)
        {
            toggleSpriteId.Add(spriteId);
        }
    }

    public bool CompareTo(AttachSprite src)
    {
        // The toggle lists must match element by element, in order, before the scalar fields are
        // compared.
        if (toggleSpriteId.Count != src.toggleSpriteId.Count)
        {
            return false;
        }

        for (int i = 0; i < src.toggleSpriteId.Count; ++i)
        {
            if (toggleSpriteId[i] != src.toggleSpriteId[i])
            {
                return false;
            }
        }
        
        return curShowIndex == src.curShowIndex && wrapMode == src.wrapMode && attachType == src.attachType && spriteId == src.spriteId && src.position == position &&
               src.angle == angle && src.depth == depth && src.show == show && src.scale == scale;
    }
}
