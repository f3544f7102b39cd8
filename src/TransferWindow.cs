/*
 * Lets the player pick a floor to teleport to. OpenTransfer lists layers 0 through highestFloor
 * and preselects the layer of the current scene. Selecting an entry moves a marker over that item.
 * Transferring spends one of the opening item and changes the stage to the chosen layer's scene.
 * TransferInfo maps a layer number to its display name and scene name.
 */
using System.Collections.Generic;
using UnityEngine;
public class TransferInfo {
    public int layer;
    public string name{
        get {
            // Layer 0 shows a localized name; every other layer shows its number.
            if (layer == 0) {
                return LanguageManager.Instance.GetLanguage(106);
            }
            return layer.ToString();
        }
    }

    public string sceneName {
        get {
            if (layer == 0)
            {
                // Layer 0 maps to "start", layer 3 to "scene3".
                return "start";
            }
            return "scene" + layer;
        }
    }

    public TransferInfo(int _layer) {
        layer = _layer;
    }
}

public class TransferWindow : MyWindow
{
    [SerializeField]
    private BetterScrollView mScroll;       //传送选择列表
    [SerializeField]
    private Transform mTrSelect;            //选中的卡片
    ItemInfo mItemInfo;                     //道具信息
    protected TransferInfo mTransferInfo;
    protected List<TransferItemUI> mListTransferItemUI = new List<TransferItemUI>();

    protected override void OnInitWindow() {
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListTransferItemUI.Clear();
            for (int i = 0; i < _list.size; i++) {
                var ui = _list[i] as TransferItemUI;
                if (ui != null)
                {
                    ui.actionClickSelect = OnClickSelct;
                    mListTransferItemUI.Add(ui);
                }
            }
            // Defers RefreshSelect by one frame, so a selection made in OpenTransfer is drawn
            // against the items just built.
            TimerManager.StartFramer(1, TimeMode.Once, () => {
                RefreshSelect();
            });
        };
    }

     /// <summary>
    /// 打开传送界面
    /// </summary>
    /// <param name="_iteminfo"></param>
    public void OpenTransfer(ItemInfo _iteminfo) {
        mItemInfo = _iteminfo;
        var list = new List<TransferInfo>();      //创建列表
        // Inclusive bound: a highestFloor of 3 gives four entries, layers 0 to 3, so each list
        // index equals its layer.
        for (int i = 0; i <= PlayerInfo.instance.highestFloor; i++)
        {
            list.Add(new TransferInfo(i));
        }
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
        //获取到当前场景的层级
        int sceneLayer = PlayerStage.Instance.sceneLayer;
        // Scene layers of 10000 and above are divided down by integer division: 30000 and 30500
        // both become 3.
        if (sceneLayer >= 10000) {
            sceneLayer = sceneLayer / 10000;
        }
        // A layer outside the list leaves the selection unchanged.
        if (sceneLayer >= 0 && sceneLayer < list.Count) {
            SetSelectTransferInfo(list[sceneLayer]);
        }
    }
    /// <summary>
    /// 设置选择的传送点
    /// </summary>
    /// <param name="_info"></param>
    protected void SetSelectTransferInfo(TransferInfo _info) {
        // Reference comparison; TransferInfo objects are created anew on each OpenTransfer.
        if (mTransferInfo != _info) {
            mTransferInfo = _info;
            RefreshSelect();
        }
    }
    /// <summary>
    /// 刷新选择的现实UI
    /// </summary>
    protected void RefreshSelect() {
        for (int i = 0; i < mListTransferItemUI.Count; i++) {
            // The marker moves to the first item holding that exact instance; if none matches it
            // stays where it was.
            if (mListTransferItemUI[i].nowTransferInfo == mTransferInfo) {
                mTrSelect.localPosition = mListTransferItemUI[i].trans.localPosition;
                break;
            }
        }
    }

    /// <summary>
    /// 点击选择
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_info"></param>
    protected void OnClickSelct(TransferItemUI _ui, TransferInfo _info) {
        SetSelectTransferInfo(_info);
    }
    /// <summary>
    /// 点击关闭界面
    /// </summary>
    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TransferWindow>();
    }
    /// <summary>
    /// 点击传送	
    /// </summary>
    public void OnClickTransfer() {
        if (PlayerStage.Instance.player.lockThing)
        {
            GameNotice.ShowNotcie(195);
            return;
        }
        // The window closes before the selection and item checks, so it closes even when nothing
        // is transferred.
        UIManager.Instance.CloseWindow<TransferWindow>();
        if (mTransferInfo != null) {
            // The stage changes only when one item was removed.
            if (BagManager.GetInst().RemoverItemCount(mItemInfo.instatceId, 1)) {
                PlayerStage.ChangeStage(mTransferInfo.sceneName, new StageParam(0, 0));
            }
        }
    }
}
