// Stand-in for 2D Toolkit (tk2d): tk2dBaseSprite as the game extended it; keeps collection, sprite id, colour, scale and flips, and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    tk2dSpriteCollectionData collection;
    [SerializeField]
    int _spriteId = 0;
    [SerializeField]
    Color _color = Color.white;
    [SerializeField]
    Vector3 _scale = Vector3.one;

    public BoxCollider boxCollider;
    public event System.Action<tk2dBaseSprite> SpriteChanged;

    Renderer mRenderer;
    // Shown frame of each kind of attached sprite, and whether they play.
    Dictionary<AttachType, int> mAttachShow = new Dictionary<AttachType, int>();
    bool mAttachPlaying;
    WrapMode mAttachWrapMode;

    protected virtual void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
        set { collection = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            if (value != _spriteId)
            {
                _spriteId = value;
                Changed();
            }
        }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        // Throws when no collection is set, while tk2d's own CurrentSprite gives null in that
        // case.
        get { return collection.spriteDefinitions[_spriteId]; }
    }

    public Color color
    {
        get { return _color; }
        // Only the field changes here, while tk2d's own setter also recolours the mesh when the
        // colour differs.
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        // Only the field changes here, while tk2d's own setter also rebuilds vertices and collider
        // and raises SpriteChanged.
        set { _scale = value; }
    }

    public bool FlipX
    {
        get { return _scale.x < 0; }
        set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
    }

    public bool FlipY
    {
        get { return _scale.y < 0; }
        set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
    }

    public Renderer CachedRenderer
    {
        get
        {
            if (mRenderer == null) mRenderer = GetComponent<Renderer>();
            return mRenderer;
        }
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    public void SetSprite(string spriteName)
    {
        // An unknown name selects sprite 0 here, while tk2d's own SetSprite(string) logs an error,
        // keeps the sprite and returns false.
        spriteId = collection.GetSpriteIdByName(spriteName);
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection != null && newCollection != collection)
        {
            collection = newCollection;
            _spriteId = newSpriteId;
            Changed();
        }
        else
        {
            spriteId = newSpriteId;
        }
    }

    void Changed()
    {
        Build();
        if (SpriteChanged != null) SpriteChanged(this);
    }

    // Builds the sprite's mesh; nothing is drawn here.
    public virtual void Build() { }

    // Bounds of the current sprite in local space, scaled.
    public Bounds GetBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        Vector3 c = def.boundsData[0], s = def.boundsData[1];
        return new Bounds(new Vector3(c.x * _scale.x, c.y * _scale.y, c.z * _scale.z),
            new Vector3(s.x * Mathf.Abs(_scale.x), s.y * Mathf.Abs(_scale.y), s.z * Mathf.Abs(_scale.z)));
    }

    public Vector3 GetPutPoint()
    {
        return CurrentSprite.putPoint;
    }

    public bool HasLight()
    {
        foreach (tk2dAttchSprite attach in CurrentSprite.frontSprite)
            if (attach.attachType == AttachType.Light) return true;
        return false;
    }

    public void SetAttachShow(AttachType type, int index)
    {
        mAttachShow[type] = index;
    }

    public void PlaySprite(WrapMode wrapMode)
    {
        mAttachPlaying = true;
        mAttachWrapMode = wrapMode;
    }

    public void StopSprite()
    {
        mAttachPlaying = false;
    }
}
