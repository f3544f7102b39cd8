/*
 * Keeps a running count of produced items per config id, each stored as a SlaveProfitInfo, and
 * loads and saves them through a ProfitData protobuf. AddProfit and RemoveProfit change the counts
 * and fire ProfitAdd or ProfitCountChange events. AddProfits and loading both go through
 * AddProfit, so loading a save also fires events. The getters read the same dictionary. Init must
 * run before GetInst returns anything but null.
 */
using System.Collections.Generic;
using UnityEngine;
using NFMsg;
public class ProfitManager : GameDataBase,IGameData
{
	private static ProfitManager Instance;
	public static ProfitManager GetInst()
	{
		return Instance;
	}
	/// <summary>
	/// Keyed by config id, with at most one SlaveProfitInfo per id, so repeated adds merge into one
	/// count.
	/// </summary>
	Dictionary<int, SlaveProfitInfo> slaveInfos = new Dictionary<int, SlaveProfitInfo>();

	public override void Init()
	{
		Instance = this;
		PBDeSerialize<ProfitData>(data =>
		{
			for (int i = 0; i < data.profits.Count; i++)
			{
				// A config id that appears twice in the save has its counts summed, because every
				// entry goes through AddProfit.
				this.AddProfit(data.profits[i].configid, data.profits[i].num);
			}
				// Sets IapManager.fileIsZuobi when the current MainGame.fileNumber is nonzero and
				// differs from the number stored in the save; a zero current number skips the
				// check.
				if(MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
				{
					IapManager.fileIsZuobi = true;
				}
		});
	}

	public override void SaveData()
	{

		Dictionary<int, SlaveProfitInfo>.Enumerator iter = slaveInfos.GetEnumerator();
		ProfitData msg = new ProfitData();
		while (iter.MoveNext())
		{
			ProfitInfo data = new ProfitInfo();
			data.configid = iter.Current.Value.configId;
			data.num = iter.Current.Value.count;
			msg.profits.Add(data);
		}
		// Stores the current file number so the comparison in Init can match it on the next load.
		msg.filenumber = MainGame.fileNumber;
		ProtobufSave(msg);
	}
	public override void Clear()
    {
		slaveInfos.Clear();
    }
	/// <summary>
	/// 获取所有的产出信息
	/// </summary>
	/// <returns></returns>
	public List<SlaveProfitInfo> GetProfitInfos()
	{
		// Returns a copy of the values, so callers can iterate it while counts are being added or
		// removed.
		return new List<SlaveProfitInfo>(slaveInfos.Values);
	}
	/// <summary>
	/// 增加产出
	/// </summary>
	/// <param name="_configId"></param>
	/// <param name="_count"></param>
	public void AddProfit(int _configId, int _count, bool _fromworker = false)
	{
		SlaveProfitInfo info = null;
		if (slaveInfos.TryGetValue(_configId, out info))
		{
			info.count += _count;
			EventGenerator.FireEvent<SlaveProfitInfo, int, bool>(GeneratorType.ProfitCountChange, info, _count, _fromworker);
		}
		else
		{
			// NewProfitInfo may return null for an id; in that case nothing is stored and no event
			// fires.
			info = SlaveProfitInfo.NewProfitInfo(_configId);
			if (info != null)
			{
				info.count = _count;
				slaveInfos[_configId] = info;
				EventGenerator.FireEvent<SlaveProfitInfo, int, bool>(GeneratorType.ProfitAdd, info, _count, _fromworker);
			}
		}
	}
	/// <summary>
	/// 扣除产出
	/// </summary>
	/// <param name="_configId"></param>
	/// <param name="_count"></param>
	/// <returns></returns>
	public void RemoveProfit(int _configId, int _count, bool _fromworker = false)
	{
		SlaveProfitInfo info = null;
		if (slaveInfos.TryGetValue(_configId, out info))
		{
			// An unknown id is ignored. Only an exact zero removes the entry: for example, a count
			// of 5 minus 3 leaves 2 and fires ProfitCountChange with -3.
			info.count -= _count;
			if (info.count == 0)
			{
				slaveInfos.Remove(_configId);
				EventGenerator.FireEvent<SlaveProfitInfo, int, bool>(GeneratorType.ProfitAdd, info, -_count, _fromworker);
			}
			else
			{
				EventGenerator.FireEvent<SlaveProfitInfo, int, bool>(GeneratorType.ProfitCountChange, info, -_count, _fromworker);
			}
		}
	}
	/// <summary>
	/// 增加产出（批量）
	/// </summary>
	/// <param name="_profits"></param>
	public void AddProfits(Dictionary<int, int> _profits, bool _fromworker = false)
	{
		var iter = _profits.GetEnumerator();
		while (iter.MoveNext())
		{
			this.AddProfit(iter.Current.Key, iter.Current.Value, _fromworker);
		}
	}
	/// <summary>
	/// 获取产出信息
	/// </summary>
	/// <param name="_configId"></param>
	/// <returns></returns>
	public SlaveProfitInfo GetSlaveProfitInfo(int _configId)
	{
		SlaveProfitInfo info = null;
		slaveInfos.TryGetValue(_configId, out info);
		return info;
	}
	/// <summary>
	/// 获取产出数量
	/// </summary>
	/// <param name="_configId"></param>
	/// <returns></returns>
	public int GetProfitCount(int _configId)
	{
		SlaveProfitInfo info = GetSlaveProfitInfo(_configId);
		if (info != null)
		{
			return info.count;
		}
		return 0;
	}
	/// <summary>
	/// 金钱
	/// </summary>
	/// <value>The gold.</value>
	public int gold
	{
		get
		{
			// Reads config id 1 as gold, giving 0 when there is no entry.
			return GetProfitCount(1);
		}
	}
}
