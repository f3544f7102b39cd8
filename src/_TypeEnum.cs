using System;
using System.Collections.Generic;

public enum AbilityTabType
{
	actor = 0,
	building = 1,
}

/// <summary>
/// Numbered 0 to 125 without gaps; Property, at 0, is also the value of an unset AbilityType.
/// </summary>
public enum AbilityType
{
	Property = 0,
	LianJi = 1,
	TuLu = 2,
	LingHunShouGe = 3,
	GuZhuYiZhi = 4,
	YingYong = 5,
	WanQiang = 6,
	ZaiSheng = 7,
	XingYunNvShen = 8,
	ShengMingTouQu = 9,
	BuBuWeiYing = 10,
	GuLi = 11,
	HaoZhan = 12,
	YaoJiDaShi = 13,
	MaoXianJia = 14,
	BuWenDingDaoDianTi = 15,
	FanZhi = 16,
	ZhongShang = 17,
	RuoDian = 18,
	LeiShuXingXiShou = 19,
	HuoShuXingXiShou = 20,
	DuShuXingXiShou = 21,
	BingShuXingXiShou = 22,
	NengLiangXiQu = 23,
	JingJi = 24,
	JiaoHua = 25,
	JiaoHuaTwo = 26,
	JiaoHuaThree = 27,
	ZiLiao = 28,
	FenLie = 29,
	HeBing = 30,
	TanLan = 31,
	MpHuiFu = 32,
	RouBo = 33,
	NaiDa = 34,
	BaoFa = 35,
	XuShiDaiFa = 36,
	TianShiJuanGu = 37,
	QianFuBing = 38,
	QianFuHuo = 39,
	QianFuDu = 40,
	QianFuThunder = 41,
	QianFuYuanSu = 42,
	ChaoFeng = 43,
	JingZhun = 44,
	ZiBao = 45,
	XuanGuang = 46,
	AttackAddBuff = 47,
	HurtAddBuff = 48,
	HurtDelBuff = 49,
	HpAddBuff = 50,
	EatHpAddBuff = 51,
	BianShen = 52,
	XuePingQiangHua = 53,
	MoveAddBuff = 54,
	MoveAddHp = 55,
	DamageMianYi = 56,
	JuRen = 57,
	JuRenTwo = 58,
	GuDu = 59,
	JiaSi = 60,
	ZhongJi = 61,
	BingDong = 62,
	DianRan = 63,
	ZhongDu = 64,
	GuangHuan = 65,
	NuLiZhu = 66,
	JiTui = 67,
	FuChou = 68,
	HunDunGongJi = 69,
	ShiDun = 70,
	ShiDunTwo = 71,
	ChongSheng = 72,
	TuLong = 73,
	PenHuo = 74,
	PenHuoTwo = 75,
	PenhuoThree = 76,
	FuHuo = 77,
	FanJi = 78,
	XingTai = 79,
	Fushi = 80,
	DuSu = 81,
	HeroHurt = 82,
	ZheShe = 83,
	ShengQi = 84,
	YuanQi = 85,
	YuanQiTwo = 86,
	BingZhui = 87,
	HurtShare = 88,
	TuLongDefense = 89,
	WeiShe = 90,
	MpToHp = 91,
	YuanChengFanTan = 92,
	WuWei = 93,
	DuBao = 94,
	TiaoPi = 95,
	LueDuo = 96,
	ShanBiAddBuff = 97,
	CriticaAddBuff = 98,
	ShunYi = 99,
	ShunYiTwo = 100,
	HurtAddHp = 101,
	ChengMoAttack = 102,
	ZhiMingDaJi = 103,
	BingShuangDaJi = 104,
	BaoFu = 105,
	XingYun = 106,
	DaZaiBian = 107,
	MoHuaPiFu = 108,
	MoHuaPiFuTwo = 109,
	YuanSuHuiFu = 110,
	TianShenXiaFan = 111,
	NengLiangJiZhong = 112,
	HeiAnBaoZha = 113,
	HeiAnQinXi = 114,
	JueDuiHeiAn = 115,
	XueTong = 116,
	FenLieShangHai = 117,
	QieGe = 118,
	WangZheZhiJian = 119,
	NuCheShu = 120,
	TouShiCheShu = 121,
	BuMie = 122,
	HuDunQiangHua = 123,
	MoFaDun = 124,
	FanShang = 125,
}

