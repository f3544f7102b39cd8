/*
 * Scroll item that shows one AbilityInfo's icon and level; the owning window supplies the click,
 * selection and effect callbacks. Every data change redraws it, and when funShowEffect accepts the
 * ability, it plays a sound and a UI effect on a child object of the icon.
 */
using UnityEngine;
using System;

/// <summary>
/// 魂兽技能UI
/// </summary>
public class SlaveAbilityItemUI : BetterScrollObject
{
    [SerializeField]
    Transform mTrData;
    [SerializeField]
    UISprite mSprIcon;
    [SerializeField]
    UILabel mLabLevel;
    [SerializeField]
    Transform mTrSelect;

    public Action<AbilityInfo> actionClickAbility;
    public Func<AbilityInfo, bool> funIsSelect;
    public Func<AbilityInfo, bool> funShowEffect;

    protected UIEffect mUIEffect;
    protected GameObject mGoEffect;

    /// <summary>
    /// Direct cast of Data, so Data of another type throws here.
    /// </summary>
    public AbilityInfo nowInfo
    {
        get { return (AbilityInfo)Data; }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        AbilityInfo info = nowInfo;
        if (info != null)
        {
            Utils.SetActive(mTrData, true);
            mSprIcon.spriteName = info.icon;
            mLabLevel.text = info.level.ToString();
            // Plays only when the owner's predicate matches. SlaveAbilityChooseWindow matches just
            // the ability it was told to highlight.
            if(funShowEffect !=null && funShowEffect(info))
            {
                AudioSourceManager.Instance.PlaySound("growsuccess");
                // The effect object and its UIEffect are created on first use and reused on later
                // redraws.
                if (mGoEffect == null)
                {
                    mGoEffect = new GameObject("effect");
                    Utils.SetTransParent(mGoEffect,mSprIcon.transform);
                }
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
                }
                GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UI020");
            }
        }
        else
        {
            Utils.SetActive(mTrData, false);
        }
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        // The selection mark stays hidden when no predicate is set or the item holds no ability.
        Utils.SetActive(mTrSelect,funIsSelect !=null && nowInfo!=null && funIsSelect(nowInfo));
    }
    public void OnClickAbility()
    {
        AudioSourceManager.Instance.PlaySound("click");
        if (nowInfo != null && actionClickAbility != null)
        {
            actionClickAbility(nowInfo);
        }
    }
}
