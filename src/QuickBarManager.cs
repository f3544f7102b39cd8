/*
 * Tracks the quick-use bar as a dictionary from slot index to QuickInfo, loaded from and saved to
 * a QuickBar protobuf. OnRegisterEvent subscribes to the bag's add, remove and property events.
 * The handlers mirror counts for items of ItemType.Prop into the slots that hold them, and put a
 * newly gained prop into the first empty slot. The handlers and the slot edits fire QuickBarChange
 * with the slot index and its QuickInfo. Init must run before GetInst and before the handlers can
 * find any slots.
 */
using NFMsg;
using System.Collections.Generic;

public class QuickBarManager : GameDataBase
{
	private static QuickBarManager Instance;
	public static QuickBarManager GetInst()
	{
		return Instance;
	}

	/// <summary>
	/// 快捷栏最多放置
	/// </summary>
	public static int maxQuickUseCount = 7;

	protected Dictionary<int, QuickInfo> mDicQuickInfo = new Dictionary<int, QuickInfo>();

	public Dictionary<int, QuickInfo> GetQuickInfos()
	{
		return mDicQuickInfo;
	}

	public override void Init()
	{
		Instance = this;
		// The lambda runs on a successful load. When PBDeSerialize returns false, the block below
		// creates seven empty slots instead.
		if (!PBDeSerialize<QuickBar>((data) =>
		{
			for (int i = 0; i < data.quickItem.Count; i++)
			{
				QuickInfo info = new QuickInfo(data.quickItem[i].slot);
				mDicQuickInfo[data.quickItem[i].slot] = info;
				info.configId = data.quickItem[i].configId;
				info.count = data.quickItem[i].count;
			}
			// Pads from the number of saved entries up to seven; for example, three saved entries
			// lead to empty slots 3, 4, 5 and 6 being added.
			for (int i = data.quickItem.Count; i < maxQuickUseCount; i++)
			{
				mDicQuickInfo[i] = new QuickInfo(i);
			}
				// Sets IapManager.fileIsZuobi when the saved file number does not match a nonzero
				// current one.
				if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
				{
					IapManager.fileIsZuobi = true;
				}
		}))
		{
			for (int i = 0; i < maxQuickUseCount; i++)
			{
				mDicQuickInfo[i] = new QuickInfo(i);
			}
		}
	}
    public override void Clear()
    {
		mDicQuickInfo.Clear();
    }
    /// <summary>
    /// 删除快捷用品
    /// </summary>
    /// <param name="id"></param>
    public void RemoveSlotByItemID(int id)
	{
		// Walks keys 0 to Count-1 and clears only the first slot that holds the id.
		for (int i = 0; i < mDicQuickInfo.Count; i++)
		{
			if (mDicQuickInfo[i].configId == id)
			{
				this.RemoveSlot(i);
				return;
			}
		}
	}
	/// <summary>
	/// 删除快捷用品
	/// </summary>
	/// <param name="slot"></param>
	public void RemoveSlot(int slot)
	{
		if (mDicQuickInfo.ContainsKey(slot))
		{
			// A config id of -1 with a count of 0 makes the slot read as empty through isNull, so
			// GetNullSlot can reuse it.
			mDicQuickInfo[slot].configId = -1;
			mDicQuickInfo[slot].count = 0;
			EventGenerator.FireEvent(GeneratorType.QuickBarChange, slot, mDicQuickInfo[slot]);
		}
	}
	public override void OnRegisterEvent()
	{
		this.RegisterEvent(GeneratorType.BagAddItem, OnItemAddChange);
		this.RegisterEvent(GeneratorType.BagRemoveItem, OnItemRemoveChange);
		this.RegisterEvent(GeneratorType.BagItemProperty, OnBagItemProperty);
	}
	/// <summary>
	/// 快捷栏交换格子
	/// </summary>
	/// <param name="_quickInfo1"></param>
	/// <param name="_quickInfo2"></param>
	public void SwapSlot(QuickInfo _quickInfo1, QuickInfo _quickInfo2)
	{
		// When the config ids are equal, including two empty slots, nothing is swapped and no
		// events fire.
		if (_quickInfo1.configId == _quickInfo2.configId)
		{
			return;
		}
		mDicQuickInfo[_quickInfo1.slot].configId = _quickInfo2.configId;
		mDicQuickInfo[_quickInfo1.slot].count = _quickInfo2.count;

		mDicQuickInfo[_quickInfo2.slot].configId = _quickInfo1.configId;
		mDicQuickInfo[_quickInfo2.slot].count = _quickInfo1.count;
		EventGenerator.FireEvent(GeneratorType.QuickBarChange, _quickInfo1.slot, mDicQuickInfo[_quickInfo1.slot]);
		EventGenerator.FireEvent(GeneratorType.QuickBarChange, _quickInfo2.slot, mDicQuickInfo[_quickInfo2.slot]);
	}
	/// <summary>
	/// 快捷栏添加格子
	/// </summary>
	/// <param name="slot"></param>
	public void AddSlot(int slot, int configId, int count)
	{
		QuickInfo info;
		// A slot that does not exist is not created, but the loop below still runs.
		if (mDicQuickInfo.TryGetValue(slot, out info))
		{
			info.configId = configId;
			info.count = count;
			EventGenerator.FireEvent(GeneratorType.QuickBarChange, slot, mDicQuickInfo[slot]);
			GuideManager.GetInst().UpdateGuide();
		}

		// Clears any other slot that holds the same config id, so an item appears in only one
		// slot. It fires QuickBarChange for every other slot, whether or not that slot changed.
		foreach(var item in mDicQuickInfo)
		{
			if(item.Value.slot!= slot)
			{
				if(item.Value.configId == configId)
				{
					item.Value.configId = -1;
					item.Value.count = 0;
				}
				EventGenerator.FireEvent(GeneratorType.QuickBarChange, item.Value.slot, item.Value);

			}
		}
	}
	/// <summary>
	/// 获得新物品
	/// </summary>
	/// <param name="_e"></param>
	private void OnItemAddChange(System.EventArgs _e)
	{
		var e = _e as EventArgs<ItemInfo, int, bool>;
		// Only props are mirrored. The event carries the item, the amount added and a bool.
		if (e == null || Utils.GetItemType(e.param1.itemSubType) != ItemType.Prop)
			return;

		QuickInfo quickInfo = GetQuickInfo(e.param1.configId);
		if (quickInfo != null)
		{
			// An item already on the bar gains the event's amount; for example, 2 plus 3 gives 5.
			quickInfo.count += e.param2;
			EventGenerator.FireEvent<int, QuickInfo>(GeneratorType.QuickBarChange, quickInfo.slot, quickInfo);
		}
		else
		{
			int slot = 0;
			// A new prop takes the first empty slot in dictionary order and starts with the item's
			// full count rather than the delta. When no slot is empty, the item is not placed.
			if (GetNullSlot(out slot))
			{
				quickInfo = new QuickInfo(slot);
				quickInfo.configId = e.param1.configId;
				quickInfo.count = e.param1.count;
				quickInfo.slot = slot;
				mDicQuickInfo[slot] = quickInfo;
				EventGenerator.FireEvent<int, QuickInfo>(GeneratorType.QuickBarChange, slot, quickInfo);
				GuideManager.GetInst().UpdateGuide();
			}
		}
	}
	/// <summary>
	/// 移除物品
	/// </summary>
	/// <param name="_e"></param>
	private void OnItemRemoveChange(System.EventArgs _e)
	{
		var e = _e as EventArgs<ItemInfo>;
		if (e == null || Utils.GetItemType(e.param1.itemSubType) != ItemType.Prop)
			return;

		QuickInfo quickInfo = GetQuickInfo(e.param1.configId);
		if (quickInfo != null)
		{
			quickInfo.count -= quickInfo.count;
			// The slot reads as empty once its count is 0 or below, and its config id is reset to
			// -1.
			quickInfo.configId = quickInfo.count <= 0 ? -1 : quickInfo.configId;
			EventGenerator.FireEvent<int, QuickInfo>(GeneratorType.QuickBarChange, quickInfo.slot, quickInfo);
		}
	}
	/// <summary>
	/// 物品属性发生变化
	/// </summary>
	/// <param name="_e"></param>
	private void OnBagItemProperty(System.EventArgs _e)
	{
		var e = _e as EventArgs<ItemInfo, PropertyValueParam>;
		if (e == null || Utils.GetItemType(e.param1.itemSubType) != ItemType.Prop)
			return;

		// Only OverlayCount changes are applied; intdelta is added to the slot that holds the
		// item.
		if (e.param2.propertyName == PropertyName.OverlayCount)
		{
			QuickInfo quickInfo = GetQuickInfo(e.param1.configId);

			if (quickInfo != null)
			{
				quickInfo.count += e.param2.intdelta;
				EventGenerator.FireEvent<int, QuickInfo>(GeneratorType.QuickBarChange, quickInfo.slot, quickInfo);
			}
		}
	}
	/// <summary>
	/// 获取快捷栏信息
	/// </summary>
	/// <param name="_configId"></param>
	/// <returns></returns>
	private QuickInfo GetQuickInfo(int _configId)
	{
		// Returns the first slot holding the id. Empty slots use -1, so asking for -1 returns an
		// empty slot.
		foreach (KeyValuePair<int, QuickInfo>
			item in mDicQuickInfo)
		{
			if (item.Value.configId == _configId)
			{
				return item.Value;
			}
		}
		return null;
	}
	/// <summary>
	/// 快捷栏当前已占用的格子
	/// </summary>
	/// <returns></returns>
	public int GetNowCount()
	{
		int nowCount = 0;
		foreach (KeyValuePair<int, QuickInfo> item in mDicQuickInfo)
		{
			if (item.Value.isNull == false)
				nowCount += 1;
		}
		return nowCount;
	}

	/// <summary>
	/// 获取快捷栏空格子
	/// </summary>
	/// <param name="slot"></param>
	/// <returns></returns>
	private bool GetNullSlot(out int slot)
	{
		// Returns the first empty slot found. When every slot is filled, it returns false with
		// slot set to -1.
		foreach (KeyValuePair<int, QuickInfo> item in mDicQuickInfo)
		{
			if (item.Value.isNull)
			{
				slot = item.Key;
				return true;
			}
		}
		slot = -1;
		return false;
	}

	/// <summary>
	/// Writes every slot, empty ones included, so the padded layout survives a reload.
	/// </summary>
	public override void SaveData()
	{
		QuickBar msg = new QuickBar();
		Dictionary<int, QuickInfo>.Enumerator iter = mDicQuickInfo.GetEnumerator();
		while (iter.MoveNext())
		{
			QuickBarItem data = new QuickBarItem();
			data.slot = iter.Current.Value.slot;
			data.count = iter.Current.Value.count;
			data.configId = iter.Current.Value.configId;
			msg.quickItem.Add(data);
		}
		msg.filenumber = MainGame.fileNumber;
		ProtobufSave(msg);
	}
}
