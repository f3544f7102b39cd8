/*
 * Grants one configured reward to the player and records what was received, auto-selling equipment
 * when the hang-up settings allow it. OnAward(int) looks up the reward config and passes it to
 * OnAward(RewardInfo). That overload rolls the items, pays money, boosted exp and gold, and skill
 * points, then sends each rolled item either to the bag or to resolution. The item lists and bonus
 * amounts it leaves behind are instance state that GetItemAwardDes and GetFinalComonIconInfoList
 * read afterwards, so call those only after OnAward.
 */
using System.Collections.Generic;

public class AotoSellAwardNode
{
	/// <summary>
	/// Last reward granted. The money, gold and exp properties read it and return 0 until OnAward
	/// has run.
	/// </summary>
	protected RewardInfo mRewardInfo;

	/// <summary>
	/// Holds each rolled item as rolled, including equipment that was auto-sold, and feeds the text
	/// description.
	/// </summary>
	public List<HangUpSettlementItemInfo> rewardInfo = new List<HangUpSettlementItemInfo>();

	/// <summary>
	/// Holds what the player actually ended up with: resolved outputs in place of auto-sold
	/// equipment, otherwise the item itself.
	/// </summary>
	public List<HangUpSettlementItemInfo> getItemList = new List<HangUpSettlementItemInfo>();

	/// <summary>
	/// Holds the gold above the base reward, taken as GetSpecGold's total minus the base; e.g. a
	/// base of 100 boosted to 120 stores 20.
	/// </summary>
	public int specGold;

	public int specExp;

	public int money
	{
		get
		{
			if (mRewardInfo != null)
			{
				return mRewardInfo.money;
			}
			return 0;
		}
	}

	public int gold
	{
		get
		{
			if (mRewardInfo != null)
			{
				return mRewardInfo.gold;
			}
			return 0;
		}
	}

	public int exp
	{
		get
		{
			if (mRewardInfo != null)
			{
				return mRewardInfo.exp;
			}
			return 0;
		}
	}

	/// <summary>
	/// Does nothing when the id has no reward config, since NewRewardInfo returns null for it.
	/// </summary>
	public void OnAward(int _id, int _count, RewardFromType _type = RewardFromType.none)
	{
		RewardInfo rewardInfo = RewardInfo.NewRewardInfo(_id);
		if (rewardInfo != null)
		{
			OnAward(rewardInfo, _count, _type);
		}
	}

