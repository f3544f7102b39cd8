/*
 * Shows one text message, set directly or by language id, and closes on its close button or on any
 * click UICamera reports while the window is registered.
 */
using UnityEngine;

public class TextWindow : MyWindow
{
    [SerializeField] protected Transform mTrRoot;
	[SerializeField] protected UILabel  mLabText;
	
	protected override void OnRegisterEvent()
	{
		base.OnRegisterEvent();
		UICamera.onClick += OnClickGameObject;
	}
	
	protected override void OnUnRegisterEvent()
	{
		base.OnUnRegisterEvent();
		UICamera.onClick -= OnClickGameObject;
	}
	
	public void ShowTips(string _textstr)
	{
		mLabText.text = _textstr;
	}
	
	public void ShowTips(int _lanID)
	{
		mLabText.text = LanguageManager.Instance.GetLanguage(_lanID);
	}
	
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<TextWindow>();
	}

	private void OnClickGameObject(GameObject _go)
	{
		 UIManager.Instance.CloseWindow<TextWindow>();
	}
}
