/*
 * Fetches server leaderboards over HTTP and caches each one as a ServerRankNode keyed by rank
 * type. QueryRank builds the request form: for slave ranks it sends the player's slaves as JSON,
 * and for the others it sends the type, the player's own score and a serialized OtherPlayer
 * snapshot. A Hashtable reply goes to UpdateRank, which refills the cached node and fires
 * RankUpdate, and the callback then reports success. OpenRank checks the build, the network and
 * the player name before opening RankWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NFMsg;
using UnityEngine;
/// <summary>
/// 服务器排行版节点
/// </summary>
public class ServerRankNode
{
	public ServerRankType type;
	public int myRank;
	/// <summary>
	/// Holds the realtime seconds at the last update.
	/// </summary>
	public float lastTime;
	public List<RankInfo> list = new List<RankInfo>();

	public ServerRankNode(ServerRankType _type)
	{
		this.type = _type;
	}
}
public class RankManager : GameDataBase
{
	/// <summary>
	/// Holds one node per rank type, created on the first update and reused afterwards.
	/// </summary>
	private Dictionary<ServerRankType, ServerRankNode> mDicNode = new Dictionary<ServerRankType, ServerRankNode>();
	private static RankManager Instance;
	public static RankManager GetInst()
	{
		return Instance;
	}
	public override void Init()
	{
		Instance = this;
	}
    public override void Clear()
    {
       
    }
    /// <summary>
    /// 获取对应的服务器排行版
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public ServerRankNode GetServerRank(ServerRankType _type)
	{
		ServerRankNode node;
		if (mDicNode.TryGetValue(_type, out node))
		{
			return node;
		}
		return null;
	}
	/// <summary>
	/// 更新排行版
	/// </summary>
	/// <param name="_hash"></param>
	public void UpdateRank(Hashtable _hash)
	{
		// A reply without a type field falls back to type 0.
		int type = 0;
		if (_hash.Contains("type"))
		{
			type = int.Parse(_hash["type"].ToString());
		}
		ServerRankNode rankNode = GetServerRank((ServerRankType)type);
		if (rankNode == null)
		{
			rankNode = new ServerRankNode((ServerRankType)type);
			mDicNode.Add(rankNode.type, rankNode);
		}
		rankNode.lastTime = Time.realtimeSinceStartup;
		if (_hash.Contains("myrank"))
		{
			rankNode.myRank = int.Parse(_hash["myrank"].ToString());
		}
		// The list is refilled on every update, while myRank keeps its old value when the reply
		// leaves it out.
		rankNode.list.Clear();
		if (_hash.Contains("userinfo"))
		{
			ArrayList infoTable = (ArrayList)_hash["userinfo"];
			for (int i = 0; i < infoTable.Count; i++)
			{
				Hashtable infoHash = (Hashtable)infoTable[i];
				RankInfo info = new RankInfo();
				// The rank comes from reply order rather than from a field, so the third entry
				// gets rank 3.
				info.rank = i + 1;
				if (infoHash.Contains("id"))
				{
					info.accountID = infoHash["id"].ToString();
				}
				else
				{
					info.accountID = "";
				}
				// Name and score are read without a Contains check, so each entry must carry both,
				// and score must parse as an int.
				info.name = infoHash["name"].ToString();
				if(infoHash.Contains("petname"))
				{
					info.info = infoHash["petname"].ToString();
				}
				else
				{
					info.info = "";
				}
				info.point = int.Parse(infoHash["score"].ToString());
				rankNode.list.Add(info);
			}
		}
		EventGenerator.FireEvent(GeneratorType.RankUpdate, rankNode.type);
	}
	/// <summary>
	/// 获取排行版对应的自己的得分
	/// </summary>
	/// <param name="_rankType"></param>
	/// <returns></returns>
	public int GetRankValue(ServerRankType _rankType)
	{
		// Any type without a case, slave included, returns 0.
		switch (_rankType)
		{
			case ServerRankType.achievement:
				return AchievementManager.GetInst().achievementPoint;
			case ServerRankType.challenge:
				return (int)ChallengeLevelManger.GetInst().challengePoint;
			case ServerRankType.fam:
				return FamManager.GetInst().maxHightPoint;
			case ServerRankType.combatval:
				return PlayerInfo.instance.GetCombatValue();
			case ServerRankType.explore:
				return ScenePassManager.GetInst().passCount;
			case ServerRankType.tower:
				return PlayerInfo.instance.towerMaxLevel;
		}
		return 0;
	}
	/// <summary>
	/// 打开排行版
	/// </summary>
	/// <param name="_rankType"></param>
	public void OpenRank(ServerRankType _rankType)
	{
		// The checks run in this order and each one that stops returns early: test build, no
		// network, missing player name. Mobile data asks for confirmation before opening.
		if (MainGame.Instance.IsTestVersion())
		{
			GameNotice.ShowConfrimWindow(245, null, (a) =>
			{
				NativeUtils.JoinQQGroup();
			});
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameNotice.ShowNotcie(31);
			return;
		}
		if (string.IsNullOrEmpty(IapManager.GetInst().playerName))
		{
			GameUtils.TakePlayerName(null);
			return;
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			GameNotice.ShowConfrimWindow(127, (a) =>
			{
				UIManager.Instance.OpenWindow<RankWindow>().OpenRank(_rankType);
			}, null);
			return;
		}
		UIManager.Instance.OpenWindow<RankWindow>().OpenRank(_rankType);
	}
	/// <summary>
	/// 获取排行版名字
	/// </summary>
	public string GetRankName(ServerRankType _type)
	{
		var strs = LanguageManager.Instance.GetLanguageBuf(823);
		// Indexes a language string array by the enum value; a missing array or an out-of-range
		// type gives an empty string.
		if (strs != null && (int)_type < strs.Length)
			return strs[(int)_type];
		return "";
	}
	/// <summary>
	/// 获取对于排行版的数据名
	/// </summary>
	/// <param name="_type"></param>
	public string GetRankValueName(ServerRankType _type)
	{
		var strs = LanguageManager.Instance.GetLanguageBuf(824);
		if (strs != null && (int)_type < strs.Length)
			return strs[(int)_type];
		return "";
	}
	public void QueryRank(ServerRankType _type, Action<bool> _ca)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		// The platform field is "editor" when IapManager's isZuoBi is set, and "android"
		// otherwise.
		if (IapManager.GetInst().isZuoBi)
		{
			dic["platform"] = "editor";
		}
		else
		{
			dic["platform"] = "android";
		}
		if (_type == ServerRankType.slave)
		{
			List<SlaveInfo> _slaveList = PlayerInfo.instance.GetSlaveInfoList();
			ArrayList slaves = new ArrayList();
			for (int i = 0; i < _slaveList.Count; i++)
			{
				Hashtable pet = new Hashtable();
				pet["name"] = _slaveList[i].name;
				pet["id"] = _slaveList[i].id.ToString();
				pet["combatval"] = _slaveList[i].GetCombatValue().ToString();
				slaves.Add(pet);
			}
			// Slaves are sent as a JSON array of name, id and combat value, all as strings.
			dic["pet"] = MiniJSON.jsonEncode(slaves);
			WebLoader.Instance.DownLoad("pet_sort.php?", false, dic, (r, www, _text) =>
			{
				if (r == WWWFormResult.Success)
				{
					// Only a decoded Hashtable counts as success; any other decode result or a
					// failed request reports false.
					object parseObj = MiniJSON.jsonDecode(_text);
					if (parseObj is Hashtable)
					{
						Hashtable parseResult = (Hashtable)parseObj;
						UpdateRank(parseResult);
						if (_ca != null)
							_ca(true);
					}
					else
					{
						if (_ca != null)
							_ca(false);
					}
				}
				else
				{
					if (_ca != null)
						_ca(false);

				}
			});
			return;
		}
		// Ranks other than slave send the type number and the player's own score from
		// GetRankValue.
		dic["type"] = ((int)_type).ToString();
		dic["score"] = GetRankValue(_type).ToString();
		WebLoader.Instance.DownLoad("sort.php?", false, dic, (r, www, _text) =>
		 {
			 if (r == WWWFormResult.Success)
			 {
				 object parseObj = MiniJSON.jsonDecode(_text);
				 if (parseObj is Hashtable)
				 {
					 Hashtable parseResult = (Hashtable)parseObj;
					 UpdateRank(parseResult);
					 if (_ca != null)
						 _ca(true);
				 }
				 else
				 {
					 if (_ca != null)
						 _ca(false);
				 }
			 }
			 else
			 {
				 if (_ca != null)
					 _ca(false);

			 }
		 }, (form) =>
		 {
			 // The form callback attaches an OtherPlayer protobuf, holding the model, the
			 // equipment and six rank scores, as binary field "equip".
			 MemoryStream memory = new MemoryStream();
			 OtherPlayer msg = new OtherPlayer();
			 msg.model = PlayerInfo.instance.heroID;
			 PlayerInfo.instance.curPlayerEquipInfo.SaveEquips(msg.equipInfos);
			 msg.achievementPoint = GetRankValue(ServerRankType.achievement);
			 msg.explorePoint = GetRankValue(ServerRankType.explore);
			 msg.challengePoint = GetRankValue(ServerRankType.challenge);
			 msg.famPoint = GetRankValue(ServerRankType.fam);
			 msg.towerPoint = GetRankValue(ServerRankType.tower);
			 msg.combatVal = GetRankValue(ServerRankType.combatval);
			 ProtoBuf.Serializer.Serialize<OtherPlayer>(memory, msg);
			 byte[] content = memory.ToArray();
			 form.AddBinaryData("equip", content);
			 memory.Close();
		 });
	}
}
