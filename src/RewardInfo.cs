/*
 * Wraps one reward config. CalculationReward rolls which items and slave profits drop over a
 * number of draws, and the money, gold, exp and skillPoint properties scale the config amounts by
 * awardCount and awardRate. GetReward pays all of this to the player. GetAwardItemList instead
 * builds a cached preview straight from the config, with no roll. CalculationReward must run
 * before GetReward, because GetReward pays only the rolled lists. GetFinalComonIconInfoList then
 * reports the currencies together with the items that GetReward collected in getItemList.
 */
using System;
using System.Collections.Generic;

public class RewardInfo
{
	protected RewardData mAwardData;

	/// <summary>
	/// Preview built once by GetAwardItemList and not rebuilt if awardCount or awardRate change
	/// later.
	/// </summary>
	protected List<IComonIconInfo> mListAward;

	/// <summary>
	/// Set by CalculationReward. The defaults of 1 and 100 give the plain config amounts.
	/// </summary>
	public int awardCount = 1;

	public int awardRate = 100;

	/// <summary>
	/// Entries that won the last roll; one entry can appear once per draw.
	/// </summary>
	public List<ItemCount> itemIdList = new List<ItemCount>();

	public List<SlaveProfitCount> profitsList = new List<SlaveProfitCount>();

	public List<HangUpSettlementItemInfo> getItemList = new List<HangUpSettlementItemInfo>();

	public RewardInfo(RewardData _data)
	{
		mAwardData = _data;
	}

	/// <summary>
	/// Logs and returns null when the id has no config, so callers must check the result.
	/// </summary>
	public static RewardInfo NewRewardInfo(int _configid)
	{
		RewardData configData = LoaderManager.Instance.GetConfigData<RewardData>(_configid);
		if (configData != null)
		{
			return new RewardInfo(configData);
		}
		Debuger.LogError("Can not find the reward id = " + _configid);
		return null;
	}

	public List<IComonIconInfo> GetAwardItemList()
	{
		if (mListAward == null)
		{
			mListAward = new List<IComonIconInfo>();
			if (gold > 0)
			{
				PropertyIconInfo goldIcon = new PropertyIconInfo(PropertyName.Gold, gold);
				mListAward.Add(goldIcon);
			}
			if (exp > 0)
			{
				PropertyIconInfo expIcon = new PropertyIconInfo(PropertyName.Exp, exp);
				mListAward.Add(expIcon);
			}
			if (money > 0)
			{
				PropertyIconInfo moneyIcon = new PropertyIconInfo(PropertyName.Money, money);
				mListAward.Add(moneyIcon);
			}
			if (skillPoint > 0)
			{
				PropertyIconInfo skillPointIcon = new PropertyIconInfo(PropertyName.SkillPoint, skillPoint);
				mListAward.Add(skillPointIcon);
			}
			// Items come from the full config list, not the rolled one, so the preview shows every
			// possible drop.
			foreach (ItemCount itemCount in mAwardData.itemIdList)
			{
				ItemInfo itemInfo = ItemInfo.NewItemInfo((int)itemCount.id, (int)itemCount.count, itemCount.quality);
				if (itemInfo != null)
				{
					if (itemInfo is EquipItemInfo)
					{
						(itemInfo as EquipItemInfo).ClearEquipInfo();
					}
					mListAward.Add(itemInfo);
				}
			}
			foreach (SlaveProfitCount profits in mAwardData.profitsList)
			{
				SlaveProfitInfo profitInfo = SlaveProfitInfo.NewProfitInfo(profits.id);
				profitInfo.count = (int)profits.count;
				mListAward.Add(profitInfo);
			}
		}
		return mListAward;
	}

	/// <summary>
	/// Money and exp scale only by awardCount, skillPoint only by awardRate, and gold by both; e.g.
	/// protectGold 50, count 3 and rate 120 give 50*3*120/100 = 180.
	/// </summary>
	public int money
	{
		get
		{
			return (int)(mAwardData.protectMoney * awardCount);
		}
	}

	public int gold
	{
		get
		{
			return (int)(mAwardData.protectGold * awardCount * awardRate / 100);
		}
	}

	public int skillPoint
	{
		get
		{
			return (int)(mAwardData.protectSkillPoint * awardRate / 100);
		}
	}

