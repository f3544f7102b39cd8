/*
 * One purchasable family buff row: it shows the buff's current bonus from FamManager and an add
 * button that is hidden once the buff reaches its maximum count, and buying goes through a confirm
 * dialog and a point check.
 */
using UnityEngine;

public class PropertyRateAdd
{
    public FamBuffNode buffNode;
    private UILabel mLabValue;
    private UISprite mSprIcon;
    private Transform mTrAdd;

    public PropertyRateAdd(FamBuffNode _node, Transform _tr)
    {
        this.buffNode = _node;
        this.mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        this.mLabValue = _tr.Find("value").GetComponent<UILabel>();
        this.mTrAdd = _tr.Find("add");

        UIEventListener.Get(this.mTrAdd.gameObject).onClick = this.OnClickAdd;
    }

    public void RefreshUI()
    {
        var v = FamManager.GetInst().buffAttributeSet.GetAttributeValue(this.buffNode.ptype);
        this.mLabValue.text = "+" + v;
        // The icon sprite name is the property type's enum name.
        this.mSprIcon.spriteName = this.buffNode.ptype.ToString();
        Utils.SetActive(this.mTrAdd, !this.buffNode.isMaxCount);
    }

    protected void OnClickAdd(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("click");

        if (this.buffNode.isMaxCount)
        {
            return;
        }

        // The confirm dialog shows the point cost, the rate the next level would give (count + 1)
        // and the property name; points are checked only after confirmation, and a shortfall shows
        // a notice instead of buying.
        GameNotice.ShowConfrimWindow(100, (a) =>
        {
            if (this.buffNode.needPoint > FamManager.GetInst().point)
            {
                GameNotice.ShowNotcie(101);
            }
            else
            {
                FamManager.GetInst().BuyBuffCount(this.buffNode);
            }
        }, null, null, this.buffNode.needPoint.ToString(), FamBuffNode.GetAddRate(this.buffNode.count + 1, this.buffNode.ptype), Utils.GetPropertyCnName(this.buffNode.ptype));
    }
}
