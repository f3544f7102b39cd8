/*
 * Runs a three-reel slot lottery. SetDataToSlots loads a config by id, and GetRandomValues picks
 * each reel's stopping index before any reel moves. The reel UIs then stop one after another
 * through a callback chain. When the last reel stops, or the window closes, GetReward pays the
 * first reel's prize, scaled by the double or treble outcome. isRunning blocks a new spin and
 * closing until that payout clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LotteryWindow : MyWindow
{
    /// <summary>
    /// Reels in stop order. GetRandomValues returns three indexes and GetReward reads entries 0 to
    /// 2, so the list is expected to hold three reels.
    /// </summary>
    [SerializeField] private List<LotterySlotItemUI> mAllSlotItemUIs = new List<LotterySlotItemUI>();

    private System.Random random;
    private bool isRunning;
    private int maxSlotAmount = 3;
    private List<int> sameRateList = new List<int>();

    /// <summary>
    /// Set by GetRandomValues and read by GetReward to pick the multiplier. Treble is checked
    /// first, so it wins when both are set.
    /// </summary>
    private bool trebleActived;
    private bool doubleActived;
    private bool hasAward;

    private int doubleRate;
    private int trebleRate;

    protected override void OnInitWindow()
    {
        random = new System.Random();
    }

    protected override void OnOpenWindow()
    {
        EventGenerator.FireEvent(GeneratorType.DialogOpen, true);
    }

    protected override void OnCloseWindow()
    {
        EventGenerator.FireEvent(GeneratorType.DialogOpen, false);
        GetReward();
    }

    public void SetDataToSlots(int id, bool autoRun)
    {
        // Cleared before the running check so a new spin can pay out again.
        hasAward = false;
        if (!isRunning)
        {
            isRunning = true;
            LotteryData data = LoaderManager.Instance.GetConfigData<LotteryData>(id);
            if (data == null)
            {
                return;
            }
            List<LotteryRewardPack> packs = Utils.GetLotteryRewardPacks(data);
            int[] targetIndexs = GetRandomValues(data, packs);
            for (int i = 0; i < mAllSlotItemUIs.Count; i++)
            {
                mAllSlotItemUIs[i].SetItemsData(packs);
                mAllSlotItemUIs[i].Running = autoRun;
                mAllSlotItemUIs[i].idx = i;
                mAllSlotItemUIs[i].TargetItemIdx = targetIndexs[i];
                // Only the first reel starts stopping now. Each later reel is released by the
                // previous reel's callback.
                if (i == 0)
                {
                    mAllSlotItemUIs[i].beginToStop = true;
                }
                // Receives the index of a reel that has stopped. It releases the next reel, and
                // after the last one it pays the reward.
                mAllSlotItemUIs[i].mActionCallNext = (idx) => {
                    if (idx < mAllSlotItemUIs.Count - 1)
                    {
                        mAllSlotItemUIs[idx + 1].beginToStop = true;
                    }
                    else
                    {
                        GetReward();
                    }
                };
            }
        }
    }

    private int[] GetRandomValues(LotteryData data, List<LotteryRewardPack> packs)
    {
        sameRateList.Clear();
        trebleActived = false;
        doubleActived = false;
        int[] result = new int[3];
        doubleRate = data.doubleRate;
        trebleRate = data.trebleRate;
        // Draws 0 to 99 and takes the first pack whose rate is at least the draw, so rates act as
        // rising thresholds. For rates 30, 60, 100, a draw of 45 picks index 1.
        int randomValue = random.Next(0, 100);
        int targetValue = 0;
        int idx = 0;
        for (int i = 0; i < packs.Count; i++)
        {
            if (packs[i].rate > packs[idx].rate)
            {
                idx = i;
            }
            if (randomValue <= packs[i].rate)
            {
                sameRateList.Add(i);
                break;
            }
        }
        // No threshold was reached, so the highest-rate pack seen is used instead.
        if (sameRateList.Count == 0)
        {
            sameRateList.Add(idx);
        }
        targetValue = sameRateList[0];
        result[0] = targetValue;

        randomValue = random.Next(0, 100);
        // A double copies the first reel's index. Otherwise the second reel is rerolled until it
        // differs from the first.
        if (randomValue <= doubleRate)
        {
            result[1] = targetValue;
            doubleActived = true;
        }
        else
        {
            result[1] = random.Next(0, packs.Count);
            do
            {
                result[1] = random.Next(0, packs.Count);
            } while (result[1] == result[0]);
        }

        randomValue = random.Next(0, 100);
        // A treble forces the second and third reels to the first reel's index, even if the double
        // roll failed.
        if (randomValue <= trebleRate)
        {
            result[1] = targetValue;
            result[2] = targetValue;
            trebleActived = true;
        }
        else
        {
            do
            {
                result[2] = random.Next(0, packs.Count);
            } while (result[2] == result[0]);
        }
        return result;
    }

    private void GetReward()
    {
        // This is reached both from the last reel's callback and from OnCloseWindow. The flag
        // keeps one spin from paying twice.
        if (hasAward)
        {
            return;
        }
        hasAward = true;
        AudioSourceManager.Instance.PlaySound("zhuanpan", false);

        LotteryRewardPack rewardPack_1 = mAllSlotItemUIs[0].GetResult();
        LotteryRewardPack rewardPack_2 = mAllSlotItemUIs[1].GetResult();
        LotteryRewardPack rewardPack_3 = mAllSlotItemUIs[2].GetResult();
        // Only the first reel's pack is paid: times 4 for a treble, times 2 for a double, times 1
        // otherwise.
        if (trebleActived)
        {
            for (int i = 0; i < mAllSlotItemUIs.Count; i++)
            {
                mAllSlotItemUIs[i].ProudOfItself();
            }
            if (rewardPack_1.rewardType == LotteryRewardType.Property)
            {
                PlayerInfo.instance.AdditionalProperty(rewardPack_1.value, 4);
            }
            else if (rewardPack_1.rewardType == LotteryRewardType.SkillPoint)
            {
                PlayerInfo.instance.skillPoint += rewardPack_1.value * 4;
            }
        }
        else if (doubleActived)
        {
            if (rewardPack_1.rewardType == LotteryRewardType.Property)
            {
                PlayerInfo.instance.AdditionalProperty(rewardPack_1.value, 2);
            }
            else if (rewardPack_1.rewardType == LotteryRewardType.SkillPoint)
            {
                PlayerInfo.instance.skillPoint += rewardPack_1.value * 2;
            }
        }
        else
        {
            if (rewardPack_1.rewardType == LotteryRewardType.Property)
            {
                PlayerInfo.instance.AdditionalProperty(rewardPack_1.value, 1);
            }
            else if (rewardPack_1.rewardType == LotteryRewardType.SkillPoint)
            {
                PlayerInfo.instance.skillPoint += rewardPack_1.value;
            }
        }

        // Lets a new spin start and lets OnClickClose close the window.
        isRunning = false;
    }

    public void OnClickClose()
    {
        // Closing is ignored while a spin has not yet paid out.
        if (isRunning)
        {
            return;
        }
        // The multiplier flags are also cleared here, as well as at the start of each spin.
        trebleActived = false;
        doubleActived = false;
        isRunning = false;
        for (int i = 0; i < mAllSlotItemUIs.Count; i++)
        {
            mAllSlotItemUIs[i].ResetAll();
        }
        UIManager.Instance.CloseWindow<LotteryWindow>(false);
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>(false).ShowTips(77, 78);
    }
}
