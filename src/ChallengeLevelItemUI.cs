/*
 * Scroll cell for one challenge level that shows its name, description, reward property icon and
 * value, and a passed marker; the challenge button forwards the level data through
 * actionClickChallenge.
 */
using UnityEngine;
using System;
public class ChallengeLevelItemUI : BetterScrollObject
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabInfo;
    [SerializeField]
    private UISprite mSprPropetyIcon;
    [SerializeField]
    private UILabel mLabPropetyValue;
    [SerializeField]
    private Transform mTrPass;           // pass
    [SerializeField]
    private Transform mTrChallenge;      // 挑战

    public Action<ChallengeLevelInfo> actionClickChallenge;

    protected override void OnInit()
    {
    }

    public ChallengeLevelInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as ChallengeLevelInfo;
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
        ChallengeLevelInfo info = nowInfo as ChallengeLevelInfo;
        if (info != null)
        {
            mLabName.text = info.name;
            mLabInfo.text = info.desStr;
            // The sprite name is the enum name of the property type, so the atlas needs a sprite
            // named after each PropertyType value used.
            mSprPropetyIcon.spriteName = info.awardPropertyType.ToString();
            mLabPropetyValue.text = "+" + GameUtils.GetShowPropertyValue(info.awardPropertyType, info.awardPropertyValue);
            // Only the Pass state shows the marker; every other state hides it, so a reused cell
            // doesn't keep a stale marker.
            if(info.hasPass == ChallengeState.Pass)
            {
                Utils.SetActive(mTrPass, true);
            }
            else
            {
                Utils.SetActive(mTrPass, false);
            }
        }        
    }

    public void OnClickChallenge()
    {        
        // nowInfo can be null, in which case the handler receives null.
        if(actionClickChallenge != null)
        {
            actionClickChallenge(nowInfo);
        }
    }
}