/// <summary>
/// Members are identified by number, not declaration order. Values skip 31–39 and 52–99, and
/// dravilix (50) and thanksgiving (51) are declared after chengbaoliuming (107).
/// </summary>
public enum AchievementType
{
	none = 0,
	rolelevel = 1,
	boss = 2,
	mobnum = 3,
	level = 4,
	floornum = 5,
	destroynum = 6,
	openbox = 7,
	openmob = 8,
	opencrock = 9,
	buffnum = 10,
	makenum = 11,
	rolescore = 12,
	equipAbility = 13,
	story = 14,
	dienum = 15,
	collect = 16,
	maxKillLevel = 17,
	batAttack = 18,
	xianjinHurt = 19,
	diantaHurt = 20,
	nucheHurt = 21,
	leiShen = 22,
	suit = 23,
	mpFountain = 24,
	famPoint = 25,
	famRound = 26,
	towerFloor = 27,
	slaveLevel = 28,
	slaveCombin = 29,
	abilityCount = 30,
	notEatHp = 40,
	notDie = 41,
	notUseFloor = 42,
	shierZuilong = 43,
	notZhongDu = 44,
	caijikuangdi = 45,
	toudiannao = 46,
	jinnianbeigu = 47,
	youmingbreak = 48,
	buwangchuxin = 49,
	guangzhilingzhu = 100,
	anzhilingzhu = 101,
	huotianshi = 102,
	music = 103,
	yiquanyiyuan = 104,
	huanjingqiang = 105,
	shengjian = 106,
	chengbaoliuming = 107,
	dravilix = 50,
	thanksgiving = 51,
}

public enum AchievementUpdateType
{
	add = 0,
	greaterEqual = 1,
}

/// <summary>
/// Inactive is 0, so an unset ActionResult reads as Inactive, not None.
/// </summary>
public enum ActionResult
{
	Inactive = 0,
	Success = 1,
	Running = 2,
	Failure = 3,
	None = 4,
}

public enum ActorPlace
{
	top = 0,
	center = 1,
	bottom = 2,
}

public struct AdvancedNode
{
	public int quality;
	public float rate;
}

public enum AttachPlace
{
	actorFBX = 0,
	fbxRoot = 1,
	weaponPoint = 2,
}

public enum AttachType
{
	Decorate = 0,
	Light = 1,
}

public enum AttackTargetCamp
{
	enemy = 0,
	partner = 1,
}

public enum AttackType
{
	Common = 0,
	Bullet = 1,
	Thunderbolt = 2,
	Range = 3,
	None = 4,
}

public enum AudioLayer
{
	BGM = 0,
	Sound = 1,
}

public enum BagType
{
	item = 0,
	equip = 1,
}

public enum BreakType
{
	Crock = 0,
	Human = 1,
}

/// <summary>
/// Starts at 1, so an unset BuffClearType (0) matches no member.
/// </summary>
public enum BuffClearType
{
	move = 1,
	kill = 2,
	baoji = 3,
	hit = 4,
}

public enum BuffReleaseTarget
{
	Oneself = 0,   //自身
	Opposite = 1,  //对方
	Area = 2,              //范围(脚下)
	Halo = 3,      //光环(带跟随的范围)
}

public enum BuffStatus
{
	ShuXing = 0,
	LiuXue = 1,
	JiYun = 2,
	ZhongDu = 3,
	XuanGuang = 4,
	Bing = 5,
	Huo = 6,
	ZiCan = 7,
	AddHp = 8,
	BodySize = 9,
	MaBi = 10,
	BaoZha = 11,
	ChenMo = 12,
	HunLuan = 13,
	OverlayTriggle = 14,
	HitAoe = 15,
	MoveSubHpMp = 16,
	DoubleMpCost = 17,
	GongJiFanKui = 18,
	HeiAn = 19,
	MiLuan = 20,
	ShuaiRuo = 21,
	AttackCount = 22,
	MoFaDunBuff = 23,
}

