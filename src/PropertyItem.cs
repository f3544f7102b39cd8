/// <summary>
/// Creates one property row from a UI prefab and fills it with an icon named after the
/// PropertyType, an optional name and a value. The two-value RefreshProperty shows a single value
/// or a range. SetUpProperty adds an upgrade target. The four-argument RefreshProperty adds a
/// coloured delta and lays the row out horizontally. Values pass through Utils.GetPropertyValue
/// before display, ShowEffect builds its UIEffect lazily, and Show toggles the whole row.
/// </summary>
public class PropertyItem
{
    private UISprite icon;
    public UILabel value;
    private UILabel name;
    private UISprite arrows;
    private UILabel changevalue;
    public UISprite lockSpr;

    private UnityEngine.Transform tran;
    private UnityEngine.Transform effect;

    public PropertyType nowPropertyType;

    private int wideSpace = 30;

    private UIEffect mUIEffect;

    public PropertyItem(UnityEngine.Transform _tr, int _idx = 1)
    {
        // The prefab is chosen by index, so _idx 2 loads "Property2", and it is parented under
        // _tr.
        UnityEngine.GameObject uiprefab = LoaderManager.Instance.GetUIPrefab("Property" + _idx.ToString(), true);
        tran = uiprefab.transform;
        Utils.SetTransParent(tran, _tr);

        icon = tran.Find("Icon").GetComponent<UISprite>();

        value = tran.Find("Value").GetComponent<UILabel>();
        // Name, arrows, up-value and lock are looked up with GetUIWidget, and name and lockSpr are
        // null-checked before use. SetUpProperty and the four-argument RefreshProperty use arrows
        // and changevalue directly, so they need prefabs that have both.
        name = Utils.GetUIWidget<UILabel>(tran, "Name");
        arrows = Utils.GetUIWidget<UISprite>(tran, "Arrows");
        changevalue = Utils.GetUIWidget<UILabel>(tran, "UPValue");
        lockSpr = Utils.GetUIWidget<UISprite>(tran, "lock");
        if(lockSpr != null)
        {
            Utils.SetActive(lockSpr, false);
        }
        effect = tran.Find("effect");
    }

    public void RefreshProperty(PropertyType _type, int _from, int _to = 0)
    {
        nowPropertyType = _type;
        icon.spriteName = _type.ToString();
        icon.MakePixelPerfect();
        if (name != null)
        {
            name.text = Utils.GetPropertyCnName(_type);
        }
        // A _to of 0 means a single value. Any other _to shows both converted values joined by " ~
        // ", so a range ending at 0 shows as the single value.
        if (_to == 0)
        {
            value.text = Utils.GetPropertyValue(_type, _from).ToString();
        }
        else
        {
            value.text = Utils.GetPropertyValue(_type, _from).ToString() + " ~ " + Utils.GetPropertyValue(_type, _to);
        }
    }

    public void SetUpProperty(PropertyType _type, int _from, int _to)
    {
        nowPropertyType = _type;
        icon.spriteName = _type.ToString();
        icon.MakePixelPerfect();
        if (name != null)
        {
            name.text = Utils.GetPropertyCnName(_type);
        }
        value.text = Utils.GetPropertyValue(_type, _from).ToString();
        // The arrow and target appear only for an increase; an equal or lower target clears them.
        if (_to > _from)
        {
            Utils.SetActive(arrows, true);
            changevalue.text = Utils.GetPropertyValue(_type, _to).ToString();
        }
        else
        {
            Utils.SetActive(arrows, false);
            changevalue.text = "";
        }
    }

    public void ShowEffect(string _path)
    {
        if (effect != null)
        {
            {
                if (mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(effect.gameObject, 100);
                }
                GameUtils.ShowUIEffect(null, mUIEffect, _path);
            }
        }
    }

    public void RefreshProperty(PropertyType _type, int _value, int _deltaValue,bool showName)
    {
        nowPropertyType = _type;
        icon.spriteName = _type.ToString();
        icon.MakePixelPerfect();
        if (name != null)
        {
            Utils.SetActive(name.transform, showName);
            name.text = Utils.GetPropertyCnName(_type);
        }
        value.text = Utils.GetPropertyValue(_type, _value).ToString();
        // A positive delta shows in green with sprite "shang", a negative one in red with "xia",
        // and zero hides both.
        if (_deltaValue > 0)
        {
            arrows.gameObject.SetActive(true);
            changevalue.gameObject.SetActive(true);
            changevalue.color = UnityEngine.Color.green;
            changevalue.text = Utils.GetPropertyValue(_type, _deltaValue).ToString();
            arrows.spriteName = "shang";
        }
        else if (_deltaValue < 0)
        {
            arrows.gameObject.SetActive(true);
            changevalue.gameObject.SetActive(true);
            changevalue.color = UnityEngine.Color.red;
            changevalue.text = Utils.GetPropertyValue(_type, _deltaValue).ToString();
            arrows.spriteName = "xia";
        }
        else
        {
            arrows.gameObject.SetActive(false);
            changevalue.gameObject.SetActive(false);
        }
        // The value starts wideSpace (30) past the icon, plus the name width, which is added even
        // when showName hides the label. Icon x 0 and name width 60 put the value at 90; a value
        // width of 40 then puts the arrows at 140 and the delta at 150.
        float posX = icon.transform.localPosition.x + wideSpace;
        if(name != null)
        {
            posX += name.width;
        }
        Utils.SetLocalPositionX(value.transform, posX);
        Utils.SetLocalPositionX(arrows.transform, value.transform.localPosition.x + value.width + 10);
        Utils.SetLocalPositionX(changevalue.transform, arrows.transform.localPosition.x + 10);
    }
    public void Show(bool _show)
    {
        if(tran != null)
        {
            Utils.SetActive(tran, _show);
        }
    }
}
