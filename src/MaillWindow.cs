/*
 * Shows a mail popup whose title and body text are looked up by language id, and closes it through
 * the UI manager.
 */
using UnityEngine;

public class MaillWindow : MyWindow
{
    [SerializeField] private UILabel mLabTitile;
    [SerializeField] private UILabel mLabInfo;

    public void OpenMail(int _titleLid, int _infoLid)
    {
        mLabTitile.text = LanguageManager.Instance.GetLanguage(_titleLid);
        mLabInfo.text = LanguageManager.Instance.GetLanguage(_infoLid);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MaillWindow>(false);
    }
}
