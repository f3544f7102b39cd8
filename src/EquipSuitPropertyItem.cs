/// <summary>
/// Shows one suit effect line. A null suit hides the row; otherwise it shows the text and a
/// quality-based tips sprite, greyed until nowCount reaches the effect's needCount. Clicking the
/// sprite opens the suit window.
/// </summary>
public class EquipSuitPropertyItem {
    public UnityEngine.Transform tr;
    public UILabel mLabDes;
    public UISprite mSprTips;

    public EquipSuitInfo equipSuitInfo;

    public EquipSuitPropertyItem(UnityEngine.Transform _tr)
    {
        tr = _tr;
        mLabDes = tr.Find("des").GetComponent<UILabel>();
        mSprTips = tr.Find("tips").GetComponent<UISprite>();

        UIEventListener.Get(mSprTips.gameObject).onClick = OnClickSuitPropertyItem;
    }

    public void SetEquipSuitInfo(EquipSuitInfo _suit, EquipSuitEffectInfo _effect)
    {
        equipSuitInfo = _suit;
        if (equipSuitInfo == null)
        {
            Utils.SetActive(tr, false);
            return;
        }
        Utils.SetActive(tr, true);
        mLabDes.text = _effect.GetDes();
        mSprTips.spriteName = "suit" + (int)_suit.quality;

        // The effect is active once nowCount reaches needCount: 4 of 4 shows white and 3 of 4
        // shows grey.
        if(_suit.nowCount >= _effect.needCount)
        {
            mLabDes.color = UnityEngine.Color.white;
            mSprTips.SetGrey(false);
        }
        else
        {
            mLabDes.color = UnityEngine.Color.gray;
            mSprTips.SetGrey(true);
        }
    }

    public int height
    {
        // Label height plus 4 units of spacing.
        get { return mLabDes.height + 4; }
    }

    protected void OnClickSuitPropertyItem(UnityEngine.GameObject _go)
    {
        UIManager.Instance.OpenWindow<EquipSuitWindow>().SetSuit(equipSuitInfo);
    }
}
