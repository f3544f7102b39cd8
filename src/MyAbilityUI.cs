/*
 * A scroll-list cell that shows one AbilityInfo: its name, icon, level and the description for its
 * total level, refreshed whenever the bound data changes.
 */
using UnityEngine;

public class MyAbilityUI : BetterScrollObject
{
    public AbilityInfo nowInfo
    {
        get
        {
            // Returns null when no data is bound or the data is not an AbilityInfo.
            if(Data != null) return Data as AbilityInfo;
            return null;
        }
    }
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabLevel;
    [SerializeField]
    private UILabel mLabDes;
    [SerializeField]
    private UISprite mSprIcon;

    protected override void OnInit()
    {
        
    }
    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI() {
        AbilityInfo info = nowInfo;
        if (info != null)
        {
            mLabName.text = info.name;
            // With a bonus, it shows the base level (sumLevel - addLevel) plus the bonus in green
            // markup: sumLevel 5 and addLevel 2 give "3 [00ff00]+2[-]".
            if (info.addLevel > 0)
            {
                mLabLevel.text = (info.sumLevel - info.addLevel).ToString() + " [00ff00]+" + info.addLevel + "[-]";
            }
            else
            {
                mLabLevel.text = info.level.ToString();
            }
            mSprIcon.spriteName = info.icon;
            mLabDes.text = info.GetDes(info.sumLevel);
        }
    }
}
