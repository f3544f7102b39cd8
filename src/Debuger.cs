using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 日志输出：按 DebugerLayer 过滤（debugerMask 第 n 位对应第 n 层，-1 全开），
/// 经 UnityEngine.Debug 打印，OpenWrite 打开后同时写入日志文件。
/// </summary>
public class Debuger
{
    public static int debugerMask = -1;

    static StreamWriter mWriter;

    static readonly string[] mColors = { "#ffffff", "#ff0000", "#00ff00", "#0000ff", "#ffff00" };

    public static void Log(object _msg, DebugColor _color = DebugColor.White, DebugerLayer _layer = DebugerLayer.Default)
    {
        if (IsOpen(_layer))
            Print(LogType.Log, _msg, mColors[(int)_color]);
    }

    public static void Log(object _msg, Color _color, DebugerLayer _layer = DebugerLayer.Default)
    {
        if (IsOpen(_layer))
            Print(LogType.Log, _msg, ToHex(_color));
    }

    public static void Log(object _msg, LogPriority _priority)
    {
        if (_priority == LogPriority.High || IsOpen(DebugerLayer.Default))
            Print(LogType.Log, _msg, mColors[(int)DebugColor.White]);
    }

    public static void LogWarning(object _msg, DebugColor _color = DebugColor.Yellow, DebugerLayer _layer = DebugerLayer.Default)
    {
        if (IsOpen(_layer))
            Print(LogType.Warning, _msg, mColors[(int)_color]);
    }

    public static void LogError(object _msg, DebugColor _color = DebugColor.Red, DebugerLayer _layer = DebugerLayer.Default)
    {
        if (IsOpen(_layer))
            Print(LogType.Error, _msg, mColors[(int)_color]);
    }

    /// <summary>
    /// 打开或关闭日志文件（MainGame.GetLogTextPath()/Log/debuger.txt，追加写入）
    /// </summary>
    public static void OpenWrite(bool _open)
    {
        if (mWriter != null)
        {
            mWriter.Close();
            mWriter = null;
        }
        if (_open)
        {
            string path = MainGame.Instance.GetLogTextPath() + "/Log/";
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            mWriter = new StreamWriter(path + "debuger.txt", true);
        }
    }

    static bool IsOpen(DebugerLayer _layer)
    {
        return (debugerMask & (1 << (int)_layer)) != 0;
    }

    static string ToHex(Color _color)
    {
        return "#" + ((int)(Mathf.Clamp01(_color.r) * 255)).ToString("x2") + ((int)(Mathf.Clamp01(_color.g) * 255)).ToString("x2") + ((int)(Mathf.Clamp01(_color.b) * 255)).ToString("x2");
    }

    static void Print(LogType _type, object _msg, string _color)
    {
        string text = _msg == null ? "Null" : _msg.ToString();
        if (mWriter != null)
        {
            mWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + _type + ": " + text);
            mWriter.Flush();
        }
#if UNITY_EDITOR
        // 编辑器控制台支持富文本颜色
        text = "<color=" + _color + ">" + text + "</color>";
#endif
        if (_type == LogType.Error)
            Debug.LogError(text);
        else if (_type == LogType.Warning)
            Debug.LogWarning(text);
        else
            Debug.Log(text);
    }
}
