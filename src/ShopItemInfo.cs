/// <summary>
/// Wraps one shop config entry and exposes its item, price and requirements. The price has a
/// player-specific amount subtracted from it, and costType and GetPlayerValue map the price type to
/// the currency the player pays with.
/// </summary>
public class ShopItemInfo
{
	protected ShopItemData mShopItemData;

	protected ItemInfo mItem;

	protected ShopItemInfo(ShopItemData _data)
	{
		mShopItemData = _data;
	}

	public static ShopItemInfo NewShopItemInfo(ShopItemData _data)
	{
		return new ShopItemInfo(_data);
	}

	public ItemInfo item
	{
		get
		{
			// Created on first access with a quantity of 1 and reused afterwards.
			if (mItem == null)
			{
				mItem = ItemInfo.NewItemInfo((int)mShopItemData.protectItemID, 1);
			}
			return mItem;
		}
	}

	public int configID
	{
		get
		{
			return mShopItemData.id;
		}
	}

	public int priceType
	{
		get
		{
			return (int)mShopItemData.protectPriceType;
		}
	}

	protected int mPrice
	{
		get
		{
			return (int)mShopItemData.protectPrice;
		}
	}

	public int price
	{
		get
		{
			// E.g. a base price of 100 with a param of 20 yields 80.
			int shopPriceParam = PlayerInfo.instance.GetShopPriceParam(configID, SpecPropertyParamType.intParam);
			return mPrice - shopPriceParam;
		}
	}

	public int needLevel
	{
		get
		{
			return mShopItemData.needLevel;
		}
	}

	public int needFloor
	{
		get
		{
			return mShopItemData.needFloor;
		}
	}

	public PropertyName costType
	{
		get
		{
			// Price type 1 means money; any other value is treated as gold.
			if (priceType == 1)
			{
				return PropertyName.Money;
			}
			return PropertyName.Gold;
		}
	}

	public int GetPlayerValue()
	{
		switch ((ShopPriceType)priceType)
		{
		case ShopPriceType.gold:
			return PlayerInfo.instance.gold;
		case ShopPriceType.money:
			return IapManager.GetInst().money;
		// Price types outside gold and money report 0.
		default:
			return 0;
		}
	}
}