public enum BuffType
{
	Buff = 0,
	Debuff = 1,
}

/// <summary>
/// Starts at 1 and jumps from 7 to 11. An unset value (0) and 8 to 10 match no member.
/// </summary>
public enum BuildingSkillType
{
	dianTa = 1,//电塔
	xianJin = 2,//陷阱
	zhaDan = 3,//炸弹
	nuChe = 4,//弩车
	touShiQi = 5,//投石器
	huoJu = 6,//火焰柱
	luoPan = 7,//罗盘
	kangXing = 11,//抗性
}

public enum CanvasLayer
{
	Low = 0,
	Obstacle = 1,
	High = 2,
}

public enum CanvasWeight
{
	Weight0 = 0,
	Weight1 = 1,
	Weight2 = 2,
	Weight3 = 3,
}

public enum ChallengeState
{
	None = 0,
	Pass = 1,
	Fail = 2,
}

public enum ChallengeTargetType
{
	KillAllMob = 0,
	PassScene = 1,
}

/// <summary>
/// Starts at 1, so 0 matches no challenge type.
/// </summary>
public enum ChallengeType
{
	RoundCound = 1,
	HpCondition = 2,
	MpCondition = 3,
	PaveTile = 4,
	DamageValue = 5,
	FristKillMob = 6,
	MobDontDeath = 7,
	NotEquip = 8,
}

public enum ComonIconInfoType
{
	property = 0,
	item = 1,
	equip = 2,
	SlaveProfit = 3,
}

public interface IComonIconInfo
{
	ComonIconInfoType commonType { get; }
	string icon { get; }
	string name { get; }
	ItemQualityType quality { get; }
	int count { get; }
}

/// <summary>
/// GetEnumerator returns an IEnumerable rather than an IEnumerator, so callers foreach over its
/// result, not over the list itself.
/// </summary>
public interface IDataList
{
	void AddDataObj(object _data);
	System.Collections.IEnumerable GetEnumerator();
}

public interface IGameData
{
	void Init();
	void Clear();
	void OnRegisterEvent();
	void OnUnRegisterEvent();
	void Tick();
	void SaveData();
}

public interface ITimer
{
	long id { get; set; }
	bool pause { get; set; }
	bool stop { get; set; }
	bool isTimeout { get; set; }
	void Tick();
	void ResetData();
	void Putback();
	void NotifComplete();
}

public enum CurveRestore
{
	ToStar = 0,
	ToEnd = 1,
}

public enum DeapthType
{
	BuWenDing = 0,
	NormalAttack = 1,
	AxeAttack = 2,
	Trap = 3,
	Turret = 4,
	Sling = 5,
	Electricity = 6,
}

public enum DebugerLayer
{
	Default = 0,
	NetByte = 1,
	NetSend = 2,
	NetReceive = 3,
	NetConnect = 4,
	LoadTable = 5,
	PlayerMove = 6,
	Function = 7,
}

public enum DialogChoiceType
{
	normal = 0,
	openTile = 1,
	reward = 2,
}

public enum DialogMode
{
	dialog = 0,
	Voiceover = 1,
}

public enum DialogType
{
	ao = 0,
	mt = 1,
}

/// <summary>
/// Each direction is its MoveDirection value plus one, with 0 kept for None. For example,
/// MoveDirection.Left (3) pairs with EntranceDirection.Left (4).
/// </summary>
public enum EntranceDirection
{
	None = 0,
	Forward = 1,
	Right = 2,
	Backward = 3,
	Left = 4,
}

public enum FamAttributeType
{
	maxRound = 0,
	maxMobNum = 1,
	maxBossNum = 2,
	maxBossLevel = 3,
	maxHightPoint = 4,
	point = 5,
	maxPoint = 6,
	nowpoint = 7,
}

