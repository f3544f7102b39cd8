/// <summary>
/// Binds one ability row under a given transform. The constructor finds the name label, the
/// new-badge and the tips button. SetAbilityInfo fills the row or hides it. Clicking tips opens a
/// TipsWindow with the ability's description. Both paths clear the info's isNew flag, so the badge
/// shows once and a later SetAbilityInfo with the same info hides it.
/// </summary>
public class AbilityPropertyItem
{
    public UnityEngine.Transform tr;

    public UILabel mLabName;

    public UnityEngine.Transform mTrNew;

    public AbilityInfo abilityInfo;

    public AbilityPropertyItem(UnityEngine.Transform _tr)
    {
        tr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mTrNew = _tr.Find("new");

        UIEventListener.Get(_tr.Find("tips").gameObject).onClick = OnClickAbilityProperty;
    }

    public void SetAbilityInfo(AbilityInfo _info)
    {
        abilityInfo = _info;
        if(abilityInfo == null)
        {
            Utils.SetActive(tr, false);
            return;
        }
        Utils.SetActive(tr, true);
        mLabName.text = _info.name+" Lv."+_info.level;
        mLabName.color = GameUtils.GetAbilityQualityColor(_info.level);
        Utils.SetActive(mTrNew, _info.isNew);
        abilityInfo.isNew = false;
    }

    protected void OnClickAbilityProperty(UnityEngine.GameObject _go)
    {
        if(abilityInfo != null)
        {
            var _win = UIManager.Instance.OpenWindow<TipsWindow>();
            string _title = GameUtils.GetColorFormatString(abilityInfo.name, mLabName.color);
            _win.ShowTips(_title, abilityInfo.abilityPropertyDes);
            abilityInfo.isNew = false;
            Utils.SetActive(mTrNew, false);
        }
    }
}
