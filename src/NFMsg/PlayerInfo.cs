/*
 * Holds a whole player snapshot as one protobuf-net message of 52 required scalar fields (49 ints,
 * two longs and one string) and 15 repeated lists, numbered 1 to 67 with no gaps or repeats.
 * Nested lists pull in the other messages here, such as ItemInfo with its suits and spec
 * properties, GameMemory and TreeSkill, so serializing one instance walks the whole tree. Every
 * property only stores what it is given; no setter validates, clamps or links values to each
 * other. Wire identity comes from the ProtoMember numbers, not from the order in which members are
 * declared.
 */
namespace NFMsg
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerInfo")]
  public partial class PlayerInfo : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The empty constructor leaves every number at zero, edsKey null and every list empty;
    /// protobuf-net then fills fields in as it reads them.
    /// </summary>
    public PlayerInfo() {}
    
    /// <summary>
    /// Backing fields for the scalar properties. Each list keeps its own readonly field next to its
    /// property further down, which has no effect on the wire layout.
    /// </summary>
    private long _id;
    private int _exp;
    private int _level;
    private int _abilityPoint;
    private int _highestFloor;
    private int _achievementPoint;
    private int _highestKillLevel;
    private int _storyPoint;
    private int _hp;
    private int _mp;
    private int _workerCount;
    private int _gold;
    private int _hasChooseInitAbility;
    private int _eatHpCount;
    private int _hangUpTripleCount;
    private int _useFloorCount;
    private int _jiaoHuaZhongDu;
    private int _nowEquipIndex;
    private int _nowRevivedCount;
    private int _torchRound;
    private int _secreAreaRound;
    private int _lastHp;
    private int _lastMp;
    private int _newGift;
    private int _invitaFlag;
    private int _compassCount;
    private int _towerMaxLevel;
    private int _towerLevel;
    private int _rechargeFlag;
    private int _towerPoint;
    private int _newRechargeFlag;
    private int _beiguValue;
    private int _beiguCost;
    private int _beiguSumBomb;
    private int _dieCount;
    private int _damnationHurt;
    private int _heroId;
    private int _heroFlag;
    private int _aotoCombatCount;
    /// <summary>
    /// The only string field; it starts out null when the object is built with the constructor.
    /// </summary>
    private string _edsKey;
    private int _flagValue;
    private int _shierZuilong;
    private int _resetTreeCount;
    private long _nowBattleID;
    private int _hongLianCount;
    private int _musicGame;
    private int _filenumber;
    private int _anqiyuan;
    private int _anqiyuanKillCount;
    private int _tripleExpCount;
    private int _huanJingZhiQiang;
    private int _wangZheZhiJian;
    /// <summary>
    /// Field 1 holds a 64-bit integer as a two's-complement varint with key (1 &lt;&lt; 3) | 0 = 8.
    /// An id of 300 takes two value bytes, while any negative id takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int exp
    {
      get { return _exp; }
      set { _exp = value; }
    }
    /// <summary>
    /// Required scalars are written even when zero, so a freshly built PlayerInfo still emits every
    /// int and long field with its zero value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int level
    {
      get { return _level; }
      set { _level = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"abilityPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int abilityPoint
    {
      get { return _abilityPoint; }
      set { _abilityPoint = value; }
    }
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"highestFloor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int highestFloor
    {
      get { return _highestFloor; }
      set { _highestFloor = value; }
    }
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"achievementPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int achievementPoint
    {
      get { return _achievementPoint; }
      set { _achievementPoint = value; }
    }
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"highestKillLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int highestKillLevel
    {
      get { return _highestKillLevel; }
      set { _highestKillLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"storyPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int storyPoint
    {
      get { return _storyPoint; }
      set { _storyPoint = value; }
    }
    /// <summary>
    /// Written as a plain varint rather than zigzag, so a negative hp such as -1 costs ten value
    /// bytes plus the key, eleven in all, while small positive values take one or two.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hp
    {
      get { return _hp; }
      set { _hp = value; }
    }
    [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"mp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int mp
    {
      get { return _mp; }
      set { _mp = value; }
    }
    /// <summary>
    /// Every list here is readonly, created with the object and has no setter, so it is never null
    /// and decoded entries are added into it. Reading into an instance that already holds entries
    /// appends to them instead of replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Property> _additionalProperty = new global::System.Collections.Generic.List<Property>();
    [global::ProtoBuf.ProtoMember(11, Name=@"additionalProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Property> additionalProperty
    {
      get { return _additionalProperty; }
    }

    /// <summary>
    /// Each ItemInfo is written as its own length-prefixed entry with key (12 &lt;&lt; 3) | 2 = 98,
    /// so the list size sets how many entries appear, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ItemInfo> _equipInfos = new global::System.Collections.Generic.List<ItemInfo>();
    [global::ProtoBuf.ProtoMember(12, Name=@"equipInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ItemInfo> equipInfos
    {
      get { return _equipInfos; }
    }

    /// <summary>
    /// Three lists share the Ability element type under separate fields 13, 15 and 16. The field
    /// number, not the element type, decides which list an entry lands in when read.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Ability> _abilityInfos = new global::System.Collections.Generic.List<Ability>();
    [global::ProtoBuf.ProtoMember(13, Name=@"abilityInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Ability> abilityInfos
    {
      get { return _abilityInfos; }
    }

    /// <summary>
    /// Field 14 sits between list fields 13 and 15 because scalars and lists share one numbering.
    /// On the wire the key's wire type, 0 for varints and 2 for nested messages, tells the reader
    /// how to decode or skip each field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, IsRequired = true, Name=@"workerCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int workerCount
    {
      get { return _workerCount; }
      set { _workerCount = value; }
    }
    /// <summary>
    /// Field 15 is the last number whose key fits in one byte: (15 &lt;&lt; 3) | 2 = 122, which is
    /// below 128.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Ability> _economyAbilityInfos = new global::System.Collections.Generic.List<Ability>();
    [global::ProtoBuf.ProtoMember(15, Name=@"economyAbilityInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Ability> economyAbilityInfos
    {
      get { return _economyAbilityInfos; }
    }

    /// <summary>
    /// From field 16 on, keys need two bytes: (16 &lt;&lt; 3) | 2 = 130 is at least 128, so it
    /// becomes the varint bytes 0x82 0x01. Every later field up to 67 also uses two key bytes.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Ability> _slaveAbilityInfos = new global::System.Collections.Generic.List<Ability>();
    [global::ProtoBuf.ProtoMember(16, Name=@"slaveAbilityInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Ability> slaveAbilityInfos
    {
      get { return _slaveAbilityInfos; }
    }

    [global::ProtoBuf.ProtoMember(17, IsRequired = true, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int gold
    {
      get { return _gold; }
      set { _gold = value; }
    }
    /// <summary>
    /// Kept as an int like the other flag-named fields, so any value, not just 0 or 1, round-trips
    /// unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(18, IsRequired = true, Name=@"hasChooseInitAbility", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hasChooseInitAbility
    {
      get { return _hasChooseInitAbility; }
      set { _hasChooseInitAbility = value; }
    }
    private readonly global::System.Collections.Generic.List<WeaponProficiency> _weaponProficiency = new global::System.Collections.Generic.List<WeaponProficiency>();
    [global::ProtoBuf.ProtoMember(19, Name=@"weaponProficiency", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<WeaponProficiency> weaponProficiency
    {
      get { return _weaponProficiency; }
    }

    private readonly global::System.Collections.Generic.List<BuildSkill> _buildSkills = new global::System.Collections.Generic.List<BuildSkill>();
    [global::ProtoBuf.ProtoMember(20, Name=@"buildSkills", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<BuildSkill> buildSkills
    {
      get { return _buildSkills; }
    }

    [global::ProtoBuf.ProtoMember(21, IsRequired = true, Name=@"eatHpCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int eatHpCount
    {
      get { return _eatHpCount; }
      set { _eatHpCount = value; }
    }
    [global::ProtoBuf.ProtoMember(22, IsRequired = true, Name=@"hangUpTripleCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hangUpTripleCount
    {
      get { return _hangUpTripleCount; }
      set { _hangUpTripleCount = value; }
    }
    [global::ProtoBuf.ProtoMember(23, IsRequired = true, Name=@"useFloorCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int useFloorCount
    {
      get { return _useFloorCount; }
      set { _useFloorCount = value; }
    }
    [global::ProtoBuf.ProtoMember(24, IsRequired = true, Name=@"jiaoHuaZhongDu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int jiaoHuaZhongDu
    {
      get { return _jiaoHuaZhongDu; }
      set { _jiaoHuaZhongDu = value; }
    }
    /// <summary>
    /// A plain int with no link in this class to equipInfos or secondEquipInfos; nothing here
    /// checks that it falls within either list's range.
    /// </summary>
    [global::ProtoBuf.ProtoMember(25, IsRequired = true, Name=@"nowEquipIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int nowEquipIndex
    {
      get { return _nowEquipIndex; }
      set { _nowEquipIndex = value; }
    }
    /// <summary>
    /// A second ItemInfo list under field 26, kept apart from equipInfos in field 12. Entries read
    /// from the wire land in whichever list their field number names, so the two never mix.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ItemInfo> _secondEquipInfos = new global::System.Collections.Generic.List<ItemInfo>();
    [global::ProtoBuf.ProtoMember(26, Name=@"secondEquipInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ItemInfo> secondEquipInfos
    {
      get { return _secondEquipInfos; }
    }

    [global::ProtoBuf.ProtoMember(27, IsRequired = true, Name=@"nowRevivedCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int nowRevivedCount
    {
      get { return _nowRevivedCount; }
      set { _nowRevivedCount = value; }
    }
    [global::ProtoBuf.ProtoMember(28, IsRequired = true, Name=@"torchRound", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int torchRound
    {
      get { return _torchRound; }
      set { _torchRound = value; }
    }
    [global::ProtoBuf.ProtoMember(29, IsRequired = true, Name=@"secreAreaRound", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int secreAreaRound
    {
      get { return _secreAreaRound; }
      set { _secreAreaRound = value; }
    }
    /// <summary>
    /// lastHp and lastMp are fields 30 and 31, separate from hp and mp in fields 9 and 10; setting
    /// one pair never updates the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(30, IsRequired = true, Name=@"lastHp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int lastHp
    {
      get { return _lastHp; }
      set { _lastHp = value; }
    }
    [global::ProtoBuf.ProtoMember(31, IsRequired = true, Name=@"lastMp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int lastMp
    {
      get { return _lastMp; }
      set { _lastMp = value; }
    }
    /// <summary>
    /// Each GameMemory entry carries its own configId and time, so the list can hold repeated
    /// configIds and keeps the order in which it was filled.
    /// </summary>
    private readonly global::System.Collections.Generic.List<GameMemory> _memorys = new global::System.Collections.Generic.List<GameMemory>();
    [global::ProtoBuf.ProtoMember(32, Name=@"memorys", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<GameMemory> memorys
    {
      get { return _memorys; }
    }

    [global::ProtoBuf.ProtoMember(33, IsRequired = true, Name=@"newGift", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int newGift
    {
      get { return _newGift; }
      set { _newGift = value; }
    }
    /// <summary>
    /// Holds SceneObjBuff messages under field 34; like every list here, it is written in list
    /// order and read back in that same order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<SceneObjBuff> _objbuff = new global::System.Collections.Generic.List<SceneObjBuff>();
    [global::ProtoBuf.ProtoMember(34, Name=@"objbuff", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SceneObjBuff> objbuff
    {
      get { return _objbuff; }
    }

    [global::ProtoBuf.ProtoMember(35, IsRequired = true, Name=@"invitaFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int invitaFlag
    {
      get { return _invitaFlag; }
      set { _invitaFlag = value; }
    }
    [global::ProtoBuf.ProtoMember(36, IsRequired = true, Name=@"compassCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int compassCount
    {
      get { return _compassCount; }
      set { _compassCount = value; }
    }
    /// <summary>
    /// towerMaxLevel and towerLevel are independent fields; this class does not keep towerLevel at
    /// or below towerMaxLevel.
    /// </summary>
    [global::ProtoBuf.ProtoMember(37, IsRequired = true, Name=@"towerMaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int towerMaxLevel
    {
      get { return _towerMaxLevel; }
      set { _towerMaxLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(38, IsRequired = true, Name=@"towerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int towerLevel
    {
      get { return _towerLevel; }
      set { _towerLevel = value; }
    }
    [global::ProtoBuf.ProtoMember(39, IsRequired = true, Name=@"rechargeFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rechargeFlag
    {
      get { return _rechargeFlag; }
      set { _rechargeFlag = value; }
    }
    /// <summary>
    /// SlaveInfo entries under field 40 are distinct from slaveAbilityInfos in field 16, which
    /// holds Ability messages instead.
    /// </summary>
    private readonly global::System.Collections.Generic.List<SlaveInfo> _slaves = new global::System.Collections.Generic.List<SlaveInfo>();
    [global::ProtoBuf.ProtoMember(40, Name=@"slaves", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SlaveInfo> slaves
    {
      get { return _slaves; }
    }

    [global::ProtoBuf.ProtoMember(41, IsRequired = true, Name=@"towerPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int towerPoint
    {
      get { return _towerPoint; }
      set { _towerPoint = value; }
    }
    [global::ProtoBuf.ProtoMember(42, IsRequired = true, Name=@"newRechargeFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int newRechargeFlag
    {
      get { return _newRechargeFlag; }
      set { _newRechargeFlag = value; }
    }
    /// <summary>
    /// beiguValue, beiguCost and beiguSumBomb are independent fields 43 to 45; nothing in this
    /// class derives one from the others.
    /// </summary>
    [global::ProtoBuf.ProtoMember(43, IsRequired = true, Name=@"beiguValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int beiguValue
    {
      get { return _beiguValue; }
      set { _beiguValue = value; }
    }
    [global::ProtoBuf.ProtoMember(44, IsRequired = true, Name=@"beiguCost", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int beiguCost
    {
      get { return _beiguCost; }
      set { _beiguCost = value; }
    }
    [global::ProtoBuf.ProtoMember(45, IsRequired = true, Name=@"beiguSumBomb", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int beiguSumBomb
    {
      get { return _beiguSumBomb; }
      set { _beiguSumBomb = value; }
    }
    [global::ProtoBuf.ProtoMember(46, IsRequired = true, Name=@"dieCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dieCount
    {
      get { return _dieCount; }
      set { _dieCount = value; }
    }
    [global::ProtoBuf.ProtoMember(47, IsRequired = true, Name=@"damnationHurt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int damnationHurt
    {
      get { return _damnationHurt; }
      set { _damnationHurt = value; }
    }
    /// <summary>
    /// heroId and heroFlag are stored side by side with no check between them, so one may be set
    /// while the other stays zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(48, IsRequired = true, Name=@"heroId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int heroId
    {
      get { return _heroId; }
      set { _heroId = value; }
    }
    [global::ProtoBuf.ProtoMember(49, IsRequired = true, Name=@"heroFlag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int heroFlag
    {
      get { return _heroFlag; }
      set { _heroFlag = value; }
    }
    /// <summary>
    /// These repeated ints are not packed, so each element carries its own key, (50 &lt;&lt; 3) | 0
    /// = 400, encoded as the two bytes 0x90 0x03. The list [5, 7] therefore costs 2 + 1 + 2 + 1 = 6
    /// bytes, and duplicates are kept.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _mobAddBuff = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(50, Name=@"mobAddBuff", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> mobAddBuff
    {
      get { return _mobAddBuff; }
    }

    /// <summary>
    /// Each TreeSkill entry holds a configId and a level; the list may hold the same configId more
    /// than once, since nothing here removes duplicates.
    /// </summary>
    private readonly global::System.Collections.Generic.List<TreeSkill> _trees = new global::System.Collections.Generic.List<TreeSkill>();
    [global::ProtoBuf.ProtoMember(51, Name=@"trees", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<TreeSkill> trees
    {
      get { return _trees; }
    }

    [global::ProtoBuf.ProtoMember(52, IsRequired = true, Name=@"aotoCombatCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int aotoCombatCount
    {
      get { return _aotoCombatCount; }
      set { _aotoCombatCount = value; }
    }
    /// <summary>
    /// Written as a length-prefixed UTF-8 string under key (53 &lt;&lt; 3) | 2 = 426, encoded as
    /// 0xAA 0x03. The string is stored exactly as set, with no trimming or checking.
    /// </summary>
    [global::ProtoBuf.ProtoMember(53, IsRequired = true, Name=@"edsKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string edsKey
    {
      get { return _edsKey; }
      set { _edsKey = value; }
    }
    [global::ProtoBuf.ProtoMember(54, IsRequired = true, Name=@"flagValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int flagValue
    {
      get { return _flagValue; }
      set { _flagValue = value; }
    }
    [global::ProtoBuf.ProtoMember(55, IsRequired = true, Name=@"shierZuilong", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int shierZuilong
    {
      get { return _shierZuilong; }
      set { _shierZuilong = value; }
    }
    [global::ProtoBuf.ProtoMember(56, IsRequired = true, Name=@"resetTreeCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int resetTreeCount
    {
      get { return _resetTreeCount; }
      set { _resetTreeCount = value; }
    }
    /// <summary>
    /// The second 64-bit field besides id; as with id, a negative value costs ten varint bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(57, IsRequired = true, Name=@"nowBattleID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long nowBattleID
    {
      get { return _nowBattleID; }
      set { _nowBattleID = value; }
    }
    [global::ProtoBuf.ProtoMember(58, IsRequired = true, Name=@"hongLianCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hongLianCount
    {
      get { return _hongLianCount; }
      set { _hongLianCount = value; }
    }
    [global::ProtoBuf.ProtoMember(59, IsRequired = true, Name=@"musicGame", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int musicGame
    {
      get { return _musicGame; }
      set { _musicGame = value; }
    }
    [global::ProtoBuf.ProtoMember(60, IsRequired = true, Name=@"filenumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int filenumber
    {
      get { return _filenumber; }
      set { _filenumber = value; }
    }
    [global::ProtoBuf.ProtoMember(61, IsRequired = true, Name=@"anqiyuan", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int anqiyuan
    {
      get { return _anqiyuan; }
      set { _anqiyuan = value; }
    }
    [global::ProtoBuf.ProtoMember(62, IsRequired = true, Name=@"anqiyuanKillCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int anqiyuanKillCount
    {
      get { return _anqiyuanKillCount; }
      set { _anqiyuanKillCount = value; }
    }
    [global::ProtoBuf.ProtoMember(63, IsRequired = true, Name=@"tripleExpCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int tripleExpCount
    {
      get { return _tripleExpCount; }
      set { _tripleExpCount = value; }
    }
    [global::ProtoBuf.ProtoMember(64, IsRequired = true, Name=@"huanJingZhiQiang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int huanJingZhiQiang
    {
      get { return _huanJingZhiQiang; }
      set { _huanJingZhiQiang = value; }
    }
    /// <summary>
    /// shengjian and buMieNumber, fields 65 and 67, are unpacked int lists encoded the same way as
    /// mobAddBuff, with field 66 between them as a single required int.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _shengjian = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(65, Name=@"shengjian", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> shengjian
    {
      get { return _shengjian; }
    }

    /// <summary>
    /// Field 66 has key (66 &lt;&lt; 3) | 0 = 528, encoded as the two bytes 0x90 0x04.
    /// </summary>
    [global::ProtoBuf.ProtoMember(66, IsRequired = true, Name=@"wangZheZhiJian", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int wangZheZhiJian
    {
      get { return _wangZheZhiJian; }
      set { _wangZheZhiJian = value; }
    }
    private readonly global::System.Collections.Generic.List<int> _buMieNumber = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(67, Name=@"buMieNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> buMieNumber
    {
      get { return _buMieNumber; }
    }

    /// <summary>
    /// Collects any fields read from the wire whose numbers this class does not declare, such as
    /// ones above 67, so they are written back out when the object is serialized again. The store
    /// is created on first need when createIfMissing is true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