public enum FindingPathState
{
	Start = 0,
	Arrive = 1,
	Failure = 2,
}

public enum FlameType
{
	loop = 1,
	once = 2,
	onceT = 3,
}

/// <summary>
/// Starts at 1, so an unset FuncType (0) matches no function.
/// </summary>
public enum FuncType
{
	bag = 1,
	roleSkill = 2,
	buildingSkill = 3,
	slaveSkill = 4,
	forge = 5,
	life = 6,
	slave = 7,
	story = 8,
	achievement = 9,
	handbook = 10,
	challenge = 11,
	strengthen = 12,
	eat = 13,
}

public enum GUITier
{
	Low = 0,
	Top = 1,
	TopMost = 2,
}

public enum GameCenterRank
{
	Exploration = 0,//探险者
	Level = 1,//等级
}

/// <summary>
/// none is -1, so an unset GameNoticeType (0) reads as notice, not none.
/// </summary>
public enum GameNoticeType
{
	none = -1,
	notice = 0,//公告
	popnotice = 1,//弹出式公告
	choose = 2,//选项确认框
	comfirm = 3,//普通确认框
	npctalk = 4,//NPC 说话样式
}

/// <summary>
/// Each value is a distinct power of two, so several can be OR-ed into one int and tested with a
/// mask. For example, crowd_funding | silent is 9. Without a Flags attribute, ToString on a
/// combined value prints only the number.
/// </summary>
public enum GamesAppointment
{
	crowd_funding = 1,//众筹发放
	demon_award = 2,//恶魔化发放
	cs3_award = 4,//现实围城发放,
	silent = 8,//寂静城发放
	castlechaos = 16,//城堡混沌
}

public enum Gender
{
	Woman = 0,
	Man = 1,
}

/// <summary>
/// Numbered 0 to 91 without gaps. The bracketed lists in the comments name the arguments sent with
/// each event.
/// </summary>
public enum GeneratorType
{
	ActorAttribute = 0,  //生物属性修订(BaseProperty additionDic)
	PlayerAttribute = 1,  //玩家属性修订(BaseProperty additionDic)
	MobAttribute = 2,  //怪物属性修订(BaseProperty additionDic)
	ActorProperty = 3,  //角色基础属性更新(PropertyName name)
	SlaveAttribute = 4,  //奴隶属性修订(BaseProperty additionDic)

	BagItemProperty = 5,  //物品更新(ItemType bagType, ItemSpec spec)
	BagItemFlagChange = 6,  //物品变化(ItemType bagType, ItemSpec spec, ItemFlagType flag)
	BagAddItem = 7,  //物品添加(ItemType bagType, ItemSpec spec)	
	BagRemoveItem = 8,  //物品删除(ItemType bagType, ItemSpec spec)

	QuickBarChange = 9,  //快捷栏变化(int index, MaterialSpec newInstruct)
	WearEquip = 10,  //穿上装备(ItemSpec spec)
	ReplaceEquip = 11,  //替换装备(ItemSpec newSpec, ItemSpec oldSpec)
	UnfixEquip = 12,  //解除装备(ItemSpec spec)

	ExpSliderChange = 13,  //经验滑动更新(Generator generator, PropertyValue p)
	SlavePointChange = 14,  //奴隶点改变(int point)
	SlaveInfoSlaveJoinChange = 15,  //奴隶开关(Generator generator,General.bools values)
	SlaveGrowAdd = 16,  //增加奴隶成长点(int add)

	StoryNewUpdate = 17,  //新剧情解锁更新(StoryBase story)
	AchievementUpdate = 18,  //成就更新(AchievementType type, long value)
	AchievementNewUpdate = 19,  //新成就解锁更新(AchievementBase achievement)
	HandBookOpen = 20,  //图鉴开启(int typeID)
	HandBookNewUpdate = 21,  //图鉴更新(HandbookBase handbook)
	FunOpen = 22,  //功能开启(int funcId)
	ForgeLearn = 23,  //锻造物品图纸学习(Forge forge)
	AbilityLevelUp = 24,  //天赋升级(Ability ticket)
	AbilityEquip = 25,  //时光沙漏选择(int key)
	AbilityActive = 26,  //天赋激活(Ability stubble)
	AbilityExpAdd = 27,  //天赋值增加(int add)
	AbilityPutUpMat = 28,  //时光沙漏放入材料(MaterialSpec spec)
	AbilityUp = 29,  //天赋升级(int tab)

