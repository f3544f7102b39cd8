/// <summary>
/// 死亡界面
/// </summary>
public class DeathWindow : MyWindow
{

    protected override void OnInitWindow()
    {
    }

    protected override void OnOpenWindow()
    {
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    /// <summary>
    /// Closes the window by type through UIManager. The window's own hooks are empty, so nothing
    /// else runs on close.
    /// </summary>
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<DeathWindow>();
    }
}
