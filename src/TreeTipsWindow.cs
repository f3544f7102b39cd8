/*
 * Shows a talent's detail popup, opened with a TreeInfo parameter. One panel shows the current
 * level and the other the next level, along with the cost and the prerequisite. Learning spends
 * skill points, raises the level and plays an effect. TreeTipsNode binds a panel's child widgets
 * by fixed names. The window redraws on TreeLevel events for the same talent.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeTipsNode {
    public Transform tr;
    public UISprite iconSpr;
    public UILabel nameLab;
    public UILabel levelLab;
    public UILabel desLab;
    public TreeTipsNode(Transform _tr) {
        tr = _tr;
        // Requires children named icon, name, level and des; a missing one makes GetComponent
        // throw.
        iconSpr = _tr.Find("icon").GetComponent<UISprite>();
        nameLab = _tr.Find("name").GetComponent<UILabel>();
        levelLab = _tr.Find("level").GetComponent<UILabel>();
        desLab = _tr.Find("des").GetComponent<UILabel>();
    }
}

/// <summary>
/// 天赋提示界面
/// </summary>
public class TreeTipsWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabName;         //名称
    [SerializeField]
    private Transform mTrNow;         //当前ui
    [SerializeField]
    private Transform mTrNext;        //下一级ui
    [SerializeField]
    private UILabel mLabCondition;    //前置条件
    [SerializeField]
    private UILabel mLabCost;         //花费
    [SerializeField]
    private UIButton mBtnLearn;       //学习ui

    TreeTipsNode mNowUI;
    TreeTipsNode mNextUI;

    TreeInfo mTreeInfo;
    protected UIEffect mUIEffect;
	protected GameObject mGoEffect;
    protected override void OnInitWindow()
    {
        mNowUI = new TreeTipsNode(mTrNow);
        mNextUI = new TreeTipsNode(mTrNext);
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a TreeInfo; anything else leaves mTreeInfo null, and
        // OnOpenWindow then reads its name.
        mTreeInfo = _params[0] as TreeInfo;
    }
    /// <summary>
    /// 注册事件
    /// </summary>
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.TreeLevel, OnTreeLevelChange);
    }
    protected override void OnOpenWindow()
    {
        mLabName.text = mTreeInfo.name;
        RefreshUI();
    }
    /// <summary>
    /// 天赋点信息改变
    /// </summary>
    /// <param name="_e"></param>
    protected void OnTreeLevelChange(System.EventArgs _e) {
        // Only events carrying this exact TreeInfo redraw the popup.
        if ((_e as EventArgs<TreeInfo>).param1 == mTreeInfo) {
            RefreshUI();
        }
    }
    #region  刷新ui
    /// <summary>
    /// 刷新显示
    /// </summary>
    protected void RefreshUI() {
        //刷新基础信息
        mNowUI.nameLab.text = mTreeInfo.name;
        mNextUI.nameLab.text = mTreeInfo.name;
        // At level 0 the current panel is blanked and its name moves down to y -132; with details
        // shown it sits at -88.
        if (mTreeInfo.level == 0)
        {
            Utils.SetActive(mNowUI.iconSpr, false);
            mNowUI.levelLab.text = "";
            mNowUI.desLab.text = "";
            Utils.SetLocalPositionY(mNowUI.nameLab.transform, -132);
        }
        else
        {
            Utils.SetActive(mNowUI.iconSpr, true);
            mNowUI.iconSpr.spriteName = mTreeInfo.icon;
            mNowUI.levelLab.text = "Lv." + mTreeInfo.level;
            mNowUI.desLab.text = mTreeInfo.des;
            Utils.SetLocalPositionY(mNowUI.nameLab.transform, -88);
        }
        //刷新下级相关
        if (mTreeInfo.isMaxLevel) {
            Utils.SetActive(mNextUI.iconSpr, false);
            mNextUI.levelLab.text = "";
            mNextUI.desLab.text = "";
            mLabCost.text = "--";
            mLabCondition.text = LanguageManager.Instance.GetLanguage(170, "--");
            Utils.SetLocalPositionY(mNextUI.nameLab.transform, -132);
            mBtnLearn.SetGrey(true);
        }
        else
        {
            Utils.SetActive(mNextUI.iconSpr, true);
            mNextUI.iconSpr.spriteName = mTreeInfo.icon;
            mNextUI.levelLab.text = "Lv." + (mTreeInfo.level+1);
            mNextUI.desLab.text = mTreeInfo.nextDes;
            // Shown as cost over owned points, such as "3/5", and red when the cost exceeds the
            // points.
            mLabCost.text = mTreeInfo.costPoint + "/" + PlayerInfo.instance.skillPoint;
            mLabCost.color = mTreeInfo.costPoint <= PlayerInfo.instance.skillPoint ? Color.white : Color.red;
            mLabCondition.text = LanguageManager.Instance.GetLanguage(170, mTreeInfo.conditionStr);
            Utils.SetLocalPositionY(mNextUI.nameLab.transform, -88);
            mBtnLearn.SetGrey(false);
        }
    }
    #endregion
    
    #region  点击按钮
    /// <summary>
    /// 点击学习
    /// </summary>
    public void OnClickLearn() {
        // Checks run in order (max level, prerequisite, points), and each early return leaves
        // points and level untouched.
        if (mTreeInfo.isMaxLevel)
        {
            return;
        }
        if (!mTreeInfo.canLearn)
        {
            //前置条件不满足
            GameNotice.ShowNotcie(214);
            return;
        }
        if (mTreeInfo.costPoint > PlayerInfo.instance.skillPoint)
        {
            //没有足够的天赋点
            GameNotice.ShowNotcie(213);
            return;
        }
        //扣除天赋点
        PlayerInfo.instance.skillPoint -= mTreeInfo.costPoint;
        //增加一级
        mTreeInfo.level += 1;
        AudioSourceManager.Instance.PlaySound("growsuccess");

		// The effect holder is created once under the current icon and reused on later learns, as
		// is mUIEffect.
		if(mGoEffect == null){
		  mGoEffect = new GameObject("effect");
		  Utils.SetTransParent(mGoEffect, mNowUI.iconSpr.transform);
		}
		if(mUIEffect == null){
			mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
		}
		GameUtils.ShowUIEffect(null, mUIEffect, "Effect/Ui/eff_UI020");
        //如果是修行天赋需要改变次数
        if(mTreeInfo.configId == 25)
        {
            PlayerInfo.instance.aoCombatCount = PlayerInfo.instance.maxDayAotoCombatCount;
        }
    }
    /// <summary>
    /// 点击关闭
    /// </summary>
    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TreeTipsWindow>();
    }
    #endregion

}