	public int exp
	{
		get
		{
			return (int)(mAwardData.protectExp * awardCount);
		}
	}

	/// <summary>
	/// Each draw rolls once for items and once for profits. An entry with a probability of 10000 or
	/// more is always added; the rest share one cumulative range, and at most one of them wins per
	/// roll. E.g. with probabilities 3000 and 5000, the ranges end at 3000 and 8000, so a roll of
	/// 4500 picks the second and a roll of 9000 picks neither.
	/// </summary>
	public void CalculationReward(int _count = 1, int _rate = 100)
	{
		// Earlier results are cleared, so calling again replaces them rather than adding to them.
		itemIdList.Clear();
		profitsList.Clear();
		awardCount = _count;
		awardRate = _rate;
		for (int i = 0; i < _count; i++)
		{
			int pickedCount = 0;
			int cumulative = 0;
			int roll = UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND);
			for (int j = 0; j < mAwardData.itemIdList.Count; j++)
			{
				bool picked = false;
				if (mAwardData.itemIdList[j].probability >= 10000)
				{
					picked = true;
				}
				else if (pickedCount <= 0)
				{
					cumulative += mAwardData.itemIdList[j].probability;
					if (roll < cumulative)
					{
						pickedCount++;
						picked = true;
					}
				}
				if (picked)
				{
					itemIdList.Add(mAwardData.itemIdList[j]);
				}
			}
			pickedCount = 0;
			cumulative = 0;
			roll = UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND);
			for (int k = 0; k < mAwardData.profitsList.Count; k++)
			{
				bool picked = false;
				if (mAwardData.profitsList[k].probability >= 10000)
				{
					picked = true;
				}
				else if (pickedCount <= 0)
				{
					cumulative += mAwardData.profitsList[k].probability;
					if (roll < cumulative)
					{
						pickedCount++;
						picked = true;
					}
				}
				if (picked)
				{
					profitsList.Add(mAwardData.profitsList[k]);
				}
			}
		}
	}

	/// <summary>
	/// Pays currencies from the scaled properties, adds each rolled item to the bag and records it
	/// in getItemList; profits go to ProfitManager but are not recorded.
	/// </summary>
	public void GetReward()
	{
		getItemList.Clear();
		IapManager.GetInst().money += money;
		PlayerInfo.instance.exp += exp;
		PlayerInfo.instance.gold += gold;
		PlayerInfo.instance.skillPoint += skillPoint;
		for (int i = 0; i < itemIdList.Count; i++)
		{
			ItemCount itemCount = itemIdList[i];
			ItemInfo itemInfo = BagManager.GetInst().AddItem((int)itemCount.id, (int)itemCount.count, true, itemCount.quality);
			getItemList.Add(new HangUpSettlementItemInfo(itemInfo, (int)itemCount.count));
		}
		for (int j = 0; j < profitsList.Count; j++)
		{
			SlaveProfitCount slaveProfitCount = profitsList[j];
			ProfitManager.GetInst().AddProfit(slaveProfitCount.id, (int)slaveProfitCount.count);
		}
	}

	/// <summary>
	/// Unlike the node version, this one includes skill points and shows no bonus amounts.
	/// </summary>
	public List<HangUpSettlementItemInfo> GetFinalComonIconInfoList()
	{
		List<HangUpSettlementItemInfo> list = new List<HangUpSettlementItemInfo>();
		if (gold > 0)
		{
			PropertyIconInfo itemInfo = new PropertyIconInfo(PropertyName.Gold, gold);
			list.Add(new HangUpSettlementItemInfo(itemInfo, gold));
		}
		if (exp > 0)
		{
			PropertyIconInfo itemInfo2 = new PropertyIconInfo(PropertyName.Exp, exp);
			list.Add(new HangUpSettlementItemInfo(itemInfo2, exp));
		}
		if (money > 0)
		{
			PropertyIconInfo itemInfo3 = new PropertyIconInfo(PropertyName.Money, money);
			list.Add(new HangUpSettlementItemInfo(itemInfo3, money));
		}
		if (skillPoint > 0)
		{
			PropertyIconInfo itemInfo4 = new PropertyIconInfo(PropertyName.SkillPoint, skillPoint);
			list.Add(new HangUpSettlementItemInfo(itemInfo4, skillPoint));
		}
		list.AddRange(getItemList);
		return list;
	}
}
