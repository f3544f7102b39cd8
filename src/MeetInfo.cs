/*
 * Represents one randomly rolled encounter. NewMeetInfo picks an award tier, and the constructor
 * rolls the required count and one notice triple. OnGambling rolls against rewardRate and shows
 * either the reward window or the fail notice. IsEnough checks gold, money or a bag item count by
 * needType.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeetInfo 
{
	protected MeetData mMeetData;
	protected MeetAwardData mMeetAwardData;
	public int noticeID = 0;
	public int successLid = 0;
	public int failLid = 0;
	public ProtectInt needCount = 0;
	protected MeetInfo(MeetData _meet, MeetAwardData _meetAward)
	{
		this.mMeetData = _meet;
		this.mMeetAwardData = _meetAward;
		// Adding 1 makes the configured maximum reachable, since Unity's int Random.Range excludes
		// its max: min 3 and max 5 give 3, 4 or 5.
		this.needCount = UnityEngine.Random.Range((int)mMeetAwardData.proMinNeedCount, (int)mMeetAwardData.proMaxNeedCount + 1);

		string[] list = _meet.notice.Split(Utils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		if (list.Length > 0)
		{
			// One notice entry is chosen at random and read as notice id, success id and fail id.
			// Entries with fewer than three ints leave all three at 0.
			var count = Utils.GetIntListByComma(list[UnityEngine.Random.Range(0, list.Length)]);
			if (count.Count >= 3)
			{
				noticeID = count[0];
				successLid = count[1];
				failLid = count[2];
			}
		}
	}
	public static MeetInfo NewMeetInfo(MeetData _mdata, int _maxlevel)
	{
		// The tier runs from 1 to min(awardCount, _maxlevel) inclusive. The award config id is
		// meet id*100 + tier, so id 12 with tier 3 gives 1203.
		int index = UnityEngine.Random.Range(1, Mathf.Min(_mdata.awardCount, _maxlevel) + 1);
		MeetAwardData adata = LoaderManager.Instance.GetConfigData<MeetAwardData>(_mdata.id * 100 + index);//奖励数据
		if (adata != null)
		{
			return new MeetInfo(_mdata, adata);
		}
		Debuger.LogError("Can not find the MeetAwardData config id = " + (_mdata.id * 100 + index));
		return null;
	}

	public MeetType meetType
	{
		get
		{
			return (MeetType)mMeetData.type;
		}
	}
	public int needLevel
	{
		get
		{
			return mMeetData.needLevel;
		}
	}
	public int needType
	{
		get
		{
			return (int)mMeetAwardData.proNeedType;
		}
	}
	public int needValue
	{
		get
		{
			return (int)mMeetAwardData.proNeedValue;
		}
	}
	public int rewardId
	{
		get
		{
			return mMeetAwardData.rewardId;
		}
	}
	public void OnGambling()
	{
		// Succeeds when a roll in [0, NumberConst.TENTHOUSAND) falls below rewardRate, so
		// rewardRate is on that scale.
		bool success = UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < mMeetAwardData.rewardRate;
		if (success)
		{
			RewardInfo reward = Utils.HarvestReward(rewardId, 1, 100);
			UIManager.Instance.OpenWindowByParamList<ShowAwardWindow>(
				new List<object> {
					reward.GetFinalComonIconInfoList(),
					GetNoticeString(true)
				}, false);
			AudioSourceManager.Instance.PlaySound("growsuccess", false);
		}
		else
		{
			ShowNotice(success);
		}
	}

	public void ShowNotice(bool _success)
	{
		int tips = _success ? successLid : failLid;
		// An id of 0 means no notice is shown.
		if (tips != 0)
		{
			GameNotice.ShowConfrimWindow(tips);
		}		
	}

	public string GetNoticeString(bool _success)
	{
		int tips = _success ? successLid : failLid;
		GameNoticeData data = LoaderManager.Instance.GetConfigData<GameNoticeData>(tips);
		if (data != null)
		{
			return data.info;
		}
		return "";
	}
	public string GetDataString(string _name)
	{
		switch(_name)
		{
		case "needValue":
			switch(needType)
			{
			case (int)ShopPriceType.gold:
				return Utils.GetPropertyCnName(PropertyName.Gold);
			case (int)ShopPriceType.money:
				return Utils.GetPropertyCnName(PropertyName.Money);
			default:
				// For any needType other than gold or money, needValue is treated as a BagItemData
				// id. A missing item falls through and returns the name.
				BagItemData item = LoaderManager.Instance.GetConfigData<BagItemData>(needValue);

				if (item != null)
				{
					return LanguageManager.Instance.GetLanguage(item.nameLid);
				}
				break;
			}
			break;
		case "needCount":
			return needCount.ToString();
		}
		return _name;
	}
	public bool IsEnough()
	{
		//消耗不足
		switch (needType)
		{
		case (int)ShopPriceType.gold:
			return PlayerInfo.instance.gold >= (int)needCount;
		case (int)ShopPriceType.money:
			return IapManager.GetInst().money >= (int)needCount;
		default:
			return BagManager.GetInst().GetItemCount(needValue) >= (int)needCount;
		}
	}
}
