/*
 * Shows a progress bar for each main player property except MaxMp that has a child transform named
 * after it. Rows are built once on init, and every time the window opens their values are read
 * again from PlayerInfo's additional property and its maximum.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureAttributeWindow : MyWindow
{
    class AdventureAttributeUI
    {
        public PropertyType type;
        public Transform tr;
        public UILabel nameLab;
        public UILabel valueLab;
        public UISprite iconSpr;
        public UISlider slider;
        public UISprite foregroundSpr;

        public AdventureAttributeUI(PropertyType _type, Transform _tr)
        {
            type = _type;
            tr = _tr;

            nameLab = _tr.Find("name").GetComponent<UILabel>();
            valueLab = _tr.Find("now").GetComponent<UILabel>();
            iconSpr = _tr.Find("icon").GetComponent<UISprite>();
            slider = _tr.Find("bar").GetComponent<UISlider>();
            foregroundSpr = _tr.Find("bar/Foreground").GetComponent<UISprite>();
        }
    }

    private List<AdventureAttributeUI> mListUI = new List<AdventureAttributeUI>();

    protected override void OnInitWindow()
    {
        for (int i = 0; i < GameUtils.mainPlayerPropertys.Length; ++i)
        {
            // MaxMp never gets a row.
            if (GameUtils.mainPlayerPropertys[i] == PropertyType.MaxMp)
                continue;
            Transform tempTr = transform.Find(GameUtils.mainPlayerPropertys[i].ToString());
            // A property with no matching child is skipped without error.
            if (tempTr != null)
            {
                AdventureAttributeUI tempUI = new AdventureAttributeUI(GameUtils.mainPlayerPropertys[i], tempTr);
                mListUI.Add(tempUI);
            }
        }
    }

    protected override void OnOpenWindow()
    {
        // 刷新显示的信息
        for (int i = 0; i < mListUI.Count; ++i)
        {
            PropertyType type = mListUI[i].type;
            int now = PlayerInfo.instance.GetAdditionalProperty(type);
            int max = PlayerInfo.instance.GetMaxAdditionalProperty(type);
            mListUI[i].nameLab.text = Utils.GetPropertyCnName(type);
            // Float division gives the fill fraction: now 30 with max 120 gives 0.25.
            mListUI[i].slider.value = now / (float)max;
            // A full bar uses a different foreground sprite and shows the maximum in green;
            // otherwise the current value is green.
            if (now >= max) // 已经满了，光做特殊标注
            {
                mListUI[i].foregroundSpr.spriteName = "11111";
                mListUI[i].valueLab.text = now.ToString() + "/" + GameUtils.GetColorFormatString(max.ToString(), Color.green);
            }
            else  // 没有满，
            {
                mListUI[i].foregroundSpr.spriteName = "pingjiatiao2";
                mListUI[i].valueLab.text = GameUtils.GetColorFormatString(now.ToString(), Color.green) + "/" + max;
            }
            mListUI[i].iconSpr.spriteName = type.ToString();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AdventureAttributeWindow>();
    }

    public void OnClickTips()
    {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(863, 864);
    }
}
