/*
 * Drives the settings window. On opening it fills labels and toggles from player data, game
 * parameters and GameSetting, and shows or hides the review, share, mail, invitation and iCloud
 * entries according to reward flags and MainGame.Instance.serverCmd. Toggle and button handlers
 * write back into GameSetting or hand off to share clients, other windows, upload/download and a
 * full reset. Subscriptions made in OnRegisterEvent keep the name, share-reward entries, direction
 * and language labels current while it is open. iCloud binding spans calls: mbIsBind and the three
 * cached values persist between OnClickBindiCloud, the confirm dialog and the NativeUtils value
 * callbacks.
 */
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.Networking;


public class SystemWindow : MyWindow
{
	[SerializeField] protected UILabel mLabName;
	[SerializeField] protected UILabel mLabTriplecount;
	[SerializeField] protected UIToggle mTogMusic;
	[SerializeField] protected UIToggle mTogSound;
	[SerializeField] protected UIToggle mTogClick;
	[SerializeField] protected Transform mTrUp;
	[SerializeField] protected Transform mTriCloud;
	[SerializeField] protected UILabel mLabQQ;

	[SerializeField] protected UILabel mLabDirection;

	[SerializeField] protected Transform mTrRewardCommont;
	[SerializeField] protected UILabel mLabRewardCommontMoney;
	
	[SerializeField] protected Transform mTrShareWeChat;
	[SerializeField] protected UILabel mLabWeChatShareAward;
	
	[SerializeField] protected Transform mTrShareQQ;
	[SerializeField] protected UILabel mLabQQShareAward;

	[SerializeField] protected UILabel mLabGameMomery;

	[SerializeField] protected UIGrid mUIGridShare;

	[SerializeField] protected Transform mTrMail;
	[SerializeField] protected UILabel mLabLanguage;
	
	[SerializeField] protected Transform mTrInvitation;

