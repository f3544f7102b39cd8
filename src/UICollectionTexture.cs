using System;
using UnityEngine;
/// <summary>
/// 界面上显示tk2d精灵: a UITexture that shows one sprite of a tk2d collection at its pixel size times scale.
/// </summary>
public class UICollectionTexture : UITexture
{
    [SerializeField] tk2dSpriteCollectionData mCollection;
    [SerializeField] int mSpriteId;
    [SerializeField] Vector3 mScale = Vector3.one;

    /// <summary>Called after the collection or the sprite changed.</summary>
    public Action<tk2dSpriteCollectionData, int> spriteChange;

    public tk2dSpriteCollectionData collection
    {
        get { return mCollection; }
        set { SetSprite(value, mSpriteId); }
    }

    public int spriteId
    {
        get { return mSpriteId; }
        set { SetSprite(mCollection, value); }
    }

    public Vector3 scale
    {
        get { return mScale; }
        set
        {
            mScale = value;
            UpdateSprite();
        }
    }

    /// <summary>
    /// Collection and sprite together, for a sprite id that only the new collection has.
    /// </summary>
    public void SetSprite(tk2dSpriteCollectionData _collection, int _spriteId)
    {
        if (mCollection != _collection || mSpriteId != _spriteId)
        {
            mCollection = _collection;
            mSpriteId = _spriteId;
            UpdateSprite();
        }
    }

    void UpdateSprite()
    {
        if (mCollection == null)
        {
            return;
        }
        tk2dSpriteDefinition def = mCollection.spriteDefinitions[mSpriteId];
        // The texture area is the rect around the sprite's UVs.
        Vector2 min = def.uvs[0];
        Vector2 max = def.uvs[0];
        for (int i = 1; i < def.uvs.Length; i++)
        {
            min = Vector2.Min(min, def.uvs[i]);
            max = Vector2.Max(max, def.uvs[i]);
        }
        uvRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        mainTexture = def.material.mainTexture;
        if (mainTexture != null)
        {
            width = Mathf.RoundToInt(uvRect.width * mainTexture.width * Mathf.Abs(mScale.x));
            height = Mathf.RoundToInt(uvRect.height * mainTexture.height * Mathf.Abs(mScale.y));
        }
        if (spriteChange != null)
        {
            spriteChange(mCollection, mSpriteId);
        }
    }
}