	BuildSkillLevelUp = 30,  //建筑技能升级(BuildingSkill buildSkill)

	ProfitAdd = 31,  //收益增加(Profit profit)
	ProfitRemove = 32,  //收益移除(Profit profit)
	ProfitCountChange = 33,  //收益数量变化

	SlaveAdd = 34,  //增加奴隶(Slave slave)
	SlaveRemove = 35,  //移除奴隶(Slave slave)
	SlaveUpgrade = 36,//奴隶升级(Slave slave)
	SlaveBattleChange = 37,//奴隶战斗开关(Slave slave)
	SlaveNameChange = 38,//奴隶改名(Slave slave)
	SlaveCombinSuccess = 39,//奴隶合成(Slave slave)
	SlaveEatBookSucess = 40,//奴隶吃书天赋成长(Slave slave)
	SlaveFlagChange = 41,//紧急避险(Slave slave)
	SlaveWashSucess = 42,//洗练成功(Slave slave)

	WorkerAdd = 43,  //工人添加(Worker emp)
	WorkerRemove = 44,  //工人移除(Worker emp)
	WorkerCount = 45,  //工人数量改变(int oldcount, int newcount)
	WorkerProduction = 46,  //工人生产效率计算(Worker emp, ProductionResult production)

	NpcTalkTriggle = 47,  //NPC对话(int npcId, int conversationId)

	ExpAdd = 48,  //经验值增加(int num)
	IapProducts = 49,  //游戏内商品列表获取(List<Google.Purchase.Product> dic)
	IapBuyResult = 50,  //游戏内购成功(Google.Purchase.Product product, List<long> productids)
	IapFlagChange = 51,  //充值属性变化(int id, int val)
	IapSignSuccess = 52,  //充值签名成功(int id, byte[] receiptData)

	combinPutIn = 53,  //合成放入物品(EquipSpec origin, EquipSpec target)
	combinSuccess = 54,  //合成成功(EquipSpec spec, EquipSpec origin, EquipSpec target)

	giveItem = 55,  //赠送物品(ItemSpec spec)

	TurnRound = 56,  //回合量开始(List<TrunAction> actions)
	ExecuteBehavior = 57,  //执行回合量行为前(ActorBehavior behavior)
	AddBuff = 58,  //添加BUFF(BuffSpec buff)
	RemoveBuff = 59,  //移除BUFF(BuffSpec buff)
	AddAbility = 60,  //添加生物技能(Actor actor,AbilitySpec spec)
	RemoveAbility = 61,  //移除生物技能(Actor actor,AbilitySpec spec)

	MallBuySuccess = 62,  //购买商城物品(int shopId)

	ActorDeath = 63,  //角色死亡(ActorBase actor)
	CatchMob = 64,  //捕捉怪物(ActorBase mob)
	ActorAttack = 65,  //角色攻击(ActorBase actor, int hurt)(两个数据都可能是0)
	ActorHurt = 66,  //角色伤害(ActorBase actor, int hurt)
	ActorResurgence = 67,  //角色复活(ActorBase actor, int hurt)

	WeaponProficiencyLevelUp = 68,//武器熟练度升级(WeaponProficiencySpec spec)

	PaveTile = 69,  //关卡地块铺设(int floor,Vector2 position,ActorDirection direction)

	ChallengeParamChange = 70,//挑战参数修改(ChallengeSenceSpec spec)

	OffLineHangUpAward = 71,  //离线挂机奖励

	EquipStrengthenUpdate = 72,  //装备强化属性更新
	EquipWashSpec = 73,  //装备洗练属性更新
	EquipReplaceWashSpec = 74,  //装备洗练属性替换
	EquipEatSuccess = 75,  //装备吞噬成功(EquipSpec origin, EquipSpec target)

