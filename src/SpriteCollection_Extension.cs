/*
 * Serializable data holders for a sprite collection: default settings for new sprites, named
 * platform entries, collider shapes, attached sprite lists and tile-behaviour sprite replacements.
 * Collider radius and size are read from the shared arrays according to the shape type. The attach
 * list looks up entries by a clamped position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using tk2dRuntime.TileMap;

[Serializable]
public class tk2dSpriteCollectionDefault
{
	public tk2dSpriteCollectionDefinition.Pad pad = tk2dSpriteCollectionDefinition.Pad.Default;

	public tk2dSpriteCollectionDefinition.ColliderType colliderType = tk2dSpriteCollectionDefinition.ColliderType.UserDefined;

	public Vector3 scale = new Vector3(1f, 1f, 1f);

	public tk2dSpriteCollectionDefinition.Anchor anchor = tk2dSpriteCollectionDefinition.Anchor.MiddleCenter;

	public bool additive = false;
}

[Serializable]
public class tk2dSpriteCollectionPlatform
{
    public string name = "";
    public tk2dSpriteCollection spriteCollection = null;

    /// <summary>
    /// Needs a non-empty name and an assigned collection; a null name would throw here.
    /// </summary>
    public bool Valid { get { return name.Length > 0 && spriteCollection != null; } }

    public void CopyFrom(tk2dSpriteCollectionPlatform source) {
        name = source.name;
        spriteCollection = source.spriteCollection;
    }
}

[Serializable]
public class tk2dCollider2DData {
	public Vector2[] points = new Vector2[0];
}

[Serializable]
public class tk2dSpriteColliderDefinition {
	public enum Type {
		Box,
		Circle
	}
	public string name = "";
	public Type type;
	public Vector3 origin;
	public float angle;
	public Vector3[] vectors = new Vector3[0];
	public float[] floats = new float[0];	
	public tk2dSpriteColliderDefinition(Type type, Vector3 origin, float angle) {
		this.type = type;
		this.origin = origin;
		this.angle = angle;
	}
	public float Radius {
		// Circles keep their radius in floats[0], so a circle with an empty floats array throws.
		get { return (type == Type.Circle) ? floats[0] : 0.0f; }
	}
	public Vector3 Size {
		// Boxes keep their size in vectors[0]; circles report zero.
		get { return (type == Type.Box) ? vectors[0] : Vector3.zero; }
	}
}

[Serializable]
public class tk2dAttachSpriteIndex {
	public int spriteId;
	public int index;
	public int count;
}

[Serializable]
public class tk2dAttchSprite
{
    public AttachType attachType;
    public UnityEngine.WrapMode wrapMode = WrapMode.Loop;
	public List<tk2dAttachSpriteIndex> spriteIndexs = new List<tk2dAttachSpriteIndex>();
	
	public int curIndex = 0;

	public tk2dAttachSpriteIndex GetCurSpriteIndex (int _index)
	{
		if (spriteIndexs.Count > 0) {
			// Only the upper end is clamped: asking for 7 with three entries returns entry 2. A
			// negative index fails in the try, is logged with both indices and the count, then
			// fails again below.
			int index = Mathf.Min (_index, spriteIndexs.Count - 1);
			try {
				return spriteIndexs [index];
			} catch (Exception) {
				Debug.LogError (index + "  " + _index + "  " + spriteIndexs.Count);
			}

			return spriteIndexs [index];
		} else {
			// An empty list gives null, so GetCurSpriteId throws on it.
			return null;
		}
	}

	public int GetCurSpriteId (int _index)
	{
		return GetCurSpriteIndex (_index).spriteId;
	}
}

[Serializable]
public class ReplaceSprite
{
    public TileBehaviorType tileBehaviorType;

    public int spriteId;

    public void CopyFrom(ReplaceSprite rs)
    {
        tileBehaviorType = rs.tileBehaviorType;
        spriteId = rs.spriteId;
    }

    /// <summary>
    /// Returns equality of both fields, not an ordering.
    /// </summary>
    public bool CompareTo(ReplaceSprite rs)
    {
        return (tileBehaviorType == rs.tileBehaviorType
            && spriteId == rs.spriteId);
    }
}
