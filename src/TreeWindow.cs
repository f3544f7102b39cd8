/*
 * Draws the talent tree screen. OnInitWindow matches each TreeData config to the scroll child
 * named by its id, binds that child's TreeNodeUI to the player's TreeInfo and keeps it by id.
 * Opening the window and any TreeLevel event redraw every node. The skill point label updates on
 * open and on skill point attribute changes. Reset asks for confirmation, then checks for learned
 * talents and enough money before charging and resetting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天赋界面
/// </summary>
public class TreeWindow : MyWindow
{
    [SerializeField]
    private UIScrollView mScroll;
    [SerializeField]
    private UILabel mLabCount;
    private Dictionary<int, TreeNodeUI> mDicTreeUINode = new Dictionary<int, TreeNodeUI>();

    #region  关键事件
    /// <summary>
    /// 初始化界面
    /// </summary>
    protected override void OnInitWindow() {
        //初始化界面数据
        Transform scrollTr = mScroll.transform;
        List<TreeData> listTreeData = LoaderManager.Instance.GetAllConfigData<TreeData>();
        for (int i = 0; i < listTreeData.Count; i++) {
            // Configs with no child of that name are skipped; a matching child must carry a
            // TreeNodeUI.
            Transform treeTr = scrollTr.Find(listTreeData[i].id.ToString());
            if (treeTr != null)
            {
                TreeInfo infoBase = PlayerInfo.instance.GetTreeInfo(listTreeData[i].id);
                TreeNodeUI curTreeNodeUI = treeTr.GetComponent<TreeNodeUI>();
                // Runs at window init, so each node is bound once.
                curTreeNodeUI.SetTreeInfo(infoBase);
                // Indexer assignment, so a repeated id overwrites the earlier node.
                mDicTreeUINode[listTreeData[i].id] = curTreeNodeUI;
            }
        }
        mScroll.ResetPosition();
    }
    /// <summary>
    /// 注册事件
    /// </summary>
    protected override void OnRegisterEvent()
    {
        //监听属性改变
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        RegisterEvent(GeneratorType.TreeLevel, OnTreeLevelChange);
    }
    /// <summary>
    /// 打开界面
    /// </summary>
    protected override void OnOpenWindow()
    {
        RefreshUI();
        OnRefreshSkillPoint();
    }
    /// <summary>
    /// 玩家属性改变
    /// </summary>
    /// <param name="_e"></param>
    protected void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
        {
            return;
        }
        var param = e.param2;
        PropertyName proName = param.propertyName;
        if (proName == PropertyName.SkillPoint)
        {
            OnRefreshSkillPoint();
        }
    }
    /// <summary>
    /// 天赋点信息改变
    /// </summary>
    /// <param name="_e"></param>
    protected void OnTreeLevelChange(System.EventArgs _e) {
        // Every node is redrawn, not just the changed one, because a node's lines depend on its
        // neighbours' state.
        RefreshUI();
    }

    protected void OnRefreshSkillPoint() {
        mLabCount.text = PlayerInfo.instance.skillPoint.ToString();
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    protected void RefreshUI()
    {
        foreach(var item in mDicTreeUINode.Values)
        {
            item.RefreshUI();
        }
    }
    #endregion

    #region  点击按钮
    /// <summary>
    /// 点击关闭界面
    /// </summary>
    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TreeWindow>();
    }
    /// <summary>
    /// 点击tips界面
    /// </summary>
    public void OnClickTips() {
        UIManager.Instance.OpenWindow<TipsWindow>().ShowTips(171, 172);
    }
    /// <summary>
    /// 点击重置天赋
    /// </summary>
    public void OnClickReset() {
        // The first reset uses notice 219 and costs 100; once resetTreeCount is above 0 it uses
        // 224 and costs 1000; the price is fixed when the dialog opens.
        int text = 219;
        int costmoney = 100;
        if (PlayerInfo.instance.resetTreeCount > 0)
        {
            text = 224;
            costmoney = 1000;
        }
        GameNotice.ShowConfrimWindow(text, (a)=>
        {
            // Checked inside the confirm callback: with no learned talent, notice 220 is shown and
            // nothing is charged.
            if (!PlayerInfo.instance.HasLearnTree())
            {
                GameNotice.ShowNotcie(220);
                return;
            }
            if (IapManager.GetInst().money >= costmoney)
            {
                // The count rises before charging, so the next reset is priced at 1000.
                PlayerInfo.instance.resetTreeCount++;
                IapManager.GetInst().money -= costmoney;
                PlayerInfo.instance.ReSetTree();
            }
            else
            {
                // Too little money shows notice 20 and leaves the count and tree unchanged.
                GameNotice.ShowNotcie(20);
            }
        });
    }
    #endregion

}