	/// <summary>
	/// True only after the user confirms writing binding values to iCloud; it switches
	/// OnKeyiCloudValueChange from asking whether to bind to waiting for the written values to come
	/// back. Cleared on each opening and in OnClickBindiCloud.
	/// </summary>
	private bool mbIsBind;
	
	
	protected override void OnOpenWindow()
	{
		mLabName.text = IapManager.GetInst().playerName;
		mLabQQ.text = GameParamData.Instance.qq;
		mLabGameMomery.text = PlayerInfo.instance.GetMemoryString();
		
		OnRefreshLanguage();

		// Uses the same id choice as OnOpDirectionTypeChange, so both paths show matching text.
		mLabDirection.text = LanguageManager.Instance.GetLanguage(GameSetting.opDirectionLeft ? 859 : 860);

		// Handlers are removed before the stored settings are assigned, so the assignments do not
		// run the change handlers (which would play the switch sound and write the same values
		// back). They are re-added afterwards, and removing first also keeps repeated openings
		// from adding them twice.
		EventDelegate.Remove(mTogMusic.onChange, OnMusicChange);
		EventDelegate.Remove(mTogSound.onChange, OnSoundChange);
		EventDelegate.Remove(mTogClick.onChange, OnMoveClickChange);
		// A toggle is on while its setting is not muted, hence the negation; the click-move toggle
		// maps directly.
		mTogMusic.value = !GameSetting.BGMMute;
		mTogSound.value = !GameSetting.soundEffectMute;
		mTogClick.value = GameSetting.moveClickOpen;
		EventDelegate.Add(mTogMusic.onChange, OnMusicChange);
		EventDelegate.Add(mTogSound.onChange, OnSoundChange);
		EventDelegate.Add(mTogClick.onChange, OnMoveClickChange);

		// Each reward entry shows only while its reward is unclaimed, with the amount prefixed by
		// x, e.g. 50 becomes "x50"; OnPlayerAttrChange hides it once the flag flips.
		if (!IapManager.GetInst().hasRewardCommont)
		{
			Utils.SetActive(mTrRewardCommont, true);
			mLabRewardCommontMoney.text = "x" + GameParamData.Instance.protectRewardCommontMoney;			
		}
		else
		{
			Utils.SetActive(mTrRewardCommont, false);
		}
		
		
		
		
		// Both share entries show the same protectRewardShareMoney amount.
		if (!IapManager.GetInst().hasRewardShareWeChat)
		{
			Utils.SetActive(mTrShareWeChat, true);
			mLabWeChatShareAward.text = "x" + GameParamData.Instance.protectRewardShareMoney;			
		}
		else
		{
			Utils.SetActive(mTrShareWeChat, false);
		}
		
		if (!IapManager.GetInst().hasRewardShareQQ)
		{
			Utils.SetActive(mTrShareQQ, true);
			mLabQQShareAward.text = "x" + GameParamData.Instance.protectRewardShareMoney;			
		}
		else
		{
			Utils.SetActive(mTrShareQQ, false);
		}

		// Any positive bindiCloud counts as bound, and the upload entry then replaces the bind
		// entry.
		mbIsBind = false;
		if (IapManager.GetInst().bindiCloud > 0)
		{
			Utils.SetActive(mTrUp, true);
			Utils.SetActive(mTriCloud, false);
		}
		else
		{
			Utils.SetActive(mTrUp, false);
			Utils.SetActive(mTriCloud, true);
		}

		// The label is blanked when maxTripleExpCount is not positive, so no count from an earlier
		// opening is left showing.
		if (IapManager.GetInst().maxTripleExpCount > 0)
		{
			mLabTriplecount.text = LanguageManager.Instance.GetLanguage(177,PlayerInfo.instance.tripleExpCount.ToString());
		}
		else
		{
			mLabTriplecount.text = "";
		}



		// serverCmd hides mail, invitation and the share grid together; Reposition runs after the
		// share entries above have been shown or hidden.
		if (MainGame.Instance.serverCmd)
		{
			Utils.SetActive(mTrMail, false);
			Utils.SetActive(mTrInvitation, false);
			mUIGridShare.gameObject.SetActive(false);
		}
		else
		{
			Utils.SetActive(mTrMail, true);
			Utils.SetActive(mTrInvitation, true);
			mUIGridShare.gameObject.SetActive(true);
		}

		mUIGridShare.Reposition();
	}
	
	/// <summary>
	/// The three static actions stay attached until OnUnRegisterEvent removes them, so the two
	/// lists must be kept in step.
	/// </summary>
	protected override void OnRegisterEvent()
	{
		RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
		RegisterEvent(GeneratorType.NameUpdate, OnNameUpdate);
		GameSetting.opDirectionTypeChange += OnOpDirectionTypeChange;
		NativeUtils.actionKeyiCloudValue += OnKeyiCloudValueChange;
		GameSetting.actionDefaultLanguageChange += OnDefaultLanguageChange;
	}


	protected override void OnUnRegisterEvent()
	{
		base.OnUnRegisterEvent();
		GameSetting.opDirectionTypeChange -= OnOpDirectionTypeChange;
		NativeUtils.actionKeyiCloudValue -= OnKeyiCloudValueChange;
		GameSetting.actionDefaultLanguageChange -= OnDefaultLanguageChange;
	}

	/// <summary>
	/// Ignores args that are not EventArgs&lt;PlayerInfo, PropertyValueParam&gt;; only the three
	/// reward flags are handled, each hiding its entry once claimed.
	/// </summary>
	private void OnPlayerAttrChange(EventArgs _e)
	{
		EventArgs<PlayerInfo, PropertyValueParam> param = _e as EventArgs<PlayerInfo, PropertyValueParam>;
		if (param == null)
		{
			return;
		}

		switch (param.param2.propertyName)
		{
			case PropertyName.HasRewardCommont:
				Utils.SetActive(mTrRewardCommont, !IapManager.GetInst().hasRewardCommont);
				break;

			case PropertyName.HasRewardShareWeChat:
				Utils.SetActive(mTrShareWeChat, !IapManager.GetInst().hasRewardShareWeChat);
				break;
			case PropertyName.HasRewardShareQQ:
				Utils.SetActive(mTrShareQQ, !IapManager.GetInst().hasRewardShareQQ);
				break;
		}
		
	}

