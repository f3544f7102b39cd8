/*
 * A singleton pool of UIHeadBase objects loaded from Resources by path. Each created head gets an
 * actionComplete callback that reverts it under its path, so a head returns itself to the pool.
 * Revert parks it under cacheRoot and resets its data, and resume detaches it at identity
 * transform.
 */
using UnityEngine;

public class UIHeadPool : ObjectPool<UIHeadBase>
{
	static UIHeadPool mInstance = null;
	public static new UIHeadPool Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new UIHeadPool();
			}
			return mInstance;
		}
	}

	protected override UIHeadBase OnCreateObject(string _path)
	{
		GameObject go = Resources.Load(_path) as GameObject;
		UIHeadBase headBase = MonoBehaviour.Instantiate(go).GetComponent<UIHeadBase>();
		if(headBase != null)
		{
			// The lambda captures _path, so the head always returns under the path that created
			// it.
			headBase.actionComplete = (UIHeadBase a) =>
			{
				RevertObject(_path, headBase);
			};
		}
		return headBase;
	}

	public T GetUIHead<T>(string path) where T : UIHeadBase
	{
		UIHeadBase headBase = GetObject(path);
		// Returns null when the pooled head is not a T.
		return headBase as T;
	}

	protected override void OnResumeObject(UIHeadBase _object)
	{
		_object.transform.localScale = Vector3.one;
		_object.transform.localRotation = Quaternion.identity;
		_object.transform.localPosition = Vector2.zero;
        // Unlike the sprite pools here, resume and revert leave the active state untouched.
        _object.transform.parent = null;
	}

	protected override void OnRevertObject(UIHeadBase _object)
	{ 
		_object.transform.parent = cacheRoot.transform;
		_object.ResetData();
	}

	protected override void OnDestoryObject(UIHeadBase _object)
	{
		Object.Destroy(_object.gameObject);
	}
}
