/*
 * Draws one node of the talent tree. SetTreeInfo binds a TreeInfo and makes the icon clickable and
 * draggable within the scroll. RefreshUI draws the icon, level, grey overlay and line sprites from
 * that data. TreeNodeLine pairs a line sprite with the nodes whose state decides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class TreeNodeLine
{
    /// <summary>
    /// Nodes whose learnability from the owning node decides whether this line is lit.
    /// </summary>
    public List<TreeNodeUI> nodeUIs;
    public UISprite line;
}
/// <summary>
/// 天赋树相关信息
/// </summary>
public class TreeNodeUI : MonoBehaviour
{
    #region
    /// <summary>
    /// 天赋数据
    /// </summary>
    public TreeInfo treeInfo;
    /// <summary>
    /// 技能图标
    /// </summary>
    public UISprite iconSpr;
    /// <summary>
    /// 灰色显示的技能精灵
    /// </summary>
    public UISprite limitSpr;
    /// <summary>
    /// 技能等级
    /// </summary>
    public UILabel levelLab;
    /// <summary>
    /// 连线相关
    /// </summary>
    public List<TreeNodeLine> lineList;
    /// <summary>
    /// Lines coloured only by this node's own unlocked state, unlike the lines in lineList.
    /// </summary>
    public List<UISprite> lines;
    #endregion

    /// <summary>
    /// 设置天赋数据
    /// </summary>
    /// <param name="_data"></param>
    public void SetTreeInfo(TreeInfo _data) {
        this.treeInfo = _data;
        //增加boxcollider
        var boxCollider = iconSpr.gameObject.AddComponent<BoxCollider>();
        // The collider matches the icon's pixel size, with a depth of 1.
        boxCollider.size = new Vector3(iconSpr.width, iconSpr.height, 1);
        iconSpr.gameObject.AddComponent<UIDragScrollView>();
        UIEventListener.Get(iconSpr.gameObject).onClick = OnClickTree;
    }

    public void RefreshUI() {
        if (treeInfo == null)
        {
            return;
        }
        iconSpr.spriteName = treeInfo.icon;
        if (treeInfo.hasOpen)
        {
            //已经解锁
            //显示等级
            Utils.SetActive(levelLab.transform, true);
            levelLab.text = treeInfo.level.ToString();
            Utils.SetActive(limitSpr, false);
            // Unlocked nodes use "xian1" for their lines, locked ones "xian2".
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].spriteName = "xian1";
            }
        }
        else
        {
            Utils.SetActive(levelLab.transform, false);
            //激活灰色
            Utils.SetActive(limitSpr, true);
            limitSpr.spriteName = treeInfo.icon;
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].spriteName = "xian2";
            }
        }
        //刷新底下的线
        for (int i = 0; i < lineList.Count; i++)
        {
            bool hasOpen = false;
            for(int j = 0; j < lineList[i].nodeUIs.Count; j++)
            {
                // A line lights when this node has a level above 0 and at least one linked node
                // reports IsCanLearn for it; the search stops at the first match.
                if (treeInfo.level > 0 && lineList[i].nodeUIs[j].treeInfo.IsCanLearn(treeInfo))
                {
                    hasOpen = true;
                    break;
                }
            }
            lineList[i].line.spriteName = hasOpen ? "xian1" : "xian2";
        }
    }
    /// <summary>
    /// 点击天赋
    /// </summary>
    /// <param name="_go"></param>
    public void OnClickTree(GameObject _go) {
        // Passes treeInfo as the window parameter that TreeTipsWindow reads in OnSetWndParamList.
        UIManager.Instance.OpenWindowByParam<TreeTipsWindow>(treeInfo);
    }
}