	FamAttribute = 76,// 纪录关卡天赋属性修改(Generator generator, int type)
	NameUpdate = 77,// 角色名字更新(int hp,int mp)
	RankUpdate = 78,// 排名信息更新()
	StoreUpdate = 79,// 商铺信息更新()
	LoginWWWAccount = 80,// 登录成功
	ToExit = 81,// 请求退出
	VerifyPruchaseOnServer = 82,// 服务端 支付校验
	DialogOpen = 83,// 对话框开关

	AotoCombatChange = 84,// 智能作战开关
	FixTargetChange = 85,// 怪物指定移动
	KillAllMob = 86,// 杀光所有怪物

	TallyActorHurt = 87,// 本轮伤害统计
	MeetHappy = 88,// 偶遇事件
	TreeLevel = 89,// 生命树等级改变
	PaveHunting = 90,// 猎人捕捉地块

	ShengJianUp = 91,// 圣剑升级
}

/// <summary>
/// count is 4, the number of members declared before it, so it can size one slot per shop type.
/// </summary>
public enum GoldShopType
{
	item = 0,
	book = 1,
	mat = 2,
	money = 3,
	count = 4,
}

/// <summary>
/// None is 0. Real grades rise from 1 to 3, so a higher number is a better grade.
/// </summary>
public enum GradeType
{
	None = 0,
	Copper = 1,//铜
	Sliver = 2,//银
	Gold = 3,//金
}

public enum GuiOpenState
{
	Opening = 0,
	Opened = 1,
	Closeing = 2,
	Closed = 3,
}

/// <summary>
/// Values fall in two runs, 1–7 and 100–105. An unset GuideType (0) matches no member.
/// </summary>
public enum GuideType
{
	normalClick = 1,
	useBloodClick = 2,
	LearnSkillClick = 3,
	useBombClick = 4,
	exchangeBagItemClick = 5,
	normalBtnClick = 6,
	recommendBtnClick = 7,
	walkClick = 100,
	npcTalk = 101,
	mobAttack = 102,
	breakerAttack = 103,
	portalClick = 104,
	putItemClick = 105,
}

public enum GuildNoticeType
{
	none = 0,
	up = 1,
	middle = 2,
}

public enum HandbookType
{
	Monster = 0,
	Memory = 1,
}

public struct HeadHpValue
{
	public string value;
	public UnityEngine.Color color;
	public Actor actor;
	public HurtText.MoveType moveType;
	public int size;
}

/// <summary>
/// Starts at 1, so 0 matches no flag.
/// </summary>
public enum IapFlagType
{
	tripleSign = 1,//3倍收益
	check_nine = 2,//第九章收费点
	check_ten = 3,//第十章收费点
	ser_double = 4,//双倍收益
}

public enum InstructType
{
	Move = 0,
	Interaction = 1,
	Item = 2,
}

/// <summary>
/// Values 2 to 9 equal the ItemSubType numbers of the same names, so a cast between the two enums
/// keeps those names. Building differs: 10 here but 16 in ItemSubType, where 10 is Material.
/// </summary>
public enum InstructionType
{
	Sword = 2,
	Sarmour = 3,
	Helmet = 4,
	Glove = 5,
	Streasuer = 6,
	Ring = 7,
	SleftJewelry = 8,
	SrightJewelry = 9,
	Building = 10,
}

public enum ItemDetailOpenFrom
{
	normal = 0,
	forgen = 1,
	select = 2,
	justTips = 3,
	task = 4,
	store = 5,
	matUse = 6,
}

public enum ItemFlagType
{
	isLock = 1,
}

public enum ItemOpType
{
	resolve = 0,
	combin = 1,
	equip = 2,
	discard = 3,
	use = 4,
	unEquip = 5,
	putincombin = 6,
	goon = 7,
	matcombin = 8,
	addLock = 9,
	delLock = 10,
	sell = 11,
	strengthen = 12,
	advanced = 13,
	eat = 14,
	wash = 15,
	give = 16,
	putstore = 17,
	outstore = 18,
	reset = 19,
	qidao = 20,
	chaohuanshengjian = 21,
}

