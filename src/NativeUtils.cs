using System;
using UnityEngine;
using UnityEngine.Networking;
#if UNITY_IOS
#endif

public class NativeUtils : MonoBehaviour
{
    public static Action<string, string> actionKeyChainValue;
    public static Action<string, string> actionKeyiCloudValue;
    public static Action actionBindingSuccess;

    public static bool iCloudVaild;


#if UNITY_ANDROID
    public static bool JoinQQGroup()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject a = jc.GetStatic<AndroidJavaObject>("currentActivity");

        using (AndroidJavaClass android = new AndroidJavaClass("com.welnezo.Castlelegend.MyPluginClass"))
        {
            return android.CallStatic<bool>("joinQQGroup", a, "YOUR_QQ_GROUP_KEY");
        }
    }
#endif

    public static bool RequestATTracking()
    {
        return false;
    }

    private void Awake()
    {
    }

    public static void SetKeyChainValue(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
    }

    public static void GetKeyChainValue(string _key)
    {
        string _value = PlayerPrefs.GetString(_key, "");
        if (actionKeyChainValue != null)
        {
            actionKeyChainValue(_key, _value);
        }
    }

    public static void DeleteKeyChainValue(string _key)
    {
    }

    private void OnKeyChainValue(string _str)
    {
    }

    public static void SetiCloud(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
    }

    public static void GetiCloud(string _key)
    {
        string _value = PlayerPrefs.GetString(_key, "");
        if (actionKeyiCloudValue != null)
        {
            actionKeyiCloudValue(_key, _value);
        }
    }

    private void OniCloudValue(string _str)
    {
    }

    private void OnCloudDataChanged(string _str)
    {
        if (actionBindingSuccess != null)
            actionBindingSuccess();
    }

    private void OnCloudVaild(string _str)
    {
        iCloudVaild = _str == "yes";
    }

    public void OnIDFAValue(string _str)
    {
        iDFA = _str;
        actionUpdateiDFA?.Invoke(iDFA);
    }

    public static string iDFA;
    public static Action<string> actionUpdateiDFA;
}
