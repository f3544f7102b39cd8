using UnityEngine;
public class BetterScrollObject : MonoBehaviour
{
	protected Transform mTrans;
	/// <summary>Data remembered for this object.</summary>

	object mData;

	/// <summary>Transform is cached for speed and efficiency.</summary>

	public Transform trans { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public int CurIndex
	{
		get{
			return mCurIndex;
		}
		set{
			if(mCurIndex != value)
			{
				mCurIndex = value;
				OnChange();
			}
		}
	}
	int mCurIndex = -1;
	public object Data{
		get
		{
			return mData;
		}
	}
	/// <summary>
	/// 初始化的函数,外部调用
	/// </summary>
	/// <param name="_idx"></param>
	/// <param name="_data"></param>
	public void SetData(int _idx, object _data){
		mData = _data;
		// Data is stored before the index so OnChange already sees the new item; if the index is
		// unchanged, OnChange does not fire even when the data differs.
		CurIndex = _idx;
	}
	public void SetNullData()
	{
		// Writes the field directly, so OnChange is not raised; the -1 makes the next SetData with
		// any other index fire it.
		mCurIndex = -1;
		mData = null;
	}
/// <summary>
/// 只有在awake的时候调用一次,可以用来绑定函数,初始化数据
/// </summary>
    private void Awake()
    {
		// Cached before OnInit so derived setup can use trans.
		mTrans = transform;
        OnInit();
    }

    protected virtual void OnInit()
    {
    }
	protected virtual void OnChange()
	{
	}
	
}
