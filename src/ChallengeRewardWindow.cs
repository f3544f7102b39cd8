/*
 * Shows the bonuses earned so far in the challenge dungeon: one row per property in
 * ChallengeLevelManger.awardProperty, plus a bonus in item-buff rounds. PropertySimpleUI wraps one
 * row prefab. Rows are created only when needed, reused on later openings, and hidden when there
 * are more rows than properties.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 挑战地牢奖励
/// </summary>
public class PropertySimpleUI
{
    public Transform tr;
    protected UISprite mSprIcon;
    protected UILabel mLabName;
    protected UILabel mLabValue;

    /// <summary>
    /// The row must have children named icon, name and value.
    /// </summary>
    public PropertySimpleUI(Transform _tr)
    {
        this.tr = _tr;
        mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabValue = _tr.Find("value").GetComponent<UILabel>();
    }

    public void SetProperty(PropertyType _type, int _value)
    {
        mSprIcon.spriteName = _type.ToString();
        mLabName.text = Utils.GetPropertyCnName(_type);
        mLabValue.text = "+" + GameUtils.GetShowPropertyValue(_type, _value);
    }
}
public class ChallengeRewardWindow : MyWindow
{
    [SerializeField]
    private UIGrid mGrid;
    [SerializeField]
    private Transform mTrEmpety;
    [SerializeField]
    private UILabel mLabItemBuff;

    private List<PropertySimpleUI> mListPropertyAddUI = new List<PropertySimpleUI>();

    protected override void OnOpenWindow()
    {
        RefreshProperty();
        // The bonus is the passed floor count times the round parameter: 3 floors with a parameter
        // of 2 show "+6".
        mLabItemBuff.text = "+" + (ChallengeLevelManger.GetInst().passFloorCount * GameParamData.Instance.challengeBuffAddRound);
    }

    protected void RefreshProperty()
    {
        AttributeProtectSet set = ChallengeLevelManger.GetInst().awardProperty;
        // An empty set shows the empty marker and hides every row without repositioning the grid.
        if(set.Count() == 0)
        {
            Utils.SetActive(mTrEmpety, true);
            for (int i = 0; i < mListPropertyAddUI.Count; i++)
            {
                Utils.SetActive(mListPropertyAddUI[i].tr, false);
            }
        }
        else
        {
            Utils.SetActive(mTrEmpety, false);
            int index = 0;
            foreach (var item in set)
            {
                PropertySimpleUI ui = null;
                // Rows are reused by position; a new prefab is only created beyond the cached
                // count, and it is kept for later openings.
                if(index < mListPropertyAddUI.Count)
                {
                    ui = mListPropertyAddUI[index];
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("PropertySimpleUI");
                    Utils.SetTransParent(go, mGrid.transform);
                    ui = new PropertySimpleUI(go.transform);
                    mListPropertyAddUI.Add(ui);
                }

                index++;
                Utils.SetActive(ui.tr, true);
                // The set's integer key is cast to PropertyType for the icon, name and value
                // format.
                ui.SetProperty((PropertyType)item.Key, item.Value);
            }
            // Hides rows left over from a larger set: with 5 cached rows and 3 properties, rows 3
            // and 4 are hidden.
            for (int i = index; i < mListPropertyAddUI.Count; i++)
            {
                Utils.SetActive(mListPropertyAddUI[i].tr, false);
            }
            // Repositioning after the visibility changes makes the grid lay out only the visible
            // rows.
            mGrid.Reposition();
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChallengeRewardWindow>();
    }
}
