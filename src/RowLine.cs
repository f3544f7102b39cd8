/*
 * Places UIWidgets in one horizontal row of fixed width. AddWidget sets each widget's x from the
 * width already used and tracks the tallest height. ResetHeight then sets every y from that
 * height, so it should run after the last AddWidget.
 */
using System.Collections.Generic;
using UnityEngine;
public class RowLine{
    private int mLineHeight;
    public int lineHeight{
         get{
            return mLineHeight;
        }
    }
    //记录该行内物体累加高度
    private int lineY;
    /// <summary>
    /// Width already used, including spacing; after one 100-wide widget in a 300 region with
    /// spacing 10 it is 110.
    /// </summary>
    public int lineWidth{
        get{
            return mRegionWidth - mLineSurplus;
        }
    }
    private int mLineSurplus;
    public int lineSurplus{
        get{
            return mLineSurplus;
        }
    }
    private int mRegionWidth;
    private int mSpacingX;
    private List<UIWidget> lineWidget=new List<UIWidget>();
    public RowLine(int _regionWidth, int _spacingX){
        mLineSurplus = _regionWidth;
        mRegionWidth = _regionWidth;
        mSpacingX = _spacingX;
    }
    /// <summary>
    /// 加入物体
    /// </summary>
    public void AddWidget(UIWidget _widget){
        lineWidget.Add(_widget);
        if(_widget.height > lineHeight){
            mLineHeight = _widget.height;
        }
        //设置X坐标
        var tempPos = _widget.transform.localPosition;
        tempPos.x = (mRegionWidth - mLineSurplus);
        _widget.transform.localPosition = tempPos;
        mLineSurplus = Mathf.Max(lineSurplus - _widget.width - (lineWidget.Count > 0 ? mSpacingX : 0), 0);
    }
    /// <summary>
    /// 重设物体高度
    /// </summary>
    public void ResetHeight(int _lineY){
        lineY = _lineY;
        for(int i =0;i<lineWidget.Count;i++){
            var tempPos =lineWidget[i].transform.localPosition;
            tempPos.y = lineY - (lineHeight - lineWidget[i].height);
            lineWidget[i].transform.localPosition = tempPos;
        }
    }
}
