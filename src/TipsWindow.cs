/*
 * Shows a title and body, given as strings or language ids, in a window that sets mbGuideLayerWnd
 * at initialisation and closes by its button.
 */
using UnityEngine;

public class TipsWindow : MyWindow
{
	[SerializeField] protected UILabel mLabTitle;
	[SerializeField] protected UILabel mLabText;
	
	protected override void OnInitWindow()
	{
		mbGuideLayerWnd = true;
	}

	public void ShowTips(string _titlestr, string _textstr)
	{
		mLabTitle.text = _titlestr;
		mLabText.text = _textstr;
	}
	
	public void ShowTips(int _titleLanID, int _lanID)
	{
		mLabTitle.text = LanguageManager.Instance.GetLanguage(_titleLanID);
		mLabText.text = LanguageManager.Instance.GetLanguage(_lanID);
	}
	
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<TipsWindow>();
	}
}
