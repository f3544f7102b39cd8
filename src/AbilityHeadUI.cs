/*
 * Shows one ability's icon and summed level, and keeps the level label current by listening to
 * that ability's abilityLevelUp event. SetAbilityInfo moves the subscription from the old impact
 * to the new one, and OnDestroy drops it. OnClickTips opens TipsWindow with the ability's name and
 * its description at the current summed level.
 */
using UnityEngine;

public class AbilityHeadUI : MonoBehaviour
{
    [SerializeField]
    private UISprite mSprIcon;
    [SerializeField]
    private UILabel mLabLevel;
    public AbilityImpact mAbilityImpact;

    public void SetAbilityInfo(AbilityImpact _info)
    {
        // Passing the impact already shown does nothing, so the label is not refreshed. _info must
        // not be null, because its abilityInfo is read at once.
        if (mAbilityImpact != _info)
        {
            if (mAbilityImpact != null)
            {
                mAbilityImpact.abilityInfo.abilityLevelUp -= OnAbilityInfoLevel;
            }
            mAbilityImpact = _info;
            mAbilityImpact.abilityInfo.abilityLevelUp += OnAbilityInfoLevel;
            mSprIcon.spriteName = _info.abilityInfo.icon;
            mLabLevel.text = _info.abilityInfo.sumLevel.ToString();
        }
    }

    private void OnDestroy()
    {
        if (mAbilityImpact != null)
        {
            mAbilityImpact.abilityInfo.abilityLevelUp -= OnAbilityInfoLevel;

        }
    }
    private void OnAbilityInfoLevel(AbilityInfo _info)
    {
        mLabLevel.text = _info.sumLevel.ToString();
    }

    public void OnClickTips()
    {
        AudioSourceManager.Instance.PlaySound("click", false);
        if (mAbilityImpact != null)
        {
            UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(mAbilityImpact.abilityInfo.name,mAbilityImpact.abilityInfo.GetDes(mAbilityImpact.abilityInfo.sumLevel));
        }
    }
}
