/*
 * CanvasRender wrapper around a tk2dSprite on the same GameObject. Awake caches the sprite and
 * relays its SpriteChanged event through spriteChanged. spriteId accepts raw tile values and
 * splits out the tile index and the flip and rotation flags; SetSprite goes through it by name.
 * The geometry helpers derive head, center and foot points from the sprite's bounds offset by its
 * position. Without a sprite or collection they fall back to zero, or 3 for the height. Some
 * members check mSprite for null while others assume it exists.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using System;

public class SpriteCanvas:CanvasRender 
{
    protected tk2dSprite mSprite;
    public System.Action<tk2dSprite> spriteChanged;

    protected override void Awake()
    {
        // The sprite is cached and subscribed before base.Awake runs.
        mSprite = gameObject.GetComponent<tk2dSprite>();
        mSprite.SpriteChanged += SpriteChange;
        base.Awake();
    }
    public tk2dSpriteCollectionData collectionData
    {
        get { return mSprite.Collection; }
        set 
        { 
            mSprite.Collection = value; 
        }
    }

    /// <summary>
    /// 获取Sprite
    /// </summary>
    public tk2dSprite sprite
    {
        get
        {
            return mSprite;
        }
    }
    /// <summary>
    /// 设置渐变
    /// </summary>
    /// <param name="_alpha"></param>
    public override void Alpha(float _alpha)
    {
        Color color = mSprite.color;
        color.a = _alpha;
        mSprite.color = color;
    }
    /// <summary>
    /// 设置SpriteId
    /// </summary>
    public int spriteId
    {
        get
        {
            return mSprite.spriteId;
        }
        set
        {
            // Decodes a raw tile value into a sprite index plus FlipX, FlipY and Rot90 flags. The
            // rotation is -90 degrees around z when Rot90 is set, and reset to 0 otherwise. Build
            // then regenerates the mesh. The getter returns only the bare index, so a written
            // value with flags reads back without them.
            int spr = tk2dRuntime.TileMap.BuilderUtil.GetTileFromRawTile(value);
            bool flipH = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.FlipX);
            bool flipV = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.FlipY);
            bool rotate = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.Rot90);
            mSprite.FlipX = flipH;
            mSprite.FlipY = flipV;
            mSprite.transform.localRotation = Quaternion.Euler(0, 0, rotate ? -90 : 0);
            mSprite.spriteId = spr;
            mSprite.Build();
        }
    }
    /// <summary>
    /// 设置头部tag
    /// </summary>
    public int headtag
    {
        set
        {
            // Applies the same flip and rotation decoding as spriteId but leaves the sprite index
            // unchanged. This property is write-only.
            bool flipH = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.FlipX);
            bool flipV = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.FlipY);
            bool rotate = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(value, tk2dTileFlags.Rot90);
            mSprite.FlipX = flipH;
            mSprite.FlipY = flipV;
            mSprite.transform.localRotation = Quaternion.Euler(0, 0, rotate ? -90 : 0);
        }
    }


    /// <summary>
    /// 获取颜色
    /// </summary>
    public Color color
    {
        get
        {
            // Returns white without a sprite, and the setter then does nothing.
            if (mSprite != null)
            {
                return mSprite.color;
            }
            else
            {
                return Color.white;
            }
        }
        set
        {
            if (mSprite != null)
            {
                mSprite.color = value;
            }
        }
    }
    /// <summary>
    /// 获取scale
    /// </summary>
    public Vector3 scale
    {
        get
        {
            if (mSprite != null)
            {
                return mSprite.scale;
            }
            return Vector3.one;
        }

        set
        {
            if(mSprite != null)
            {
                mSprite.scale = value;
            }
        }
    }

    /// <summary>
    /// 获取Render
    /// </summary>
    public Renderer CachedRenderer
    {
        get
        {
            return mSprite.CachedRenderer;
        }
    }
    /// <summary>
    /// 播放sprite
    /// </summary>
    /// <param name="_play"></param>
    public void Play(bool _play)
    {
        if (mSprite != null)
        {
            if(_play)
            {
                mSprite.PlaySprite(WrapMode.Loop);
            }
            else
            {
                mSprite.StopSprite();
            }
        }
    }
    /// <summary>
    /// 通过名字设置sprite
    /// </summary>
    /// <param name="_spriteName"></param>
    public void SetSprite(string _spriteName)
    {
        // Looks up the id by name in the current collection and routes it through the spriteId
        // setter, so flips and rotation are set from that id's flag bits.
        spriteId = collectionData.GetSpriteIdByName(_spriteName);
    }
   
    /// <summary>
    /// 获取BoxCollider
    /// </summary>
    /// <returns></returns>
    public Collider GetCollider()
    {
        return mSprite.boxCollider;
    }
    /// <summary>
    /// 获取放置点
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPutPoint()
    {
        if (mSprite != null)
        {
            return mSprite.GetPutPoint();
        }
        return Vector3.zero;
    } 
   /// <summary>
   /// 获取自身高度
   /// </summary>
   /// <returns></returns>
    public float GetHeight()
    {
        if (mSprite != null)
        {
            if (mSprite.Collection != null)
            {
                // Height is boundsData[1].y times the sprite's y scale times the transform's y
                // scale. For example, 2 * 1.5 * 2 = 6.
                return mSprite.Collection.spriteDefinitions[mSprite.spriteId].boundsData[1].y * mSprite.scale.y * mSprite.transform.localScale.y;
            }
        }
        return 3f;
    }
    /// <summary>
    /// 重写获取头顶坐标
    /// </summary>
    /// <returns></returns>
    public override Vector3 GetHeadPoint()
    {
        if (mSprite != null)
        {
            if (mSprite.Collection != null)
            {
                Bounds _bouns = mSprite.GetBounds();
                Vector3 _center = _bouns.center;
                // Offsets from the sprite's position to the top of its bounds at the bounds'
                // horizontal center.
                return mSprite.transform.position + new Vector3(_center.x, _bouns.max.y, _center.y);
            }            
        }
        return Vector3.zero;
    }

    public override Vector3 GetCenter()
    {
        if (mSprite != null)
        {
            if (mSprite.Collection != null)
            {                
                // The sprite's position plus the center of its bounds.
                return mSprite.transform.position + mSprite.GetBounds().center;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 获取脚底坐标
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 GetFootPoint()
    {
        if (mSprite != null)
        {
            if (mSprite.Collection != null)
            {
                Bounds _bouns = mSprite.GetBounds();
                Vector3 _center = _bouns.center;
                // Same construction as GetHeadPoint but uses the bottom of the bounds. It is
                // virtual so subclasses can supply another foot point.
                return mSprite.transform.position + new Vector3(_center.x, _bouns.min.y, _center.y);
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Forwards the change to spriteChanged listeners, passing the cached mSprite rather than the
    /// event argument.
    /// </summary>
    void SpriteChange(tk2dBaseSprite _spirte)
    {
        if(spriteChanged != null)
        {
            spriteChanged(mSprite);
        }
    }

}
