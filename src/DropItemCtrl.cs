/*
 * Grants a reward and animates its drop. SetReward adds the reward's scaled currencies to the
 * player at once, then FlyItem launches DropIcons from the drop position one index at a time.
 * StartDropItem keeps each controller in a static list until its completion callback removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DropItemCtrl
{
    public DropItemCtrl()
    {
        frameId = Guid.NewGuid().ToString();
    }
    Vector3 startVec;
    int xPos;
    int yPos;
    RewardInfo rewardInfo;
    Action<DropItemCtrl> dropItemComplete;
    static List<DropItemCtrl> dropItemCtrls = new List<DropItemCtrl>();
    string frameId;

    /// <summary>
    /// Currencies are granted only when the reward lookup succeeds, and they are truncated after
    /// scaling: money 15 with additionalValue 1.5 adds 22.
    /// </summary>
    public void SetReward(int _rewardid, Vector3 position, Action<DropItemCtrl> _dropItemComplete,float additionalValue)
    {
        startVec = position;
        Utils.PointToCoordination(startVec, out xPos, out yPos);
        rewardInfo = RewardInfo.NewRewardInfo(_rewardid);
        dropItemComplete = _dropItemComplete;
        if (rewardInfo != null)
        {
            IapManager.GetInst().money += (int)(rewardInfo.money * additionalValue);
            PlayerInfo.instance.exp += (int)(rewardInfo.exp * additionalValue);
            PlayerInfo.instance.gold += (int)(rewardInfo.gold * additionalValue);
            PlayerInfo.instance.skillPoint += (int)(rewardInfo.skillPoint * additionalValue);
            rewardInfo.CalculationReward(1, 100);
            FlyItem(0, additionalValue);
        }
    }

    /// <summary>
    /// Shows the item icon and the profit icon of one index every 0.5 seconds, index by index.
    /// Completion fires after the last icon is launched, not after it lands.
    /// </summary>
    void FlyItem(int _index, float additionalValue)
    {
        // Both lists are used up at this index, for example both empty at index 0, so completion
        // fires right away.
        if (rewardInfo.itemIdList.Count <= _index && rewardInfo.profitsList.Count <= _index)
        {
            if (dropItemComplete != null)
            {
                dropItemComplete(this);
            }
            return;
        }
        if (rewardInfo.itemIdList.Count > _index)
        {
            var item = rewardInfo.itemIdList[_index];
            // The count is scaled and truncated: 3 at 1.5 becomes 4.
            item.count= (int)(item.count *additionalValue);
            DropIcon dropIcon = UIHeadPool.Instance.GetUIHead<DropIcon>("Prefabs/UIHead/DropIcon");
            dropIcon.SetHighLayer(CanvasWeight.Weight0);
            Transform tr = PlayerStage.Instance.player.canvas.transform;
            dropIcon.Play(startVec, tr, item);
        }
        if (rewardInfo.profitsList.Count > _index)
        {
            DropIcon profitIcon = UIHeadPool.Instance.GetUIHead<DropIcon>("Prefabs/UIHead/DropIcon");
            profitIcon.SetHighLayer(CanvasWeight.Weight0);
            profitIcon.Play(startVec, PlayerStage.Instance.player.canvas.transform, rewardInfo.profitsList[_index]);
        }
        // The last index completes here instead of scheduling another call. With 3 items and 1
        // profit, index 0 shows two icons, and indexes 1 and 2 show one each at 0.5 s and 1.0 s;
        // completion fires at 1.0 s.
        if (_index + 1 >= rewardInfo.itemIdList.Count && _index + 1 >= rewardInfo.profitsList.Count)
        {
            if (dropItemComplete != null)
            {
                dropItemComplete(this);
                return;
            }
        }
        else
        {
            TimerManager.StartTimer(0.5f, TimeMode.Once, () =>
            {
                FlyItem(_index + 1, additionalValue);
            });
        }
    }

    public static void StartDropItem(int _rewardId, Vector3 position, float additionalValue = 1)
    {
        DropItemCtrl itemCtrl = new DropItemCtrl();
        // The static list holds the controller while its timers run, until the completion callback
        // removes it.
        dropItemCtrls.Add(itemCtrl);
        itemCtrl.SetReward(_rewardId, position, (DropItemCtrl data) => {
            dropItemCtrls.Remove(data);
        }, additionalValue);
    }
}
