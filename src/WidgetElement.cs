using System;
/// <summary>
/// 图文混排元素基类: UIGroup lays its elements out by widgetType.
/// </summary>
public class WidgetElement{
    public const int labelElement = 0;  //文字
    public const int spriteElement = 1; //图片
    public const int gifElement = 2;    //动图
    public int widgetType;
    public object parameter;            //点击时回传的参数
    public Action<object> onClick;      //点击回调, null时不可点击
    public WidgetElement(object _parameter, Action<object> _onClick){
        this.parameter = _parameter;
        this.onClick = _onClick;
    }
}
