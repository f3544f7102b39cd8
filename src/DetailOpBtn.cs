/*
 * One operation button on the item detail panel, plus a small struct that pairs an operation with
 * an enabled flag.
 */
using System;

public class DetailOpBtn
{
    public UnityEngine.Transform tran;
    public ItemOpType type;

    protected UILabel mLabName;

    public System.Action<ItemOpType> actionClickOp;

    public DetailOpBtn(UnityEngine.Transform _tr)
    {
        tran = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();

        UIEventListener.Get(tran.gameObject).onClick = OnClickOp;
    }

    public void SetOpType(ItemOpType _type, bool _enable)
    {
        type = _type;
        // If the type has no entry in detailOpStr, the label keeps its previous text.
        if (GameUtils.detailOpStr != null && (int)_type < GameUtils.detailOpStr.Length)
        {
            mLabName.text = GameUtils.detailOpStr[(int)_type];
        }
        Utils.SetGrey(tran, !_enable);
    }

    protected void OnClickOp(UnityEngine.GameObject _go)
    {
        // This fires for greyed buttons too, because enable is not checked here.
        if (actionClickOp != null)
        {
            actionClickOp(type);
        }
    }
}

public struct ItemOpTypeNode
{
    public ItemOpType opType;
    public bool enable;

    public ItemOpTypeNode(ItemOpType _type, bool _enable)
    {
        this.opType = _type;
        this.enable = _enable;
    }

    /// <summary>
    /// Without a flag, the operation counts as enabled.
    /// </summary>
    public ItemOpTypeNode(ItemOpType _type)
    {
        this.opType = _type;
        this.enable = true;
    }
}
