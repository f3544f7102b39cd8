/*
 * Displays one item slot (icon, rarity frame and count) and reports clicks on it. A null info
 * hides the slot's content. A click goes to actionClickInfo when it is set; otherwise it opens a
 * detail window for ItemInfo items. ShowEffect plays a UI effect on a child object that is created
 * on first use.
 */
using System;
using UnityEngine;

public class FinalItemUI : MonoBehaviour {
    public Transform mTrItem;
    public UILabel mLabNum;
    public UISprite mSprIcon;
    public UISprite mSprRare;
    public BoxCollider mBoxCollider;

    public System.Action<IComonIconInfo> actionClickInfo;

    protected IComonIconInfo mInfo;
    protected UIEffect mUIEffect;
    protected GameObject mGoEffect;

    public void SetFinalItemUI(IComonIconInfo _info,bool _enableCollider = true)
    {
        if(_info != null)
        {
            // Uses the item's own count. A null info passes 0 and only hides the slot.
            SetFinalItemUI(_info, _info.count, _enableCollider);
        }
        else
        {
            SetFinalItemUI(_info, 0, _enableCollider);
        }
    }

    public void SetFinalItemUI(IComonIconInfo _info, int _count, bool _enableCollider = true)
    {
        mInfo = _info;
        // The collider is set even for an empty slot, so such a slot still takes clicks, and
        // OnClickInfo then only plays the sound.
        mBoxCollider.enabled = _enableCollider;
        if (mInfo == null)
        {
            Utils.SetActive(mTrItem, false);
        }
        else
        {
            Utils.SetActive(mTrItem, true);
            mSprIcon.spriteName = _info.icon;
            // A count of 0 or 1 leaves the label blank, so a slot given count 1 shows just the
            // icon.
            mLabNum.text = _count > 1 ? _count.ToString() : "";
            mSprRare.spriteName = Utils.GetSpriteNameOfFrameByItemType(_info.quality);
        }
    }

    public void OnClickInfo()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (mInfo != null)
        {
            if(actionClickInfo != null)
            {
                actionClickInfo(mInfo);
            }
            else if(mInfo is ItemInfo)
            {
                UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(mInfo as ItemInfo, ItemDetailOpenFrom.justTips, false);
            }
        }
    }

    public void ShowEffect(string _path)
    {
        // The child object and its UIEffect are created once and reused by every later call.
        if(mGoEffect == null)
        {
            mGoEffect = new GameObject("effect");
            Utils.SetTransParent(mGoEffect, transform);
        }
        if(mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect);
        }
        GameUtils.ShowUIEffect(null, mUIEffect, _path);
    }
}