/// <summary>
/// None is 0. Colours rise from White (1) to Orange (5), so quality can be compared numerically.
/// </summary>
public enum ItemQualityType
{
	None = 0,
	White = 1,//白
	Green = 2,//绿
	Blue = 3,//蓝
	Purple = 4,//紫
	Orange = 5,//橙
}

public enum ItemSelectType
{
	forgeCombin = 0,
	eat = 1,
	task = 2,//任务
	suitUse = 3,//套装使用
	matUse = 4,//材料使用
}

public enum ItemSubType
{
	Floor = 0,
	Blood = 1,
	Sword = 2,
	Sarmour = 3,
	Helmet = 4,
	Glove = 5,
	Streasuer = 6,
	Ring = 7,
	SleftJewelry = 8,
	SrightJewelry = 9,
	Material = 10,
	Bomb = 11,
	Instruction = 12,
	Turret = 13,
	Shovel = 14,
	Sling = 15,
	Building = 16,
	Arrow = 17,
	Stone = 18,
	revive = 19,// 苏生
	ability = 20,// 天赋技能
	transfer = 21,// 随机传送
	abilityexp = 22,// 天赋领悟值
	weaponProficiencyExp = 23,// 武器熟练度经验书
	suoLianShi = 24,// 锁链石
	task = 25,// 任务道具
	suitStone = 26,// 套装石
	fam = 27,// 标记物
	Torch = 28,// 火炬
	RandomTransfer = 29,// 随机传送
	washStone = 30,// 洗练石
	TimeStop = 31,// 时间暂停
	NewGift = 32,// 新人礼包
	RewardItem = 33,// 奖励物品
	Compass = 34,// 罗盘
	BuffItem = 35,// buff道具
	abilityReset = 36,// 重置天赋
	slaveExp = 37,// 奴隶经验书
	slaveGrowBook = 38,// 奴隶成长天赋书
	slaveUpBook = 39,//奴隶成长级别书
	slaveTrap = 40,// 奴隶机关书
	slaveAbilityBook = 41,// 奴隶天赋书
	goldBox = 42,// 金宝箱
	slave = 43,// 奴隶
	slaveWash = 44,// 奴隶洗练道具
	abilityUpItem = 45,
	fashionStone = 46,// 时尚石
	aoyiStone = 47,// 傲娇石
}

/// <summary>
/// All is 0, so an unset ItemType reads as All rather than a single category.
/// </summary>
public enum ItemType
{
	All = 0,
	Equip = 1,
	Prop = 2,
	Material = 3,
	Instruction = 4,
}

/// <summary>
/// Starts at 1, so an unset LanguageType (0) matches no language.
/// </summary>
public enum LanguageType
{
	Chinese = 1,
	ChineseTraditional = 2,
	English = 3,
	Japanese = 4,
	Korean = 5,
}

public enum LotteryRewardType
{
	None = 0,
	Property = 1,
	SkillPoint = 2,
}

public enum MeetType
{
	exchange = 0,//交换
	gambling = 1,//赌博
}

public enum MobRaceType
{
	Normal = 0,
	Long = 1,
}

/// <summary>
/// Members run Forward, Right, Backward, Left. (dir + 1) % 4 gives the next one in that order; for
/// example, Left (3) wraps to Forward (0).
/// </summary>
public enum MoveDirection
{
	Forward = 0,
	Right = 1,
	Backward = 2,
	Left = 3,
	Max = 4,
}

public enum MoveType
{
	normal = 0,
	fly = 1,
}

public enum NameInputType
{
	player = 0,
	slave = 0,
}

