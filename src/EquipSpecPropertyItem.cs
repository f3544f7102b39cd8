/// <summary>
/// Shows one special property's description and can play the forge effect on it. The UIEffect on
/// the effect child is created on first use and reused after that.
/// </summary>
public class EquipSpecPropertyItem
{
    public UnityEngine.Transform tr;

    public UnityEngine.Transform effectTr;
    public UILabel mLabDes;

    private UIEffect mUIEffect;

    public EquipSpecPropertyItem(UnityEngine.Transform _tr)
    {
        tr = _tr;
        mLabDes = _tr.Find("des").GetComponent<UILabel>();
        effectTr = _tr.Find("effect");
    }

    public void SetSpecProperty(SpecPropertyInfo _info)
    {
        mLabDes.text = _info.des;
    }

    public void ShowEffect()
    {
        if(mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(effectTr.gameObject, 100);
        }
        GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_ui_forge");
    }
}
