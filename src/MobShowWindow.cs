using System;
using UnityEngine;

public class MobShowWindow : MyWindow
{
    [SerializeField] private UILabel mLabHandbookName;
    [SerializeField] private UILabel mLabHandbookDes1;
    [SerializeField] private UILabel mLabHandbookDes2;
    [SerializeField] private PreviewCtrl preview;
    private HandbookInfo mHandbookInfo;
	private Action<HandbookInfo> actionCallback;

    protected override void OnOpenWindow()
    {

    }

    protected override void OnCloseWindow()
    {
        preview.Recycle();
    }

    protected override void OnCloseAnimComplete()
    {
        // The callback, which receives the info that was shown, runs once the close has ended, so
        // the next entry it opens in this window is not closed by the close still under way.
        if (actionCallback != null)
        {
            actionCallback(mHandbookInfo);
        }
    }

    public void ShowHandBook(HandbookInfo _info, Action<HandbookInfo> _callback)
    {
        mHandbookInfo = _info;
		actionCallback = _callback;
        // Any previous model is recycled before a new one is loaded, so models do not stack up.
        preview.Recycle();
        preview.PreviewActorWeapon(mHandbookInfo.ImagePath, mHandbookInfo.scale, mHandbookInfo.weaponPath);
        mLabHandbookDes1.text = mHandbookInfo.Description;
        mLabHandbookDes2.text = mHandbookInfo.Description2;
        mLabHandbookName.text = mHandbookInfo.MonsterName;
    }

    public void OnClickClose()
    {
        // Guards against closing twice, for example on a double tap.
        if (openState == GuiOpenState.Opened)
        {
            UIManager.Instance.CloseWindow<MobShowWindow>();
        }
    }
}
