/*
 * Describes a text widget's content, size and color, plus an optional parameter that the base
 * stores with a click callback taking an object.
 */
using System;
using UnityEngine;
/// <summary>
/// Label对应的元素
/// </summary>
public class LabelElement:WidgetElement{
    public int fontSize;    //字体大小
    public string text;      //字体内容
    public Color color=Color.white;//字体颜色
    /// <summary>
    /// Only this overload sets color; the other two leave it at the field's white default.
    /// </summary>
    public LabelElement(string _text,int _fontSize,Color _color,object _parameter = null, Action<object> _onClick = null):base(_parameter, _onClick){
        this.widgetType=labelElement;
        this.text=_text;
        this.fontSize=_fontSize;
        this.color=_color;
    }
    /// <summary>
    /// The text is white because color keeps its initializer.
    /// </summary>
    public LabelElement(string _text,int _fontSize,object _parameter = null, Action<object> _onClick = null):base(_parameter, _onClick){
        this.widgetType=labelElement;
        this.text=_text;
        this.fontSize=_fontSize;
    }
    /// <summary>
    /// fontSize is left at the int default of 0, so whatever renders this element must supply a
    /// size.
    /// </summary>
    public LabelElement(string _text, object _parameter = null, Action<object> _onClick = null) : base( _parameter, _onClick){
        this.widgetType=labelElement;
        this.text=_text;
    }

}
