/*
 * Displays one transfer destination in the scroll list, showing its TransferInfo name and
 * reporting clicks through actionClickSelect.
 */
using System;

public class TransferItemUI: BetterScrollObject
{
    public Action<TransferItemUI, TransferInfo> actionClickSelect;

    public UILabel mLabName;

    protected override void OnInit()
    {
        
    }

    public TransferInfo nowTransferInfo {
        // Casts the scroll item's Data, so the list must be filled with TransferInfo objects.
        get { return (TransferInfo)Data; }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var showData = nowTransferInfo;
        // With no data the label keeps its previous text.
        if (showData == null)
        {
            return;
        }
        mLabName.text = showData.name;
    }

    public void OnClickItem() {
        AudioSourceManager.Instance.PlaySound("click");
        if (actionClickSelect != null) {
            actionClickSelect(this, nowTransferInfo);
        }
    }
}
