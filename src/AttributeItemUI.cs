/*
 * A list cell that shows one attribute's icon, its localized title and its value scaled by the
 * property's perRate; tapping the cell opens the property's description text.
 */
using UnityEngine;

public class AttributeItemUI : BetterScrollObject
{
    protected override void OnInit()
    {
        // Clicks on the whole cell are routed to OnClickTips.
        UIEventListener.Get(gameObject).onClick = OnClickTips;
    }

    public UISprite mSprIcon;
    public UILabel mLabValue;
    public UILabel mLabTitle;

    public AttributeInfo CurData
    {
        get
        {
            if (Data != null)
                return Data as AttributeInfo;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshAttribute();
    }

    public void RefreshAttribute()
    {

        AttributeInfo curData = CurData;
        if (curData != null)
        {
            mSprIcon.spriteName = curData.type.ToString();
            mSprIcon.MakePixelPerfect();

            PropertyNameData temp = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(curData.type.ToString());
            // Without a PropertyNameData config for the type, only the icon is updated.
            if (temp != null)
            {
                // The title label is optional on this prefab.
                if (mLabTitle != null)
                {
                    mLabTitle.text = LanguageManager.Instance.GetLanguage(temp.nameLid);
                }
                // perRate is raised to at least 1 so zero or negative rates do not divide: 250
                // with perRate 100 shows 2, with perRate 0 it shows 250.
                int perRate = Mathf.Max(1, temp.perRate);
                mLabValue.text = (curData.value / perRate).ToString();
                mLabValue.color = GameUtils.GetPropertyTypeColor(curData.type);
            }
        }
    }

    protected void OnClickTips(GameObject _go)
    {
        AttributeInfo curData = CurData;
        if (curData != null)
        {
            PropertyNameData temp = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(curData.type.ToString());
            if (temp != null)
            {
                UIManager.Instance.OpenWindow<TextWindow>().ShowTips(temp.desLid);
            }
        }
    }

}
