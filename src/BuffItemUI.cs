/*
 * Scroll-list cell that shows one buff: when the scroll view assigns new data, OnChange redraws
 * the icon, name and description from it.
 */
using UnityEngine;
/// <summary>
/// buff 的组件
/// </summary>
public class BuffItemUI : BetterScrollObject
{
    [SerializeField]
    private UISprite mSprIcon;      /// 图标
    [SerializeField]
    private UILabel mLabName;       /// 名字
    [SerializeField]
    private UILabel mLabDes;        /// 描述
    public BuffImpact nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as BuffImpact;
            }
            return null;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        // nowInfo is null when Data is missing or is not a BuffImpact, and then the icon and
        // labels keep whatever they showed before.
        BuffImpact info = nowInfo;
        if (info != null)
        {
            this.mSprIcon.spriteName = info.buffInfo.icon;
            this.mLabName.text = info.buffInfo.name;
            this.mLabDes.text = info.des;
        }
    }
}
