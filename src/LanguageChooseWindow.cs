/*
 * Shows one toggle per language that has a child object named after its enum value, and sets
 * GameSetting.languagePackage on click. RefreshUI turns on the toggle of the current language and
 * turns off all others.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageChooseWindow : MyWindow {

    private Dictionary<LanguageType, UIToggle> mDicToggle = new Dictionary<LanguageType, UIToggle>();

    protected override void OnInitWindow()
    {
        foreach (LanguageType type in System.Enum.GetValues(typeof(LanguageType)))
        {
            // A language with no child object of that name gets no toggle and no click handler.
            Transform tr = transform.Find(type.ToString());
            if(tr != null)
            {
                UIEventListener listener = UIEventListener.Get(tr.gameObject);
                // The enum is stored on the listener, so the shared click handler can tell which
                // language was clicked.
                listener.parameter = type;
                listener.onClick = OnClickChooseLanguage;

                mDicToggle[type] = tr.GetComponent<UIToggle>();
            }
        }
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected void RefreshUI()
    {
        LanguageType nowType = GameSetting.languagePackage;

        foreach (var item in mDicToggle)
        {
            if (item.Key == nowType)
            {
                item.Value.value = true;
            }
            else
            {
                item.Value.value = false;
            }
        }
    }

    protected void OnClickChooseLanguage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("switch");

        LanguageType type = (LanguageType)_go.GetComponent<UIEventListener>().parameter;
        // The sound plays on every click, but the setting and the toggles change only when a
        // different language is picked.
        if (GameSetting.languagePackage != type)
        {
            GameSetting.languagePackage = type;
            RefreshUI();
        }
    }

    //点击关闭
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<LanguageChooseWindow>();
    }
}