	protected void OnOpDirectionTypeChange(bool _value)
	{
		mLabDirection.text = LanguageManager.Instance.GetLanguage(_value? 859 : 860);
	}

	private void OnNameUpdate(EventArgs _e)
	{
		mLabName.text = IapManager.GetInst().playerName;
	}
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<SystemWindow>();
	}

	/// <summary>
	/// Shares only if the WeChat client is usable; otherwise shows confirm 43.
	/// </summary>
	public void OnClickWeChat()
	{
		if (MainGame.Instance.IsShareClientValid(PlatformType.WeChatMoments))
		{
			MainGame.Instance.ShowPlatformType(PlatformType.WeChatMoments, "sharetex");
		}
		else
			GameNotice.ShowConfrimWindow(43);
	}

	public void OnClickSinaBlog()
	{
		// Checks the QQ client before sharing to QZone; without it, confirm 44 is shown.
		if (MainGame.Instance.IsShareClientValid(PlatformType.QQ))
		{
			MainGame.Instance.ShowPlatformType(PlatformType.QZone, "sharetex");
		}
		else
			GameNotice.ShowConfrimWindow(44);
	}
    
	public void OnClickChangeDirection()
	{
		GameSetting.opDirectionLeft = !GameSetting.opDirectionLeft;
	}

	public void OnClickAppStore()
	{
		MainGame.Instance.GoAppStoreComment();
	}

	public void OnClickMail()
	{
		UIManager.Instance.OpenWindow<CdKeyWindow>();
	}

	/// <summary>
	/// Runs only when UploadData.CanUpload allows it and the user confirms; the data is saved
	/// before the upload starts.
	/// </summary>
	public void OnClickUp()
	{
		if (UploadData.CanUpload())
		{
			GameNotice.ShowConfrimWindow(129, (a) =>
			{
				GameDataManager.Instance.SaveData();
				UploadData.TryUploadGameData();
			});
		}
		else
		{
			GameNotice.ShowNotcie(95);
		}
	}

	public void OnClickDown()
	{
		GameNotice.ShowConfrimWindow(93, (obj) =>
		{
			UploadData.TryDownGameData();
        });
	}
	
	public void OnClickGiveUp()
	{
		// Reset needs two confirmations. The inner callback reloads achievements, saves, clears
		// cached and in-memory game data, changes to the Start stage with a ReStart,
		// re-initialises game data and destroys windows, in that order.
		GameNotice.ShowConfrimWindow(24, (a) =>
		{
			GameNotice.ShowConfrimWindow(192, (pa) =>
			{
				AchievementManager.GetInst().ReRoad();
				GameDataManager.Instance.SaveData();
				GameDataBase.ClearChace();
				GameDataManager.Instance.ClearGameData();

				PlayerStage.ChangeStage("Start", new ReStart());
				GameDataManager.Instance.InitGameData();
				UIManager.Instance.DestoryWnds();
			});
		});
	}

	public void OnClickLanguage()
	{
		UIManager.Instance.OpenWindow<LanguageChooseWindow>();
	}

	/// <summary>
	/// Each toggle handler plays the switch sound, then stores the toggle value, inverted for the
	/// mute settings.
	/// </summary>
	protected void OnMusicChange()
	{
		AudioSourceManager.Instance.PlaySound("switch");
		GameSetting.BGMMute = !mTogMusic.value;
	}

	protected void OnSoundChange()
	{
		AudioSourceManager.Instance.PlaySound("switch");
		GameSetting.soundEffectMute = !mTogSound.value;
	}
	
	protected void OnMoveClickChange()
	{
		AudioSourceManager.Instance.PlaySound("switch");
		GameSetting.moveClickOpen = mTogClick.value;
	}
	
	public void OnClickInfo()
	{
		GameUtils.TakePlayerName();
	}

	private string mGameID = "";
	private string mGameKey = "";
	private string mGameCount = "";

	/// <summary>
	/// Caches the three iCloud keys NativeUtils reports; any other key changes nothing cached but
	/// still runs the checks below.
	/// </summary>
	private void OnKeyiCloudValueChange(string _key, string _value)
	{
		if (_key == "gameid")
		{
			mGameID = _value;
		}
		else if (_key == "gamekey")
		{
			mGameKey = _value;
		}
		else if (_key == "gamecount")
		{
			mGameCount = _value;
		}

		// Bind mode waits until all three written values have been read back, then marks bound,
		// swaps to the upload entry and shows notice 165.
		if (mbIsBind)
		{
			if (string.IsNullOrEmpty(mGameID) || string.IsNullOrEmpty(mGameKey) || string.IsNullOrEmpty(mGameCount))
			{
				return;
			}

			IapManager.GetInst().bindiCloud = 1;
			Utils.SetActive(mTrUp, true);
			Utils.SetActive(mTriCloud, false);
			GameNotice.ShowNotcie(165);
		}
		else
		{
			// Outside bind mode, an existing binding only shows 182; a game id already in iCloud
			// is adopted as a binding; with none, confirm 164 asks to write one.
			if (IapManager.GetInst().bindiCloud > 0)
			{
				GameNotice.ShowConfrimWindow(182);
			}
			else
			{
				if (!string.IsNullOrEmpty(mGameID))
				{
					GameNotice.ShowConfrimWindow(185);
					IapManager.GetInst().bindiCloud = 1;
					Utils.SetActive(mTrUp, true);
					Utils.SetActive(mTriCloud, false);
				}
				else
				{
					GameNotice.ShowConfrimWindow(164, (a) =>
					{
						// Writes count, key and server id, then clears the caches and reads the
						// three keys back, so the replies re-enter this method with mbIsBind set.
						NativeUtils.SetiCloud("gamecount", "1");
						NativeUtils.SetiCloud("gamekey", MainGame.edsKey);
						NativeUtils.SetiCloud("gameid", MainGame.gameServerID);

						mbIsBind = true;
						mGameID = "";
						mGameKey = "";
						mGameCount = "";
						NativeUtils.GetiCloud("gameid");
						NativeUtils.GetiCloud("gamekey");
						NativeUtils.GetiCloud("gamecount");
					});
				}
			}
		}
	}

	public void OnClickBindiCloud()
	{
		// Needs a network connection; resets bind mode and the cached game id before opening
		// ShareSDKBindWindow with true as its parameter.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameNotice.ShowNotcie(31);
			return;
		}

		mbIsBind = false;
		mGameID = "";
		UIManager.Instance.OpenWindowByParam<ShareSDKBindWindow>(true);
	}

	public void OnClickInvitation()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameNotice.ShowNotcie(31);
			return;
		}
		
		// Expects a comma-separated reply of at least three fields, e.g. "A1,5,0" opens
		// InvitationWindow with ("A1", 5, false); any third field other than "0" is true. Failed
		// or shorter replies open nothing, and a non-numeric second field makes int.Parse throw.
		WebLoader.Instance.DownLoad("invite_count.php?", true, null,
		delegate(WWWFormResult r, UnityWebRequest www, string _text)
		{
			if (r == WWWFormResult.Success)
			{
				List<string> list = _text.GetStringListByComma();
				if (list.Count >= 3)
				{
					InvitationWindow view = UIManager.Instance.OpenWindow<InvitationWindow>();
					view.OpenInvitation(list[0], int.Parse(list[1]), list[2] != "0");
				}
			}
		}
		);
		
	}


	/************************语言*****************************/
	protected void OnDefaultLanguageChange(LanguageType _type)
	{
		OnRefreshLanguage();
	}
	/// <summary>
	/// Shows the name of GameSetting.languagePackage; runs on opening and on each default-language
	/// change.
	/// </summary>
	protected void OnRefreshLanguage()
	{
		mLabLanguage.text = LanguageManager.Instance.GetLanguageName(GameSetting.languagePackage);
	}

}
