/*
 * Scroll cell for one build skill that shows its icon, level and name, with a highlight when its
 * data is the same object as AbilityTab.curBuildSkillInfo; a click plays a sound and forwards the
 * data through actionClickBuildSkill.
 */
using System;
using UnityEngine;
/// <summary>
/// 建立技能的 单个 die
/// </summary>
public class BuildSkillItemUI : BetterScrollObject
{
    [SerializeField]
    private UISprite mSprIcon;      // 显示
    [SerializeField]
    private UILabel mLabLevel;      // 显示
    [SerializeField]
    private UILabel mLabName;       // 显示
    [SerializeField]
    private Transform mTrSelect;    // 选中
    public Action<BuildSkillInfo> actionClickBuildSkill;

    public BuildSkillInfo nowInfo
    {
        get
        {
            // Direct cast: a null Data gives null, but Data of another type raises
            // InvalidCastException.
            return (BuildSkillInfo)Data;
        }
    }

    protected override void OnInit()
    {

    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        BuildSkillInfo info = nowInfo;
        if (info != null)
        {
            mSprIcon.spriteName = info.icon;
            mLabLevel.text = info.level.ToString();
            mLabName.text = info.name;
        }
        // The highlight is refreshed even with no data, which hides it.
        RefreshSelect();
    }

    public void RefreshSelect()
    {
        Utils.SetActive(mTrSelect, (nowInfo != null && nowInfo == AbilityTab.curBuildSkillInfo));
    }

    public void OnClickBuildSkill()
    {
        AudioSourceManager.Instance.PlaySound("click" );
        // The click sound plays even when nothing is forwarded.
        if (nowInfo != null && actionClickBuildSkill != null)
        {
            actionClickBuildSkill(nowInfo);
        }
    }
}
