/*
 * Fills a summary window each time it opens: a row per weapon type showing its proficiency, and a
 * scroll list of the player's total attribute values. Proficiency rows are kept in mListProUI
 * across openings. Earlier rows are reused, new ones are loaded only when the list grows, and
 * leftover rows are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAllPropertyWindow : MyWindow
{

    [SerializeField]
    private BetterScrollView mScrollView;

    [SerializeField]
    private UIGrid mGrid;

    [SerializeField]
    private UISprite mSprIcon;
    /// <summary>
    /// Wrappers created on earlier openings; index i maps to the i-th entry of weaponTypeList.
    /// </summary>
    private List<ProficiencyNodeUI> mListProUI = new List<ProficiencyNodeUI>();

    protected override void OnOpenWindow()
    {
        mSprIcon.spriteName = "player" + PlayerInfo.instance.heroID;
        var listType = PlayerInfo.instance.weaponTypeList;
        if (listType != null)
        {
            for (int i = 0; i < listType.Count; ++i)
            {
                var type = (WeaponType) listType[i];
                ProficiencyNodeUI ui = null;
                if (i < mListProUI.Count)
                {
                    ui = mListProUI[i];
                    Utils.SetActive(ui.tr, true);
                }
                else
                {
                    var go = LoaderManager.Instance.GetUIPrefab("ProficiencyNodeUI", true);
                    if (go != null)
                    {
                        Utils.SetTransParent(go, mGrid.transform);
                        ui = new ProficiencyNodeUI(go.transform);
                        mListProUI.Add(ui);
                    }
                }
                ui.SetWeaponType(type);
            }
            // Hides rows beyond the current count, e.g. three rows from an earlier opening with
            // two types now leaves the third row hidden.
            for (int i = listType.Count; i < mListProUI.Count; ++i)
            {
                Utils.SetActive(mListProUI[i].tr, false);
            }
            mGrid.Reposition();
        }
        var _list = new List<AttributeInfo>();
        foreach (var type in GameUtils.showPropertyList)
        {
            var atr = new AttributeInfo();
            atr.type = type;
            // PropertyPart.all gives the total value rather than only the base part.
            atr.value = PlayerInfo.instance.GetProperty(type, PropertyPart.all);
            _list.Add(atr);
        }
        mScrollView.ClearData();
        mScrollView.AddItemList(_list);
        mScrollView.ResetPosition();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PlayerAllPropertyWindow>();
    }  
    public void OnClickAdventureAttribute()
    {
        UIManager.Instance.OpenWindow<AdventureAttributeWindow>();
    }
}