	public void OnAward(RewardInfo _info, int _count, RewardFromType _type)
	{
		mRewardInfo = _info;
		// Rolls _count draws, so itemIdList and the money, gold and exp properties read below
		// already reflect the count.
		_info.CalculationReward(_count);
		IapManager.GetInst().money += _info.money;
		int outTotalRate;
		// GetSpecExp returns the boosted total added to the player; this.specExp keeps only the
		// part above the base, which GetFinalComonIconInfoList adds back for display.
		int specExp = PlayerInfo.instance.GetSpecExp(_info.exp, _type, out outTotalRate, _count);
		PlayerInfo.instance.exp += specExp;
		this.specExp = specExp - _info.exp;
		List<SlaveInfo> battleSlaves = PlayerInfo.instance.GetBattleSlaves();
		for (int i = 0; i < battleSlaves.Count; i++)
		{
			battleSlaves[i].exp += (int)(specExp - outTotalRate);
		}
		int specGold = PlayerInfo.instance.GetSpecGold(_info.gold, _type, _count);
		PlayerInfo.instance.gold += specGold;
		this.specGold = specGold - _info.gold;
		PlayerInfo.instance.skillPoint += _info.skillPoint;
		// Both lists are cleared so that they describe only this award.
		rewardInfo.Clear();
		getItemList.Clear();
		for (int j = 0; j < _info.itemIdList.Count; j++)
		{
			ItemCount itemCount = _info.itemIdList[j];
			BagItemData configData = LoaderManager.Instance.GetConfigData<BagItemData>((int)itemCount.id);
			// Items with no bag config are skipped and appear in neither list.
			if (configData == null)
			{
				continue;
			}
			if (GameUtils.IsEquip((ItemSubType)configData.itemSubType))
			{
				// Equipment is created one piece at a time; each of the count pieces is added or
				// sold.
				EquipItemInfo equipItemInfo = (EquipItemInfo)ItemInfo.NewItemInfo((int)itemCount.id, 1, itemCount.quality);
				HangUpSettlementItemInfo hangUpSettlementItemInfo = new HangUpSettlementItemInfo(equipItemInfo, (int)itemCount.count);
				// When auto-sell applies, each of the count pieces is resolved separately and only
				// the resolved outputs reach getItemList; the equipment is never added to the bag.
				if (HangUpManager.GetInst().CanAoToSellEquip(equipItemInfo.quality, equipItemInfo.itemSubType, equipItemInfo.hasSuit))
				{
					for (int k = 0; k < (int)itemCount.count; k++)
					{
						RewardInfo rewardInfo = null;
						// If the quality is a valid index into resolveIdRate, that rate is passed;
						// otherwise the resolve reward is harvested with no rate argument.
						if ((int)equipItemInfo.quality < GameUtils.resolveIdRate.Length)
						{
							rewardInfo = Utils.HarvestReward(equipItemInfo.resolveId, 1, GameUtils.resolveIdRate[(int)equipItemInfo.quality]);
						}
						else
						{
							rewardInfo = Utils.HarvestReward(equipItemInfo.resolveId);
						}
						if (rewardInfo != null)
						{
							getItemList.AddRange(rewardInfo.GetFinalComonIconInfoList());
						}
					}
				}
				else
				{
					// The first piece reuses equipItemInfo, so the loop starts at 1 to add count
					// pieces in total; e.g. a count of 3 adds it plus two new ones.
					BagManager.GetInst().AddItem(equipItemInfo);
					for (int k = 1; k < (int)itemCount.count; k++)
					{
						BagManager.GetInst().AddItem(ItemInfo.NewItemInfo((int)itemCount.id, 1, itemCount.quality));
					}
					getItemList.Add(hangUpSettlementItemInfo);
				}
				// Equipment is listed here whether it was sold or kept, so the description names
				// it either way.
				this.rewardInfo.Add(hangUpSettlementItemInfo);
			}
			else
			{
				// Non-equipment goes to the bag in a single call with its full count.
				HangUpSettlementItemInfo hangUpSettlementItemInfo2 = new HangUpSettlementItemInfo(BagManager.GetInst().AddItem((int)itemCount.id, (int)itemCount.count, true, itemCount.quality), (int)itemCount.count);
				getItemList.Add(hangUpSettlementItemInfo2);
				this.rewardInfo.Add(hangUpSettlementItemInfo2);
			}
		}
	}

	/// <summary>
	/// Joins item descriptions with ", " and returns an empty string when no items were awarded.
	/// </summary>
	public string GetItemAwardDes()
	{
		string text = "";
		for (int i = 0; i < rewardInfo.Count; i++)
		{
			if (!string.IsNullOrEmpty(text))
			{
				text += ", ";
			}
			text += GameUtils.GetItemDes(rewardInfo[i].itemInfo, rewardInfo[i].count);
		}
		return text;
	}

	/// <summary>
	/// Gold and exp are shown with their bonuses and money as is, each only when its base amount is
	/// positive; then getItemList follows. Skill points are not shown.
	/// </summary>
	public List<HangUpSettlementItemInfo> GetFinalComonIconInfoList()
	{
		List<HangUpSettlementItemInfo> list = new List<HangUpSettlementItemInfo>();
		if (mRewardInfo != null)
		{
			if (mRewardInfo.gold > 0)
			{
				PropertyIconInfo itemInfo = new PropertyIconInfo(PropertyName.Gold, mRewardInfo.gold + specGold);
				list.Add(new HangUpSettlementItemInfo(itemInfo, itemInfo.value));
			}
			if (mRewardInfo.exp > 0)
			{
				PropertyIconInfo itemInfo2 = new PropertyIconInfo(PropertyName.Exp, mRewardInfo.exp + specExp);
				list.Add(new HangUpSettlementItemInfo(itemInfo2, itemInfo2.value));
			}
			if (mRewardInfo.money > 0)
			{
				PropertyIconInfo itemInfo3 = new PropertyIconInfo(PropertyName.Money, mRewardInfo.money);
				list.Add(new HangUpSettlementItemInfo(itemInfo3, mRewardInfo.money));
			}
		}
		else
		{
			// Without a prior OnAward, only getItemList is returned, which is empty on a new node.
			Debuger.LogError("error!!");
		}
		list.AddRange(getItemList);
		return list;
	}
}
