/*
 * A singleton pool of SpriteCanvas objects whose key packs a prefab path, a tk2d collection name
 * and a sprite id or name, joined by '#'. OnCreateObject splits the key, instantiates the prefab,
 * and assigns the loaded collection and the resolved sprite id. The four Get methods build that
 * key for the plain or the alpha prefab. Reverting parks the canvas inactive under cacheRoot with
 * colour, callbacks, layer and data reset. Resuming detaches it, sets identity transform and
 * activates it.
 */
using UnityEngine;

/// <summary>
/// 精灵折叠池
/// </summary>
public class SpriteCanvasPool : ObjectPool<SpriteCanvas>
{
	static SpriteCanvasPool mInstance = null;
	public static new SpriteCanvasPool Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new SpriteCanvasPool();
			}
			return mInstance;
		}
	}

	protected override SpriteCanvas OnCreateObject(string _path)
    {
        // The key needs three parts. "Prefabs/SpriteCanvas/SpriteCanvas#Units#12" gives the prefab
        // path, collection "Units" and id 12. With fewer than three parts the indexing below
        // throws.
        string[] vals = _path.Split('#');
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(vals[0]));
        tk2dSpriteCollectionData spriteCollectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(vals[1]);
        int spriteId = 0;
        // The third part is read as a number first. If it is not one, it is looked up as a sprite
        // name, so "#Units#idle" resolves through GetSpriteIdByName. Without a loaded collection
        // the id stays 0.
        if(!int.TryParse(vals[2], out spriteId))
        {
            if(spriteCollectionData != null)
            {
                spriteId = spriteCollectionData.GetSpriteIdByName(vals[2]);
            }
        }

        SpriteCanvas spriteCanvas = go.GetComponent<SpriteCanvas>();

        // A missing collection is only logged by name. The canvas is still returned, with a null
        // collection.
        if(spriteCollectionData == null)
        {
            Debug.Log(vals[1]);
        }
        spriteCanvas.collectionData = spriteCollectionData;
        spriteCanvas.spriteId = spriteId;
        return spriteCanvas;
    }

    protected override void OnResumeObject(SpriteCanvas _object)
    {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        _object.transform.parent = null;
        Utils.SetActive(_object.transform, true);
    }

    protected override void OnRevertObject(SpriteCanvas _object)
    {
        _object.transform.parent = cacheRoot.transform;
        Utils.SetActive(_object.transform, false);
        _object.color = Color.white;
        _object.triggerEnter = null;
        _object.triggerStay = null;
        _object.triggerExit = null;
        _object.spriteChanged = null;
		// Layer 0 is Unity's Default layer.
		_object.gameObject.layer = 0;
		_object.ResetData();
    }

	protected override void OnDestoryObject(SpriteCanvas _object)
    {
        Object.Destroy(_object.gameObject);
    }

    /// <summary>
    /// 由tk2dSpriteCollectionData和spriteId指定内容，得到折叠
    /// </summary>
    /// <param name="_collectionName"></param>
    /// <param name="_spriteId"></param>
    /// <returns></returns>
    public SpriteCanvas GetSpriteCanvas(string _collectionName, int _spriteId)
    {
        // Each collection and sprite pair gives its own key, so canvases are reused only for the
        // same sprite. An id and the name of the same sprite still make two different keys.
        return GetObject("Prefabs/SpriteCanvas/SpriteCanvas#" + _collectionName + "#" + _spriteId);
    }

    /// <summary>
    /// 由tk2dSpriteCollectionData和spriteName指定内容，得到折叠
    /// </summary>
    /// <param name="_collectionName"></param>
    /// <param name="_spriteName"></param>
    /// <returns></returns>
    public SpriteCanvas GetSpriteCanvas(string _collectionName, string _spriteName)
    {
        return GetObject("Prefabs/SpriteCanvas/SpriteCanvas#" + _collectionName + "#" + _spriteName);
    }

    /// <summary>
    /// 由tk2dSpriteCollectionData和spriteId指定内容，得到带alpha效果折叠
    /// </summary>
    /// <param name="_collectionName"></param>
    /// <param name="_spriteId"></param>
    /// <returns></returns>
    public SpriteCanvas GetSpriteCanvasAlpha(string _collectionName, int _spriteId)
    {
        // Same key layout, built on the SpriteCanvasAlpha prefab.
        return GetObject("Prefabs/SpriteCanvas/SpriteCanvasAlpha#" + _collectionName + "#" + _spriteId);
    }

    /// <summary>
    /// 由tk2dSpriteCollectionData和spriteName指定内容，得到带alpha效果折叠
    /// </summary>
    /// <param name="_collectionName"></param>
    /// <param name="_spriteName"></param>
    /// <returns></returns>
    public SpriteCanvas GetSpriteCanvasAlpha(string _collectionName, string _spriteName)
    {
        return GetObject("Prefabs/SpriteCanvas/SpriteCanvasAlpha#" + _collectionName + "#" + _spriteName);
    }
}
