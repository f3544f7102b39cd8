/*
 * A scroll-list row for one worker job that shows the profit icon and name, the worker name, the
 * profit amount and an assigned/capacity count, with plus and minus buttons that change how many
 * workers are assigned. OnChange redraws the whole row from the bound data. The buttons,
 * registered through LongPressHelper in OnInit, ask WorkerManager to add or remove workers and
 * then redraw only the counts. Each press also plays a click sound and briefly pulses the count
 * label.
 */
using System;
using UnityEngine;

public class SlaveJobItemUI : BetterScrollObject
{
    public UISprite profitIcon;

    public UILabel profitName;

    public UILabel profitNum;

    public UILabel workerCount;

    public UILabel workername;

    public GameObject mGoAdd;

    public GameObject mGoSub;

    public WorkerInfo nowInfo
    {
        get
        {
            return Data == null ? null : (Data as WorkerInfo);
        }
    }

    protected override void OnInit()
    {
        // The _count given to each handler comes from LongPressHelper and is passed on as the
        // number of workers to add or remove.
        LongPressHelper.Get(this.mGoAdd, new Action<GameObject, int>(this.OnClickIncreaseBtn), 0.1f, 0.1f, 1);
        LongPressHelper.Get(this.mGoSub, new Action<GameObject, int>(this.OnClickDecreaseBtn), 0.1f, 0.1f, 1);
    }

    protected override void OnChange()
    {
        this.RefreshUI();
    }

    public void RefreshUI()
    {
        WorkerInfo workerInfo = this.nowInfo;
        if (workerInfo != null)
        {
            // If no profit info is found for profitID, the icon and profit name keep their old
            // values, but the worker name and counts are still updated.
            SlaveProfitInfo slaveProfitInfo = SlaveProfitInfo.NewProfitInfo(workerInfo.profitID);
            if (slaveProfitInfo != null)
            {
                this.profitIcon.spriteName = slaveProfitInfo.icon;
                this.profitName.text = slaveProfitInfo.name;
            }
            this.workername.text = workerInfo.name;
            this.RefreshCount();
        }
    }

    protected void RefreshCount()
    {
        WorkerInfo workerInfo = this.nowInfo;
        if (workerInfo != null)
        {
            this.profitNum.text = "+" + workerInfo.profitCount;
            this.workerCount.text = workerInfo.count + "/" + workerInfo.maxSpace;
            // The count turns red once the job is full. For example, 3/3 is red and 2/3 is white,
            // and a count above maxSpace is also red.
            if (workerInfo.count < workerInfo.maxSpace)
            {
                this.workerCount.color = Color.white;
            }
            else
            {
                this.workerCount.color = Color.red;
            }
        }
    }

    protected void OnClickIncreaseBtn(GameObject _go, int _count)
	{
		AudioSourceManager.Instance.PlaySound("click", false);
		this.ShakeWorkerNum();
        // Free workers are checked before capacity, so when none are free the full-job notice is
        // never shown.
        if (WorkerManager.GetInst().freeWorkerCount <= 0)
        {
            GameNotice.ShowNotcie(0x17, new string[0]);
        }
        else
        {
            // Only the current count is compared with maxSpace here, and the requested _count goes
            // to AddWorker unchanged. nowInfo is dereferenced without a null check.
            if (this.nowInfo.count >= this.nowInfo.maxSpace)
            {
                GameNotice.ShowNotcie(0x1c, new string[] { this.nowInfo.name });
            }
            else if (WorkerManager.GetInst().AddWorker(this.nowInfo.configId, _count))
            {
                // Counts are redrawn only when AddWorker reports success.
                this.RefreshCount();
            }
        }
    }

    protected void OnClickDecreaseBtn(GameObject _go, int _count)
	{
		AudioSourceManager.Instance.PlaySound("click", false);
        this.ShakeWorkerNum();
        // Removal reuses AddWorker with a negated count and has no local guards, so whether the
        // count may drop below zero is decided by WorkerManager.
        if (WorkerManager.GetInst().AddWorker(this.nowInfo.configId, -_count))
        {
            this.RefreshCount();
        }
    }

    private void ShakeWorkerNum()
    {
        Transform tr = this.workerCount.transform;
        // Scales the count label from 1 to 1.5 over 0.05. The completion callback then starts a
        // second curve from 1.5 back to 1, which gives a quick pulse.
        Curve.StartCurve(Ease.Type.Smooth, 1f, 1.5f, 0.05f, delegate(float v)
        {
            tr.localScale = new Vector3(v, v, v);
        }, delegate ()
        {
            Curve.StartCurve(Ease.Type.Smooth, 1.5f, 1f, 0.05f, delegate(float v)
            {
                tr.localScale = new Vector3(v, v, v);
            }, null, 0f);
        }, 0f);
    }
}
