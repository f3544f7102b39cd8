/*
 * Declares protobuf-net message contracts for ProtoBuf's Serializer, which reads and writes each
 * public property under the field number in its ProtoMember attribute. Each class keeps its data
 * in private backing fields behind properties. Repeated data is exposed as read-only lists that
 * the serializer fills by adding items. Purchase nests lists of BuyTransaction, VerifyTransaction
 * and MallBuyHistory, Challenge nests ChallengeLevel, Fam nests FamBuff, OtherPlayer nests
 * ItemInfo and WechatList nests WechatPurchase. Every class also implements IExtensible, so field
 * numbers it does not declare are kept in an extension object rather than lost.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{

	/// <summary>
	/// The ProtoContract Name sets the message name used when a schema is exported; the wire format
	/// itself carries only field numbers, so renaming the C# class does not affect stored bytes.
	/// Serializable additionally allows .NET's own serializers to process the type.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ScenePass")]
	public class ScenePass : IExtensible
	{
		/// <summary>
		/// Readonly and getter-only, so callers mutate the list in place. protobuf-net deserializes
		/// a repeated field by calling Add on the existing list, so reading into an instance that
		/// already holds names appends to them rather than replacing them.
		/// </summary>
		private readonly List<string> _sceneNames = new List<string>();
		/// <summary>
		/// Strings under DataFormat.Default are written as length-delimited UTF-8, one tagged entry
		/// per element. An empty list writes nothing for field 1.
		/// </summary>
		[ProtoMember(1, Name = @"sceneNames", DataFormat = DataFormat.Default)]
		public List<string> sceneNames
		{
			get { return _sceneNames; }
		}

		private readonly List<int> _openAreaIDs = new List<int>();
		/// <summary>
		/// TwosComplement means a plain varint without ZigZag: 300 encodes as the two bytes AC 02,
		/// but any negative ID takes ten bytes. With no IsPacked setting, each element is written
		/// with its own tag.
		/// </summary>
		[ProtoMember(2, Name = @"openAreaIDs", DataFormat = DataFormat.TwosComplement)]
		public List<int> openAreaIDs
		{
			get { return _openAreaIDs; }
		}

		private readonly List<int> _mobRewardIDs = new List<int>();
		[ProtoMember(3, Name = @"mobRewardIDs", DataFormat = DataFormat.TwosComplement)]
		public List<int> mobRewardIDs
		{
			get { return _mobRewardIDs; }
		}

		private int _filenumber;
		/// <summary>
		/// IsRequired makes protobuf-net write this field even when it holds the default 0, so a
		/// reader always sees field 4 present.
		/// </summary>
		[ProtoMember(4, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
		public int filenumber
		{
			get { return _filenumber; }
			set { _filenumber = value; }
		}
		/// <summary>
		/// Holds the fields read from the wire whose numbers this class does not declare, so they
		/// can be written back out when the object is reserialized.
		/// </summary>
		private IExtension extensionObject;
		/// <summary>
		/// Explicit interface implementation used by protobuf-net. It delegates to
		/// Extensible.GetExtensionObject, which lazily creates the store through the ref field only
		/// when createIfMissing is true, and otherwise may return null.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// A pair of integers, both required, so each entry in a containing list always carries both
	/// fields on the wire.
	/// </summary>
	[Serializable, ProtoContract(Name = @"MallBuyHistory")]
	public class MallBuyHistory : IExtensible
	{

		private int _configID;
		[ProtoMember(1, IsRequired = true, Name = @"configID", DataFormat = DataFormat.TwosComplement)]
		public int configID
		{
			get { return _configID; }
			set { _configID = value; }
		}

		private int _count;
		[ProtoMember(2, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Both strings are marked required, so their tags are always emitted when a value is set.
	/// Field numbers 1 and 2 must stay stable for data already stored.
	/// </summary>
	[Serializable, ProtoContract(Name = @"BuyTransaction")]
	public class BuyTransaction : IExtensible
	{

		private string _transaction_id;
		[ProtoMember(1, IsRequired = true, Name = @"transaction_id", DataFormat = DataFormat.Default)]
		public string transaction_id
		{
			get { return _transaction_id; }
			set { _transaction_id = value; }
		}

		private string _purchase_id;
		[ProtoMember(2, IsRequired = true, Name = @"purchase_id", DataFormat = DataFormat.Default)]
		public string purchase_id
		{
			get { return _purchase_id; }
			set { _purchase_id = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Shares the transaction_id field name and number with BuyTransaction but is a separate
	/// message; the two are not linked by the serializer.
	/// </summary>
	[Serializable, ProtoContract(Name = @"VerifyTransaction")]
	public class VerifyTransaction : IExtensible
	{

		private string _transaction_id;
		[ProtoMember(1, IsRequired = true, Name = @"transaction_id", DataFormat = DataFormat.Default)]
		public string transaction_id
		{
			get { return _transaction_id; }
			set { _transaction_id = value; }
		}

		private string _verifyStr;
		[ProtoMember(2, IsRequired = true, Name = @"verifyStr", DataFormat = DataFormat.Default)]
		public string verifyStr
		{
			get { return _verifyStr; }
			set { _verifyStr = value; }
		}

		/// <summary>
		/// An integer code written as a varint; values are not range-checked here.
		/// </summary>
		private int _platform;
		[ProtoMember(3, IsRequired = true, Name = @"platform", DataFormat = DataFormat.TwosComplement)]
		public int platform
		{
			get { return _platform; }
			set { _platform = value; }
		}

		private string _json;
		[ProtoMember(4, IsRequired = true, Name = @"json", DataFormat = DataFormat.Default)]
		public string json
		{
			get { return _json; }
			set { _json = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// The largest contract here, with 33 numbered fields. Three repeated members hold nested
	/// messages and the rest are scalars or strings. Changing any ProtoMember number would make
	/// previously written data decode into the wrong property, so new fields should take unused
	/// numbers above 33.
	/// </summary>
	[Serializable, ProtoContract(Name = @"Purchase")]
	public class Purchase : IExtensible
	{

		private int _buycount;
		[ProtoMember(1, IsRequired = true, Name = @"buycount", DataFormat = DataFormat.TwosComplement)]
		public int buycount
		{
			get { return _buycount; }
			set { _buycount = value; }
		}

		/// <summary>
		/// Each BuyTransaction is written as a length-delimited submessage under tag 2.
		/// Deserializing appends to this list, as with the other read-only lists.
		/// </summary>
		private readonly List<BuyTransaction> _purchases = new List<BuyTransaction>();
		[ProtoMember(2, Name = @"purchases", DataFormat = DataFormat.Default)]
		public List<BuyTransaction> purchases
		{
			get { return _purchases; }
		}

		/// <summary>
		/// Holds VerifyTransaction submessages under tag 3, independent of the purchases list.
		/// </summary>
		private readonly List<VerifyTransaction> _waits = new List<VerifyTransaction>();
		[ProtoMember(3, Name = @"waits", DataFormat = DataFormat.Default)]
		public List<VerifyTransaction> waits
		{
			get { return _waits; }
		}

		private int _money;
		[ProtoMember(4, IsRequired = true, Name = @"money", DataFormat = DataFormat.TwosComplement)]
		public int money
		{
			get { return _money; }
			set { _money = value; }
		}

		/// <summary>
		/// This and several following members are int flags or counters. The code places no limit
		/// on them beyond the int range, and all are always written because they are required.
		/// </summary>
		private int _hasRewardCommont;
		[ProtoMember(5, IsRequired = true, Name = @"hasRewardCommont", DataFormat = DataFormat.TwosComplement)]
		public int hasRewardCommont
		{
			get { return _hasRewardCommont; }
			set { _hasRewardCommont = value; }
		}

		private int _hasRewardShareWeChat;
		[ProtoMember(6, IsRequired = true, Name = @"hasRewardShareWeChat", DataFormat = DataFormat.TwosComplement)]
		public int hasRewardShareWeChat
		{
			get { return _hasRewardShareWeChat; }
			set { _hasRewardShareWeChat = value; }
		}

		private int _hasRewardShareQQ;
		[ProtoMember(7, IsRequired = true, Name = @"hasRewardShareQQ", DataFormat = DataFormat.TwosComplement)]
		public int hasRewardShareQQ
		{
			get { return _hasRewardShareQQ; }
			set { _hasRewardShareQQ = value; }
		}

		private int _adRewardCount;
		[ProtoMember(8, IsRequired = true, Name = @"adRewardCount", DataFormat = DataFormat.TwosComplement)]
		public int adRewardCount
		{
			get { return _adRewardCount; }
			set { _adRewardCount = value; }
		}

		private int _gameTime;
		[ProtoMember(9, IsRequired = true, Name = @"gameTime", DataFormat = DataFormat.TwosComplement)]
		public int gameTime
		{
			get { return _gameTime; }
			set { _gameTime = value; }
		}

		private int _gameVersion;
		[ProtoMember(10, IsRequired = true, Name = @"gameVersion", DataFormat = DataFormat.TwosComplement)]
		public int gameVersion
		{
			get { return _gameVersion; }
			set { _gameVersion = value; }
		}

		/// <summary>
		/// Field 11 carries MallBuyHistory entries. Nothing here merges entries sharing a configID,
		/// so duplicates survive a round trip.
		/// </summary>
		private readonly List<MallBuyHistory> _mallHistorys = new List<MallBuyHistory>();
		[ProtoMember(11, Name = @"mallHistorys", DataFormat = DataFormat.Default)]
		public List<MallBuyHistory> mallHistorys
		{
			get { return _mallHistorys; }
		}

		private int _abilityAddCount;
		[ProtoMember(12, IsRequired = true, Name = @"abilityAddCount", DataFormat = DataFormat.TwosComplement)]
		public int abilityAddCount
		{
			get { return _abilityAddCount; }
			set { _abilityAddCount = value; }
		}

		private int _hangupAddCount;
		[ProtoMember(13, IsRequired = true, Name = @"hangupAddCount", DataFormat = DataFormat.TwosComplement)]
		public int hangupAddCount
		{
			get { return _hangupAddCount; }
			set { _hangupAddCount = value; }
		}

		private int _hasGetVersionAward;
		[ProtoMember(14, IsRequired = true, Name = @"hasGetVersionAward", DataFormat = DataFormat.TwosComplement)]
		public int hasGetVersionAward
		{
			get { return _hasGetVersionAward; }
			set { _hasGetVersionAward = value; }
		}

		private int _zuobi;
		[ProtoMember(15, IsRequired = true, Name = @"zuobi", DataFormat = DataFormat.TwosComplement)]
		public int zuobi
		{
			get { return _zuobi; }
			set { _zuobi = value; }
		}

		private string _name;
		[ProtoMember(16, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}

		private int _buffItemCount;
		[ProtoMember(17, IsRequired = true, Name = @"buffItemCount", DataFormat = DataFormat.TwosComplement)]
		public int buffItemCount
		{
			get { return _buffItemCount; }
			set { _buffItemCount = value; }
		}

		private int _hasBeInvited;
		[ProtoMember(18, IsRequired = true, Name = @"hasBeInvited", DataFormat = DataFormat.TwosComplement)]
		public int hasBeInvited
		{
			get { return _hasBeInvited; }
			set { _hasBeInvited = value; }
		}

		private int _cdKeyMoney;
		[ProtoMember(19, IsRequired = true, Name = @"cdKeyMoney", DataFormat = DataFormat.TwosComplement)]
		public int cdKeyMoney
		{
			get { return _cdKeyMoney; }
			set { _cdKeyMoney = value; }
		}

		private int _goldBoxCount;
		[ProtoMember(20, IsRequired = true, Name = @"goldBoxCount", DataFormat = DataFormat.TwosComplement)]
		public int goldBoxCount
		{
			get { return _goldBoxCount; }
			set { _goldBoxCount = value; }
		}

		private int _bindiCloud;
		[ProtoMember(21, IsRequired = true, Name = @"bindiCloud", DataFormat = DataFormat.TwosComplement)]
		public int bindiCloud
		{
			get { return _bindiCloud; }
			set { _bindiCloud = value; }
		}

		private int _sumViewAddCount;
		[ProtoMember(22, IsRequired = true, Name = @"sumViewAddCount", DataFormat = DataFormat.TwosComplement)]
		public int sumViewAddCount
		{
			get { return _sumViewAddCount; }
			set { _sumViewAddCount = value; }
		}

		private int _flagType;
		[ProtoMember(23, IsRequired = true, Name = @"flagType", DataFormat = DataFormat.TwosComplement)]
		public int flagType
		{
			get { return _flagType; }
			set { _flagType = value; }
		}

		/// <summary>
		/// A long under TwosComplement is a 64-bit varint: non-negative values take one to ten
		/// bytes by magnitude, and negative values always take ten.
		/// </summary>
		private long _lastAdTime;
		[ProtoMember(24, IsRequired = true, Name = @"lastAdTime", DataFormat = DataFormat.TwosComplement)]
		public long lastAdTime
		{
			get { return _lastAdTime; }
			set { _lastAdTime = value; }
		}

		private int _heroFlag;
		[ProtoMember(25, IsRequired = true, Name = @"heroFlag", DataFormat = DataFormat.TwosComplement)]
		public int heroFlag
		{
			get { return _heroFlag; }
			set { _heroFlag = value; }
		}

		private long _lastMeetTime;
		[ProtoMember(26, IsRequired = true, Name = @"lastMeetTime", DataFormat = DataFormat.TwosComplement)]
		public long lastMeetTime
		{
			get { return _lastMeetTime; }
			set { _lastMeetTime = value; }
		}

		private int _meetCount;
		[ProtoMember(27, IsRequired = true, Name = @"meetCount", DataFormat = DataFormat.TwosComplement)]
		public int meetCount
		{
			get { return _meetCount; }
			set { _meetCount = value; }
		}

		private string _keyValue;
		[ProtoMember(28, IsRequired = true, Name = @"keyValue", DataFormat = DataFormat.Default)]
		public string keyValue
		{
			get { return _keyValue; }
			set { _keyValue = value; }
		}

		private string _edsKey;
		[ProtoMember(29, IsRequired = true, Name = @"edsKey", DataFormat = DataFormat.Default)]
		public string edsKey
		{
			get { return _edsKey; }
			set { _edsKey = value; }
		}

		private int _fengDang;
		[ProtoMember(30, IsRequired = true, Name = @"fengDang", DataFormat = DataFormat.TwosComplement)]
		public int fengDang
		{
			get { return _fengDang; }
			set { _fengDang = value; }
		}

		private int _addSlaveBattleNum;
		[ProtoMember(31, IsRequired = true, Name = @"addSlaveBattleNum", DataFormat = DataFormat.TwosComplement)]
		public int addSlaveBattleNum
		{
			get { return _addSlaveBattleNum; }
			set { _addSlaveBattleNum = value; }
		}

		/// <summary>
		/// Field number 32 belongs to this message only; the filenumber members in other classes
		/// use their own numbers, such as 4 in ScenePass and 2 in Challenge.
		/// </summary>
		private int _filenumber;
		[ProtoMember(32, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
		public int filenumber
		{
			get { return _filenumber; }
			set { _filenumber = value; }
		}

		private int _tripleExpCount;
		[ProtoMember(33, IsRequired = true, Name = @"tripleExpCount", DataFormat = DataFormat.TwosComplement)]
		public int tripleExpCount
		{
			get { return _tripleExpCount; }
			set { _tripleExpCount = value; }
		}
		/// <summary>
		/// Same unknown-field store as in the other contracts, per instance of Purchase.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Two required integers written as varints under tags 1 and 2.
	/// </summary>
	[Serializable, ProtoContract(Name = @"BuildSkill")]
	public class BuildSkill : IExtensible
	{

		private int _configid;
		[ProtoMember(1, IsRequired = true, Name = @"configid", DataFormat = DataFormat.TwosComplement)]
		public int configid
		{
			get { return _configid; }
			set { _configid = value; }
		}

		private int _level;
		[ProtoMember(2, IsRequired = true, Name = @"level", DataFormat = DataFormat.TwosComplement)]
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Describes one entry of Challenge.levels. Five int fields and one bool, all required, so
	/// every entry writes six fields.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ChallengeLevel")]
	public class ChallengeLevel : IExtensible
	{

		private int _configid;
		[ProtoMember(1, IsRequired = true, Name = @"configid", DataFormat = DataFormat.TwosComplement)]
		public int configid
		{
			get { return _configid; }
			set { _configid = value; }
		}

		private int _hasPass;
		[ProtoMember(2, IsRequired = true, Name = @"hasPass", DataFormat = DataFormat.TwosComplement)]
		public int hasPass
		{
			get { return _hasPass; }
			set { _hasPass = value; }
		}

		private int _curParameter;
		[ProtoMember(3, IsRequired = true, Name = @"curParameter", DataFormat = DataFormat.TwosComplement)]
		public int curParameter
		{
			get { return _curParameter; }
			set { _curParameter = value; }
		}

		private int _hasOpen;
		[ProtoMember(4, IsRequired = true, Name = @"hasOpen", DataFormat = DataFormat.TwosComplement)]
		public int hasOpen
		{
			get { return _hasOpen; }
			set { _hasOpen = value; }
		}

		private int _curChallengeResult;
		[ProtoMember(5, IsRequired = true, Name = @"curChallengeResult", DataFormat = DataFormat.TwosComplement)]
		public int curChallengeResult
		{
			get { return _curChallengeResult; }
			set { _curChallengeResult = value; }
		}

		/// <summary>
		/// A bool under DataFormat.Default is encoded as a varint 0 or 1.
		/// </summary>
		private bool _getReward;
		[ProtoMember(6, IsRequired = true, Name = @"getReward", DataFormat = DataFormat.Default)]
		public bool getReward
		{
			get { return _getReward; }
			set { _getReward = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Wraps a repeated list of ChallengeLevel submessages plus a required filenumber.
	/// </summary>
	[Serializable, ProtoContract(Name = @"Challenge")]
	public class Challenge : IExtensible
	{
		/// <summary>
		/// Appended to on deserialization, so reading into an already populated Challenge doubles
		/// up existing levels.
		/// </summary>
		private readonly List<ChallengeLevel> _levels = new List<ChallengeLevel>();
		[ProtoMember(1, Name = @"levels", DataFormat = DataFormat.Default)]
		public List<ChallengeLevel> levels
		{
			get { return _levels; }
		}

		private int _filenumber;
		[ProtoMember(2, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
		public int filenumber
		{
			get { return _filenumber; }
			set { _filenumber = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Scalar-only message. The long field below is a varint of up to ten bytes, and the ints are
	/// always emitted because they are required.
	/// </summary>
	[Serializable, ProtoContract(Name = @"HangUp")]
	public class HangUp : IExtensible
	{

		/// <summary>
		/// Stored as a raw long with no unit conversion in this class.
		/// </summary>
		private long _lastLoginTime;
		[ProtoMember(1, IsRequired = true, Name = @"lastLoginTime", DataFormat = DataFormat.TwosComplement)]
		public long lastLoginTime
		{
			get { return _lastLoginTime; }
			set { _lastLoginTime = value; }
		}

		private int _sumGameTime;
		[ProtoMember(2, IsRequired = true, Name = @"sumGameTime", DataFormat = DataFormat.TwosComplement)]
		public int sumGameTime
		{
			get { return _sumGameTime; }
			set { _sumGameTime = value; }
		}

		private int _lastHangID;
		[ProtoMember(3, IsRequired = true, Name = @"lastHangID", DataFormat = DataFormat.TwosComplement)]
		public int lastHangID
		{
			get { return _lastHangID; }
			set { _lastHangID = value; }
		}

		private int _aotoSellEquipFlag;
		[ProtoMember(4, IsRequired = true, Name = @"aotoSellEquipFlag", DataFormat = DataFormat.TwosComplement)]
		public int aotoSellEquipFlag
		{
			get { return _aotoSellEquipFlag; }
			set { _aotoSellEquipFlag = value; }
		}

		private int _filenumber;
		[ProtoMember(5, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
		public int filenumber
		{
			get { return _filenumber; }
			set { _filenumber = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Same shape as MallBuyHistory, with a configid and a count, but a distinct message type.
	/// </summary>
	[Serializable, ProtoContract(Name = @"FamBuff")]
	public class FamBuff : IExtensible
	{

		private int _configid;
		[ProtoMember(1, IsRequired = true, Name = @"configid", DataFormat = DataFormat.TwosComplement)]
		public int configid
		{
			get { return _configid; }
			set { _configid = value; }
		}

		private int _count;
		[ProtoMember(2, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// Member declaration order does not match field numbers: buffs is declared first yet uses tag
	/// 6, between point at 5 and nowRound at 7. Only the numbers matter to protobuf-net, so
	/// reordering declarations is harmless, but renumbering is not.
	/// </summary>
	[Serializable, ProtoContract(Name = @"Fam")]
	public class Fam : IExtensible
	{
		/// <summary>
		/// A repeated FamBuff field under tag 6. It is optional, so an empty list is simply absent
		/// on the wire.
		/// </summary>
		private readonly List<FamBuff> _buffs = new List<FamBuff>();
		[ProtoMember(6, Name = @"buffs", DataFormat = DataFormat.Default)]
		public List<FamBuff> buffs
		{
			get { return _buffs; }
		}

		/// <summary>
		/// This and the following max and now fields are independent ints; nothing in this class
		/// keeps any now value at or below its max counterpart.
		/// </summary>
		private int _maxRound;
		[ProtoMember(1, IsRequired = true, Name = @"maxRound", DataFormat = DataFormat.TwosComplement)]
		public int maxRound
		{
			get { return _maxRound; }
			set { _maxRound = value; }
		}

		private int _maxMobNum;
		[ProtoMember(2, IsRequired = true, Name = @"maxMobNum", DataFormat = DataFormat.TwosComplement)]
		public int maxMobNum
		{
			get { return _maxMobNum; }
			set { _maxMobNum = value; }
		}

		private int _maxBossNum;
		[ProtoMember(3, IsRequired = true, Name = @"maxBossNum", DataFormat = DataFormat.TwosComplement)]
		public int maxBossNum
		{
			get { return _maxBossNum; }
			set { _maxBossNum = value; }
		}

		private int _maxBossLevel;
		[ProtoMember(4, IsRequired = true, Name = @"maxBossLevel", DataFormat = DataFormat.TwosComplement)]
		public int maxBossLevel
		{
			get { return _maxBossLevel; }
			set { _maxBossLevel = value; }
		}

		private int _point;
		[ProtoMember(5, IsRequired = true, Name = @"point", DataFormat = DataFormat.TwosComplement)]
		public int point
		{
			get { return _point; }
			set { _point = value; }
		}

		/// <summary>
		/// Tag 7 follows buffs' tag 6, making the field numbers in this message run 1 to 13 without
		/// gaps.
		/// </summary>
		private int _nowRound;
		[ProtoMember(7, IsRequired = true, Name = @"nowRound", DataFormat = DataFormat.TwosComplement)]
		public int nowRound
		{
			get { return _nowRound; }
			set { _nowRound = value; }
		}

		private int _nowMobNum;
		[ProtoMember(8, IsRequired = true, Name = @"nowMobNum", DataFormat = DataFormat.TwosComplement)]
		public int nowMobNum
		{
			get { return _nowMobNum; }
			set { _nowMobNum = value; }
		}

		private int _nowBossNum;
		[ProtoMember(9, IsRequired = true, Name = @"nowBossNum", DataFormat = DataFormat.TwosComplement)]
		public int nowBossNum
		{
			get { return _nowBossNum; }
			set { _nowBossNum = value; }
		}

		private int _nowBossLevel;
		[ProtoMember(10, IsRequired = true, Name = @"nowBossLevel", DataFormat = DataFormat.TwosComplement)]
		public int nowBossLevel
		{
			get { return _nowBossLevel; }
			set { _nowBossLevel = value; }
		}

		private int _nowpoint;
		[ProtoMember(11, IsRequired = true, Name = @"nowpoint", DataFormat = DataFormat.TwosComplement)]
		public int nowpoint
		{
			get { return _nowpoint; }
			set { _nowpoint = value; }
		}

		private int _maxpoint;
		[ProtoMember(12, IsRequired = true, Name = @"maxpoint", DataFormat = DataFormat.TwosComplement)]
		public int maxpoint
		{
			get { return _maxpoint; }
			set { _maxpoint = value; }
		}

		private int _filenumber;
		[ProtoMember(13, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
		public int filenumber
		{
			get { return _filenumber; }
			set { _filenumber = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	/// <summary>
	/// A summary message that combines an int model, a repeated list of ItemInfo submessages and
	/// six point or value integers.
	/// </summary>
	[Serializable, ProtoContract(Name = @"OtherPlayer")]
	public class OtherPlayer : IExtensible
	{

		private int _model;
		[ProtoMember(1, IsRequired = true, Name = @"model", DataFormat = DataFormat.TwosComplement)]
		public int model
		{
			get { return _model; }
			set { _model = value; }
		}

		/// <summary>
		/// Each ItemInfo is written as a nested length-delimited message under tag 2; the list
		/// fills by Add when read.
		/// </summary>
		private readonly List<ItemInfo> _equipInfos = new List<ItemInfo>();
		[ProtoMember(2, Name = @"equipInfos", DataFormat = DataFormat.Default)]
		public List<ItemInfo> equipInfos
		{
			get { return _equipInfos; }
		}

		private int _achievementPoint;
		[ProtoMember(3, IsRequired = true, Name = @"achievementPoint", DataFormat = DataFormat.TwosComplement)]
		public int achievementPoint
		{
			get { return _achievementPoint; }
			set { _achievementPoint = value; }
		}

		private int _explorePoint;
		[ProtoMember(4, IsRequired = true, Name = @"explorePoint", DataFormat = DataFormat.TwosComplement)]
		public int explorePoint
		{
			get { return _explorePoint; }
			set { _explorePoint = value; }
		}

		private int _challengePoint;
		[ProtoMember(5, IsRequired = true, Name = @"challengePoint", DataFormat = DataFormat.TwosComplement)]
		public int challengePoint
		{
			get { return _challengePoint; }
			set { _challengePoint = value; }
		}

		private int _famPoint;
		[ProtoMember(6, IsRequired = true, Name = @"famPoint", DataFormat = DataFormat.TwosComplement)]
		public int famPoint
		{
			get { return _famPoint; }
			set { _famPoint = value; }
		}

		private int _towerPoint;
		[ProtoMember(7, IsRequired = true, Name = @"towerPoint", DataFormat = DataFormat.TwosComplement)]
		public int towerPoint
		{
			get { return _towerPoint; }
			set { _towerPoint = value; }
		}

		private int _combatVal;
		[ProtoMember(8, IsRequired = true, Name = @"combatVal", DataFormat = DataFormat.TwosComplement)]
		public int combatVal
		{
			get { return _combatVal; }
			set { _combatVal = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

    
    /// <summary>
    /// A single repeated field of WechatPurchase submessages, plus the unknown-field store. With an
    /// empty list, the serialized message is zero bytes long.
    /// </summary>
    [Serializable, ProtoContract(Name = @"WechatList")]
    public class WechatList : IExtensible
    {
        /// <summary>
        /// Tag 1 is the only declared field, so any other field number read from the wire goes into
        /// extensionObject.
        /// </summary>
        private readonly List<WechatPurchase> _info = new List<WechatPurchase>();
        [ProtoMember(1, Name = @"info", DataFormat = DataFormat.Default)]
        public List<WechatPurchase> info
        {
            get { return _info; }
        }

        /// <summary>
        /// Lazily filled with unknown fields on read and written back on the next serialization, so
        /// newer senders' extra fields pass through unchanged.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

}
