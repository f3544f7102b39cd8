/*
 * Describes an image by sprite name, with an optional size, a parameter and a click callback
 * passed to the base.
 */
using System;
/// <summary>
/// 图片element
/// </summary>
public class SpriteElement:WidgetElement{
    public int width;
    public int height;
    public string spriteName;
    /// <summary>
    /// width and height stay 0 with this overload.
    /// </summary>
    public SpriteElement(string _spriteName,object _parameter = null, Action<object> _onClick = null):base(_parameter, _onClick){
        this.widgetType=spriteElement;
        spriteName=_spriteName;
    }
    /// <summary>
    /// Sets an explicit display size in addition to the sprite name.
    /// </summary>
    public SpriteElement(string _spriteName,int _width,int _height, object _parameter = null, Action<object> _onClick = null):base( _parameter, _onClick){
        this.widgetType=spriteElement;
        spriteName=_spriteName;
        width = _width;
        height = _height;
    }
}
