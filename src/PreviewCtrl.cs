/*
 * Connects a UI texture to a Preview taken from PreviewUtils. Each preview call first recycles the
 * previous preview, then shows the new preview's render texture, then attaches a weapon. Drags are
 * forwarded so they rotate the actor, and Recycle hands the preview back to the pool.
 */
using UnityEngine;
/// <summary>
/// 预览角色UI功能（替代原来的RoleFigureUI）
/// </summary>
public class PreviewCtrl : MonoBehaviour
{
    public UITexture playerPreview;
    Preview mPreview;

    /// <summary>
    /// Null before the first preview call and after Recycle.
    /// </summary>
    public Preview thePreview
    {
        get
        {
            return mPreview;
        }
    }

    public void PreviewActor(string _actorName, float _scale, EquipItemInfo _equipItemInfo = null)
    {
        Recycle();
        mPreview = PreviewUtils.PreviewActor(_actorName, _scale);
        playerPreview.mainTexture = mPreview.renderTexture;
        SetWeapon(_equipItemInfo);
    }

    public void PreviewActorWeapon(string _actorName, float _scale, string _weaponPath = "")
    {
        Recycle();
        mPreview = PreviewUtils.PreviewActor(_actorName, _scale);
        playerPreview.mainTexture = mPreview.renderTexture;
        // An empty string means no weapon. Null still reaches AddWeapon, which clears both hands.
        if(_weaponPath != "")
        {
            mPreview.AddWeapon(_weaponPath);
        }
    }

    public void SetWeapon(EquipItemInfo _equipItemInfo)
    {
        if (mPreview != null)
        {
            mPreview.AddWeapon(_equipItemInfo);
        }
    }

    public void Recycle()
    {
        if (mPreview != null)
        {
            PreviewUtils.Recycle(ref mPreview);
            mPreview = null;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (mPreview != null)
        {
            mPreview.OnDrag(delta);
        }
    }
}
