/*
 * Challenge victory screen. ShowAward fills in the gold, experience and property reward only when
 * the level is passed and its reward not yet claimed; otherwise it shows zeros and the empty
 * marker. It then plays the pass animation and shakes the UI about 0.9 seconds later. OnClickAward
 * records the pass through ChallengeLevelManger, closes the window after 0.5 seconds and goes to
 * town at 1.2 seconds.
 */
using UnityEngine;
/// <summary>
/// 挑战成功 界面
/// </summary>
public class ChallengeResultWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabGold;
    [SerializeField]
    private UILabel mLabExp;
    [SerializeField]
    private UISprite mSprProperty;
    [SerializeField]
    private UILabel mLabPropertyValue;
    [SerializeField]
    private Transform mTrProperty;
    [SerializeField]
    private Transform mTrEmpty;
    [SerializeField]
    private UIGif mGifPass;

    private ChallengeLevelInfo mChallengeLevelInfo;

    public void ShowAward(ChallengeLevelInfo _info)
    {
        AudioSourceManager.Instance.PlaySound("levelup2" );
        mChallengeLevelInfo = _info;
        // 经验和金币
        if (mChallengeLevelInfo.hasPass == ChallengeState.Pass && mChallengeLevelInfo.getReward == false)
        {
            // When no reward info is found, the gold and experience labels keep their previous
            // text.
            RewardInfo reward = RewardInfo.NewRewardInfo(_info.rewardID);
            if (reward != null)
            {
                mLabGold.text = reward.gold.ToString();
                mLabExp.text = reward.exp.ToString();
            }

            // 属性
            Utils.SetActive(mTrProperty, true);
            mSprProperty.spriteName = _info.awardPropertyType.ToString();
            mLabPropertyValue.text = "+" + GameUtils.GetShowPropertyValue(_info.awardPropertyType, _info.awardPropertyValue);
            Utils.SetActive(mTrEmpty, false);
        }
        else
        {
            Utils.SetActive(mTrProperty, false);
            Utils.SetActive(mTrEmpty, true);
            mLabGold.text = "0";
            mLabExp.text = "0";
        }

        mGifPass.Play();
        // The nested timers place the shake 0.5 + 0.4 = 0.9 seconds after the animation starts.
        TimerManager.StartTimer(0.5f, TimeMode.Once, () =>
         {
             TimerManager.StartTimer(0.4f, TimeMode.Once, () =>
              {
                  UIManager.ShakePosition();
              });
         });       
    }

    public void OnClickAward()
    {
        // If ShowAward was never called, the click does nothing.
        if(mChallengeLevelInfo != null)
        {
            ChallengeLevelManger.GetInst().PassChallengeLevel(mChallengeLevelInfo.configID);
            TimerManager.StartTimer(0.5f, TimeMode.Once, () =>
            {
                UIManager.Instance.CloseWindow<ChallengeResultWindow>();
            });

            // Scheduled on its own: 1.2 seconds after the click, 0.7 seconds after the window
            // closes.
            TimerManager.StartTimer(1.2f, TimeMode.Once, () =>
            {
                PlayerStage.Instance.ToTownScene();
            });
        }
    }
}
