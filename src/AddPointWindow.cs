/*
 * Lets the player spread a slave's free points over the main player properties before committing
 * them. Pending points are kept per property in mPointSet and the remaining pool in mFreePoint,
 * and the SlaveInfo is not changed until OnClickOk. Each property row's add and sub buttons send a
 * signed count to OnNumChange, which clamps it against the pool and the pending points, then
 * redraws every row. Closing without OK drops the pending points.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddPointWindow : MyWindow
{
    /// <summary>
    /// One property row: its value and point labels and its long-press add and sub buttons.
    /// </summary>
    class AddPointUI
    {
        public PropertyType pty;
        public UILabel valuelab;
        public UILabel countlab;
        public Transform addTr;
        public Transform subTr;
        public System.Action<PropertyType, int> actionNumChange;

        public AddPointUI(PropertyType _pty, Transform _tr)
        {
            pty = _pty;
            valuelab = _tr.Find("value").GetComponent<UILabel>();
            countlab = _tr.Find("point").GetComponent<UILabel>();
            subTr = _tr.Find("sub");
            addTr = _tr.Find("add");

            LongPressHelper.Get(subTr.gameObject, OnClickSub, 0.1f, 0.1f, 1);
            LongPressHelper.Get(addTr.gameObject, OnClickAdd, 0.1f, 0.1f, 1);

            actionNumChange = null;
        }

        private void OnClickAdd(GameObject _go, int _count)
        {
            AudioSourceManager.Instance.PlaySound("click");
            if (actionNumChange != null)
            {
                actionNumChange(pty, _count);
            }
        }

        private void OnClickSub(GameObject _go, int _count)
        {
            AudioSourceManager.Instance.PlaySound("click");
            if (actionNumChange != null)
            {
                // Subtraction is sent as a negative count so OnNumChange can tell the two
                // directions apart.
                actionNumChange(pty, -_count);
            }
        }
    }

    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabFreePoint;

    private List<AddPointUI> mListAddPointUI = new List<AddPointUI>();

    private SlaveInfo mSlaveInfo;
    /// <summary>
    /// Pending points per property, emptied by every SetSlaveInfo.
    /// </summary>
    private AttributeProtectSet mPointSet = new AttributeProtectSet();
    /// <summary>
    /// Free points left to spend; it starts as the slave's freePoint and moves opposite to the
    /// pending points.
    /// </summary>
    private ProtectInt mFreePoint = (ProtectInt)0;

    protected override void OnInitWindow()
    {
        Transform addPointTr = transform.Find("point");
        // Each row is found by the property's enum name under the "point" child.
        foreach (PropertyType type in GameUtils.mainPlayerPropertys)
        {
            AddPointUI ui = new AddPointUI(type, addPointTr.Find(type.ToString()));
            ui.actionNumChange = OnNumChange;
            mListAddPointUI.Add(ui);
        }
    }

    public void SetSlaveInfo(SlaveInfo _slave)
    {
        mSlaveInfo = _slave;
        mFreePoint = (ProtectInt)mSlaveInfo.freePoint;
        mLabName.text = mSlaveInfo.name;
        mPointSet.Clear();
        RefreshUI();
    }

    protected void RefreshUI()
    {
        foreach (AddPointUI ui in mListAddPointUI)
        {
            int addPoint = mPointSet.GetAttributeValue(ui.pty);
            // The value preview includes pending points, and the point count shows the committed
            // sum plus pending.
            ui.valuelab.text = mSlaveInfo.GetPropertyValue(ui.pty, addPoint).ToString();
            ui.countlab.text = (mSlaveInfo.GetSumPoint(ui.pty) + addPoint).ToString();

            if (addPoint > 0)
            {
                ui.countlab.color = Color.green;
                ui.valuelab.color = Color.green;
                // Sub is shown only with pending points, so points committed earlier cannot be
                // taken back here.
                ui.subTr.SetActive(true);
                // Add stays visible while any free points remain.
                ui.addTr.SetActive(mFreePoint > 0);
            }
            else
            {
                ui.countlab.color = Color.white;
                ui.valuelab.color = Color.white;
                ui.subTr.SetActive(false);
                ui.addTr.SetActive(mFreePoint > 0);
            }
        }
        mLabFreePoint.text = mFreePoint.ToString();
    }

    /// <summary>
    /// Clamps the request: with 3 pending and _value -5 only 3 come off, leaving 0 and adding 3 to
    /// the pool; with 2 free and _value +4 only 2 are added.
    /// </summary>
    protected void OnNumChange(PropertyType _pt, int _value)
    {
        int oldPoint = mPointSet.GetAttributeValue(_pt);
        int diffPoint = oldPoint;
        if (_value < 0)
        {
            int canSubCount = System.Math.Min(-_value, diffPoint);
            diffPoint -= canSubCount;
            mFreePoint += canSubCount;
        }
        else
        {
            int canAddCount = System.Math.Min(_value, (int)mFreePoint);
            mFreePoint -= canAddCount;
            diffPoint += canAddCount;
        }

        // When nothing changed, such as adding with an empty pool, the set and the UI stay as they
        // are.
        if (oldPoint != diffPoint)
        {
            mPointSet.SetAttributeValue(_pt, diffPoint);
            RefreshUI();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AddPointWindow>();
    }

    public void OnClickOk()
    {
        // The remaining pool is written back before the pending set is applied to the slave.
        mSlaveInfo.freePoint = (int)mFreePoint;
      
        mSlaveInfo.AddPoint(mPointSet);
        UIManager.Instance.CloseWindow<AddPointWindow>();
    }

}