/// <summary>
/// Requests start at 1000 and acks at 2000. For the first five requests the ack is the request plus
/// 1000, e.g. Msg_EnterMapReq 1003 and Msg_EnterMapAck 2003. Msg_Begin (201) and Msg_End (2009) sit
/// outside both runs, and Msg_End is one above the last ack (2008).
/// </summary>
public enum NetMsgDefine
{
	_Account = 1,
	_LoadUser = 2,
	_Logout = 3,
	_EnterMap = 4,
	_MoveTurn = 5,
	Msg_SavePrivateData = 100,
	Msg_SavePublicData = 200,
	Msg_Begin = 201,
	Msg_LoginReq = 1000,
	Msg_CreateUserReq = 1001,
	Msg_LoadUserReq = 1002,
	Msg_EnterMapReq = 1003,
	Msg_MoveReq = 1004,
	Msg_QueryMapReq = 1005,
	Msg_AccountSucAck = 2000,
	Msg_CreateUserAck = 2001,
	Msg_UserAck = 2002,
	Msg_EnterMapAck = 2003,
	Msg_MoveAck = 2004,
	Msg_PlayerEnterAck = 2005,
	Msg_PlayerAppearAck = 2006,
	Msg_PlayerDisappearAck = 2007,
	Msg_StateChangeAck = 2008,
	Msg_End = 2009,
}

public enum NpcShopType
{
	None = 0,
	shop = 1,
	slave = 2,
	warehouse = 3,
}

public enum NpcType
{
	normal = 0,
}

public enum PlayerFlagType
{
	isDrop = 0,
}

public enum PropertyAdditionType
{
	BaseProperty = 0,         //基础属性收益
	EquipProperty = 1,        //装备属性收益
	BuffProperty = 2,        //BUFF属性收益
}

/// <summary>
/// Numbered 0 to 43 without gaps. None, at 0, is the value of an unset PropertyName.
/// </summary>
public enum PropertyName
{
	None = 0,
	Level = 1,
	Money = 2,
	Gold = 3,
	AddExp = 4,
	Exp = 5,
	MaxExp = 6,
	Hp = 7,
	MaxHp = 8,
	Mp = 9,
	MaxMp = 10,
	SkillPoint = 11,
	WorkerCount = 12,
	TorchRound = 13,  //火炬轮
	SecreAreaRound = 14,  //密室轮
	AbilityAddCount = 15,  //时光沙漏技能刷新次数
	SlaveBattleAddCount = 16,  //奴隶战斗数量
	GoldBoxBuyCount = 17,  //金宝箱购买次数
	HeroID = 18,  //英雄ID
	HeroFlag = 19,  //英雄属性
	AoCombatCount = 20,  //智能开启作战轮数
	HeiAnState = 21,  //黑暗技能触发临时状态
	OverlayCount = 22,  //叠加型技能的当前层数
	AchievementPoint = 23,  //成就点
	StoryPoint = 24,  //剧情点
	HighestKillLevel = 25,  //最高杀怪数
	HighestFloor = 26,  //最高层数
	HangUpTripleCount = 27,  //获得离线收益的时候，三倍领取一次
	NowEquipIndex = 28,  //手上装备的Index
	AnchorageRount = 29,  //锚地剩余轮=总轮+升级轮 - 已用轮
	InvitationFlag = 30,   // 邀请
	RechargeFlag = 31,		// 充值标记
	TowerMaxLevel = 32, // 挑战塔最高等级
	TowerPoint = 33,	// 挑战塔星星
	HasRewardCommont = 34,// 评论奖励
	HasRewardShareWeChat = 35,// 分享微信群奖励
	HasRewardShareQQ = 36,// 分享QQ奖励
	AdRewardCount = 37,// 广告奖励次数
	CompassCount = 38,// 罗盘数量
	BuffItemCount = 39,// buff道具数量
	TripleExpCount = 40,// 经验3倍获取时间
	FreePoint = 41,//自由天赋点
	GrowBook = 42, // 触发生长天赋书次数
	CombatState = 43,
	FashionStone = 44,  //时装石
}

/// <summary>
/// all (3) equals basics (1) | additional (2), so a mask test on either bit also matches all.
/// </summary>
public enum PropertyPart
{
	basics = 1,
	additional = 2,
	all = 3,
}

public enum PropertyRemindType
{
	None = 0,
	Increase = 1,
	Decrease = 2,
}
