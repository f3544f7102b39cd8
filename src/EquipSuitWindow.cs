/*
 * Shows one equipment suit: its name and one description row per suit tier, with the tier that
 * matches the current piece count highlighted. OnInitWindow wraps the template row mStGo as the
 * first pooled row and records the background's starting height. SetSuit then reuses or clones
 * rows, hides any extras, grows the background and shifts the root by the height the added rows
 * take up.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipSuitWindow : MyWindow
{
    [SerializeField]
    private Transform mTrRoot;

    [SerializeField]
    private UISprite mSprBk;

    [SerializeField]
    private UILabel mLabName;

    [SerializeField]
    private GameObject mStGo;

    [SerializeField]
    private UIGrid mGrid;

    List<EquipSuitDesUI> mListEquipSuitDesUI = new List<EquipSuitDesUI>();

    private float mInitBkHeight;

    protected override void OnInitWindow()
    {
        var suitui = new EquipSuitDesUI(mStGo.transform);

        this.mListEquipSuitDesUI.Add(suitui);

        this.mInitBkHeight = this.mSprBk.height;
    }

    public void SetSuit(EquipSuitInfo _suitinfo)
    {
        mLabName.text = _suitinfo.showName;
        EquipSuitDesUI ui = null;
        // At least tier 1 is always highlighted, so a nowCount of 0 or 1 both colour row 1 green.
        int temp = Mathf.Max(1, _suitinfo.nowCount);
        for (int i = 0; i < _suitinfo.suitCount; i++)
        {
            if (i < mListEquipSuitDesUI.Count)
            {
                ui = mListEquipSuitDesUI[i];
                Utils.SetActive(ui.tr, true);
            }
            else
            {
                // Clones are parented under mGrid and kept in the pool, so later calls reuse them
                // instead of cloning again.
                GameObject go = GameObject.Instantiate(mStGo);
                Utils.SetTransParent(go, this.mGrid.gameObject);
                ui = new EquipSuitDesUI(go.transform);
                mListEquipSuitDesUI.Add(ui);
            }

            ui.desLab.text = LanguageManager.Instance.GetLanguage(112, (i + 1).ToString()) + "   " + _suitinfo.GetDesStr(i + 1);
            ui.desLab.color = (i + 1) == temp ? Color.green : Color.white;
        }

        for (int i = _suitinfo.suitCount; i < mListEquipSuitDesUI.Count; i++)
        {
            Utils.SetActive(mListEquipSuitDesUI[i].tr, false);
        }

        this.mGrid.Reposition();

        // Each row after the first adds one cellHeight: suitCount 3 with cellHeight 40 gives 80,
        // so the background becomes its initial height plus 80 and the root moves up by 80.
        var offsetY = (_suitinfo.suitCount - 1) * this.mGrid.cellHeight;

        this.mSprBk.height = (int)(offsetY + this.mInitBkHeight);

        Utils.SetLocalPositionY(mTrRoot, offsetY);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipSuitWindow>();
    }
}
