/*
 * Two small helpers that wrap child transforms of a UI prefab. PropertyUI finds its icon, value
 * and title children by name and fills them from a PropertyType and a raw value, using the
 * PropertyNameData config looked up by the type's name. It opens a text tip for that type when the
 * icon is clicked. SlaveOpBtn labels a button with the text for an operation type, greys it when
 * disabled, and reports the stored type to actionClickOp on click.
 */
using System;
using UnityEngine;

public class PropertyUI
{
    public UISprite mSprIcon;
    public UILabel mLabValue;
    public UILabel mLabTitle;
    public PropertyType pType;

    public PropertyUI(Transform _tr)
    {
        // Expects children named icon, value and title under _tr, and the icon receives the click
        // handler.
        this.mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        this.mLabValue = _tr.Find("value").GetComponent<UILabel>();
        this.mLabTitle = _tr.Find("title").GetComponent<UILabel>();
        UIEventListener.Get(this.mSprIcon.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickTips);
    }

    public void SetProperty(PropertyType _type, int _value)
    {
        this.pType = _type;
        // The sprite name is the enum member's name, so each PropertyType needs a sprite with a
        // matching name.
        this.mSprIcon.spriteName = _type.ToString();
        PropertyNameData stringConfigData = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_type.ToString());
        if (stringConfigData != null)
        {
            if (this.mLabTitle != null)
            {
                this.mLabTitle.text = LanguageManager.Instance.GetLanguage(stringConfigData.nameLid);
            }
            // The raw value is divided by perRate using integer division, and a perRate below 1 is
            // treated as 1. For example, 1234 with perRate 100 shows 12.
            int num = Mathf.Max(1, stringConfigData.perRate);
            this.mLabValue.text = (_value / num).ToString();
            this.mLabValue.color = GameUtils.GetPropertyTypeColor(_type);
        }
    }

    protected void OnClickTips(GameObject _go)
    {
        PropertyNameData propertyNameData = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(this.pType.ToString());
        if (propertyNameData != null)
        {
            // The tip uses the type most recently given to SetProperty.
            UIManager.Instance.OpenWindow<TextWindow>(false).ShowTips(propertyNameData.desLid);
        }
    }
}

public class SlaveOpBtn
{
    public Transform tran;
    public SlaveOpType type;
    protected UILabel mLabName;

    public Action<SlaveOpType> actionClickOp;

    public SlaveOpBtn(Transform _tr)
    {
        this.tran = _tr;
        this.mLabName = _tr.Find("name").GetComponent<UILabel>();
        UIEventListener.Get(_tr.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickOp);
    }

    public void SetOpType(SlaveOpType _type, bool _enable = true)
    {
        this.type = _type;
        // The label is set only when the enum's integer value is a valid index into slaveOpStr;
        // otherwise the previous text stays.
        if (GameUtils.slaveOpStr != null && (int)_type < GameUtils.slaveOpStr.Length)
        {
            this.mLabName.text = GameUtils.slaveOpStr[(int)_type];
        }
        // Greying is applied whether or not the label text changed.
        Utils.SetGrey(this.tran, !_enable);
    }

    protected void OnClickOp(GameObject _go)
    {
        if (this.actionClickOp != null)
        {
            this.actionClickOp(this.type);
        }
    }
}
