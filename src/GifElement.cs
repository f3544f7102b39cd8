/*
 * Describes an animated image cut from one sprite sheet into horCount by verCount frames, shown at
 * width by height and stepped every time seconds under wrapMode; it passes no parameter or click
 * callback to its base.
 */
using UnityEngine;
/// <summary>
/// Gif对应的元素
/// </summary>
public class GifElement:WidgetElement{
    public int width;//预览宽度
    public int height;//预览高度
    public int horCount;//水平切片数量
    public int verCount;//垂直切片数量
    public string spriteName;//图片名称
    public float time;//切换等待时间
     public WrapMode wrapMode;
    /// <summary>
    /// The base gets null for both arguments, so this element never carries a click handler; if
    /// omitted, the wrap mode defaults to Loop and the frame delay to 0.2 seconds.
    /// </summary>
    public GifElement(string _spriteName,int _width, int _height,int _horCount,int _verCount,WrapMode _wrapMode= WrapMode.Loop, float _time = 0.2f):base(null, null){
        this.widgetType = gifElement;
        this.spriteName = _spriteName;
        this.horCount = _horCount;
        this.verCount = _verCount;
        this.width = _width;
        this.height = _height;
        this.time = _time;
        this.wrapMode = _wrapMode;
    }
}
