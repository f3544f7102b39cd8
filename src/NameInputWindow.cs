/*
 * A dialog that edits a player or slave name and passes the checked text to a callback. OnOpenName
 * must run first to set the mode, the initial text and the callback. OK does not close the window
 * itself.
 */
using UnityEngine;
using System;

public class NameInputWindow : MyWindow
{
    [SerializeField]
    private UIInput mInputNum;
    [SerializeField]
    private UILabel mLabInfo;
    NameInputType mNameInputType;
    public void OnOpenName(NameInputType _type, string _initName, Action<string> _callback) {
        mNameInputType = _type;
        actionCallBack = _callback;
        mInputNum.value = _initName;
        if (mNameInputType == NameInputType.player)
        {
            // For player names, a missing network only shows a notice; the dialog still opens.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                GameNotice.ShowNotcie(31);
            }
            mLabInfo.text = LanguageManager.Instance.GetLanguage(854);
        }
        else if (mNameInputType == NameInputType.slave)
        {
            mLabInfo.text = LanguageManager.Instance.GetLanguage(855);
        }
    }

    public void OnClickOk()
    {
        string content = mInputNum.value;
        // The 2-to-8 length rule is checked on the untrimmed text.
        if (string.IsNullOrEmpty(content) || content.Length < 2 || content.Length > 8)
        {
            GameNotice.ShowNotcie(113);
            return;
        }
        content = content.Trim();
        // Characters with codes 1 to 254 must be ASCII letters or digits. Other code points, such
        // as non-Latin letters, pass.
        foreach (char ch in content)
        {
            if ((int)ch < 255 && (int)ch > 0)
            {
                if ((ch > 90 || ch < 65) && (ch > 122 || ch < 97) && (ch > 57 || ch < 48))
                {
                    GameNotice.ShowNotcie(114);
                    return;
                }
            }
        }
        // The whole name is looked up as a key in the masked-word config, and any hit rejects it.
        if (LoaderManager.Instance.GetStringConfigData<MaskWordData>(content) != null)
        {
            GameNotice.ShowNotcie(115);
            return;
        }
        // The callback receives the trimmed text.
        actionCallBack?.Invoke(content);
    }

    Action<string> actionCallBack;
    public void OnClickCancel() {
        UIManager.Instance.CloseWindow<NameInputWindow>();
    }
}
