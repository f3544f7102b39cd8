/*
 * Holds a slave record and its gold cost for mercenary buying.
 */
using UnityEngine;

public class MercenaryBuyInfo
{
	public SlaveInfo slaveInfo;
	public int costGold;

	public static MercenaryBuyInfo NewMercenaryBuyInfo(int _configid, int _costgold)
	{
		return null;
	}
}
