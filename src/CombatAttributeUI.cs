/// <summary>
/// Two row helpers that find icon, value and name children under a transform and fill them.
/// CombatAttributeUI fills them from a PropertyType and a number. SlaveProfitAttributeUI fills them
/// from a slave-profit config entry.
/// </summary>
public class CombatAttributeUI
{
    public UnityEngine.Transform tr;

    public UISprite sprIcon;

    public UILabel labValue;

    public UILabel name;

    //背景底图
    public UnityEngine.Transform Bg;

    public CombatAttributeUI(UnityEngine.Transform _tr)
    {
        tr = _tr;

        sprIcon = _tr.Find("icon").GetComponent<UISprite>();
        labValue = _tr.Find("value").GetComponent<UILabel>();
        name = _tr.Find("name").GetComponent<UILabel>();
        Bg = _tr.Find("bg").GetComponent<UnityEngine.Transform>();
    }

    public void SetPropertyValue(PropertyType _type, int _value,bool showName =true,bool showBG = true)
    {
        // The sprite is named after the enum member, so the atlas needs a sprite for each
        // PropertyType shown.
        sprIcon.spriteName = _type.ToString();
        sprIcon.MakePixelPerfect();

        labValue.text = _value.ToString();

        Utils.SetActive(name.transform,showName);
        // The name text is filled even when showName hides it.
        name.text = Utils.GetPropertyCnName(_type);

        Utils.SetActive(Bg, showBG);
    }

    public float height
    {
        get { return this.sprIcon.height; }
    }
}

public class SlaveProfitAttributeUI
{
    public UnityEngine.Transform tr;

    public UISprite sprIcon;

    public UILabel labValue;

    public UILabel name;

    public SlaveProfitAttributeUI(UnityEngine.Transform _tr)
    {
        tr = _tr;

        sprIcon = _tr.Find("icon").GetComponent<UISprite>();
        labValue = _tr.Find("value").GetComponent<UILabel>();
        name = _tr.Find("name").GetComponent<UILabel>();
    }

    public void SetSlaveProfitValue(int _profitid, int _value)
    {
        SlaveProfitData _data = LoaderManager.Instance.GetConfigData<SlaveProfitData>(_profitid);
        sprIcon.spriteName = _data.icon.ToString();

        // Only positive values get a plus sign: 5 shows "+5", 0 shows "0" and -3 shows "-3".
        if (_value > 0)
        {
            labValue.text = "+" + _value.ToString();
        }
        else
        {
            labValue.text = _value.ToString();
        }

        name.text = Utils.GetCNNameBySlaveProfitType(_profitid);
    }

    /// <summary>
    /// Reports the icon sprite's height, not the height of the whole row.
    /// </summary>
    public float height
    {
        get { return this.sprIcon.height; }
    }
}
