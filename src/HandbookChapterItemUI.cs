/*
 * Represents one handbook chapter header with a collapsible grid of node items. The IsGridActived
 * setter shows or hides the grid and swaps the header button sprite. The show button reports the
 * chapter's index to the owner through mActionOnClickShowBtn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HandbookChapterItemUI : MonoBehaviour
{
    public Action<int, bool> mActionOnClickShowBtn;
    public Action<HandbookNodeItemUI,HandbookInfo> mActionOnClickNodeItemUI;
    public List<HandbookInfo> allHandbooks = new List<HandbookInfo>();
    public List<HandbookNodeItemUI> allHandbookNodeUIs = new List<HandbookNodeItemUI>();

    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UISprite mSprBtnIcon;
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UIGif mGifNewEffect;

    private bool isGridActived = false;
    public bool IsGridActived
    {
        get { return isGridActived; }
        // Setting this property also updates the grid visibility and the button sprite
        // ("achiveBtnLight" when open), so always set it here and not through the field.
        set
        {
            isGridActived = value;
            Utils.SetActive(grid.transform, isGridActived);

            mSprBtnIcon.spriteName = value ? "achiveBtnLight" : "achiveBtnNormal";
        }
    }

    public void RefreshData(int _idx, List<HandbookInfo> _infos)
    {
    }

    public void OnClickShowBtn()
    {
        if (mActionOnClickShowBtn != null)
        {
            // The chapter index comes from the GameObject's name, which must be an integer string,
            // or int.Parse throws a FormatException. The second argument is always false.
            mActionOnClickShowBtn(int.Parse(this.name), false);
        }
    }
}
