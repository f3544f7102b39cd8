/// <summary>
/// Event ids are the ints cast from these members. Members without an explicit value take the
/// previous value plus one, so inserting a member shifts every implicit id after it up to the next
/// explicit value.
/// </summary>
public enum GeneratorType
{
    /// <summary>
    /// 停止鼠标点击屏幕移动
    /// </summary>
    UI_CloseTouchMove = 1,
    /// <summary>
    /// 鼠标按下事件
    /// </summary>
    UI_ClickDown = 2,
    /// <summary>
    /// 点击结束事件
    /// </summary>
    UI_ClickCancel = 3,
    /// <summary>
    /// 释放技能
    /// </summary>
    UI_ReleaseSkill = 4,
    /// <summary>
    /// 点击屏幕事件
    /// </summary>
    UI_ClickMove = 6,
    /// <summary>
    /// 编辑玩家内容
    /// </summary>
    UI_PlayerEdit = 12,
    /// <summary>
    /// 游戏内的屏幕关闭事件
    /// </summary>
    UI_WindowClose = 13,
    /// <summary>
    /// 游戏内的屏幕打开事件
    /// </summary>
    UI_WindowOpen = 14,
    /// <summary>
    /// 玩家资产变更
    /// </summary>
    PlayerAssert = 15,
    /// <summary>
    /// 功能开启
    /// </summary>
    FunOpen = 16,
    /// <summary>
    /// 点击地图NPC
    /// </summary>
    ClickNpc = 17,
    /// <summary>
    /// 屏幕切换事件
    /// </summary>
    ViewportTabset = 18,
    /// <summary>
    /// 波次开始事件
    /// </summary>
    WaveStart,
    /// <summary>
    /// 获取新物品
    /// </summary>
    NewItemAction,
    /// <summary>
    /// 背包变更物品
    /// </summary>
    BagItemAction,
    /// <summary>
    /// 神秘商人刷新
    /// </summary>
    Secretstore,
    /// <summary>
    /// 装备属性刷新到人物属性中
    /// </summary>
    EquipToPlayer,
    /// <summary>
    /// 统计波次时间
    /// </summary>
    WaveUsedTime,
    /// <summary>
    /// 抽奖开始
    /// </summary>
    BossRewardStart,
    /// <summary>
    /// 抽奖区域答题
    /// </summary>
    DrawActivity,
    /// <summary>
    /// 触发下载转链接
    /// </summary>
    TurnLink,
    /// <summary>
    /// 领取邮件附件
    /// </summary>
    RecieveMailAtt,
    /// <summary>
    /// 点击二次验证取消
    /// </summary>
    VerifyClickCancel,
    /// <summary>
    /// 通知服务器支付erroe且无后续验证
    /// </summary>
    VerifyPruchaseOnServer,
    /// <summary>
    /// giveup verify 
    /// </summary>
    GiveUpVerify,
    /// <summary>
    /// giveup ok 
    /// </summary>
    GiveUpOk,
    /// <summary>
    ///誓约成功 
    /// </summary>
    CompleteOath,

    // 确认登录认证
    TempCheck,

    /// <summary>
    /// 界面大小发生变化
    /// </summary>
    ResolutionChange,
    /// <summary>
    /// 横竖屏类型发生变化
    /// </summary>
    LandScapeChange,
    /// <summary>
    /// 点击背景关闭弹窗
    /// </summary>
    CloseOnBgClick,

    // stati StateTyper
    static_Bag = 2000,
    /// <summary>
    /// Implicit ids continue from static_Bag = 2000, so this is 2001 and each following static_
    /// member adds one.
    /// </summary>
    static_playerinfo,
    static_Npclist,
    static_gemstone,
    static_Felidae,
    static_CheckSunIcon,
    static_DefaultSelect,
    static_TaskList,
    static_UpdataGemstonePriceButton,
    static_TaskGetBagAward,
    static_ActivityUpdateActivity,
    static_CognitionHadItem,
    static_DailyShop,
    static_OpenNpcWindow,
    static_ShowNpc,
    static_SkillDragItem,
    static_OnAvatarClick,
    // 项目控制的事件
    static_menu,
    static_PlayerICon,
    static_GemTipsShow,
    static_ResetGem,
    static_StopRobot,
    static_ShowFindPop,
    // 活动事件,
    static_ActivityWinRecharge,
    static_ActivityWinOneDayOneDate,
    static_ActivityWinOneRechargeOneReward,
    static_ActivityWinMonthCard,
    static_ActivityWinTouchItem,
    static_ActivityWinCheckState,
    static_ActivityWinGrowthRetroact,
    // 跳转帮助事件
    static_ActivityWinOpen,
    // 也是活动事件 
    static_ActivityNoticeWindowOpen,


    // stati emutype
    enumtype_bagtype = 3000,
    /// <summary>
    /// Implicit ids continue from enumtype_bagtype = 3000, so this is 3001.
    /// </summary>
    enumtype_SortBagMenuType,
    enumtype_SortPackageMenuType,
    enumtype_TriggerType,
    enumtype_FlyCoaster,
    enumtype_GatherCloudType,
    enumtype_ShenShou,
    enumtype_BattleState,
    enumtype_BattleDevSwitch,
    enumType_TweenType,// tween 形式
    enumType_SceneType,// 场景类型
    enumType_PropertyName,// 属性名
    enumType_FurnaceColliderReward,// 碰撞对象类型
    enumType_BuyGoodsType,// 商店购买类型
    enumType_PackItemType, // 福袋类型
    enumType_PayType, // 支付类型
    enumType_BuyLimitType, // 账号级还是角色级禁购
    enumType_GemType,
    enumType_DailyShopType,
    enumType_DailyShopGoodsType,

    // 宝石上下线事件
    eventcmd_gemonline = 4000,
    /// <summary>
    /// Implicit ids continue from 4000, so this is 4001 and eventcmd_BagToStarForce ends at 4005.
    /// </summary>
    eventcmd_gemoffline,
    eventcmd_UpdateGem, // 升级
    eventcmd_SellGem,
    eventcmd_ResetGem,
    eventcmd_BagToStarForce,
    // ai 上下線事件
    eventcmd_aionline = 5000,
    eventcmd_aioffline = 5001,
    // 场景化玩家上下线
    eventcmd_playeronline = 6000,
    eventcmd_playeroffline = 6001,

    // item use result
    eventcmd_itemuseresult = 7000,

    // 场景化 伤害类型
    eventcmd_ScenePlayerAni = 8000,
    eventcmd_Buff_AddShield = 8001,
    eventcmd_Buff_UpdateShield = 8002,
    eventcmd_Buff_UpdateFViewRange = 8003,
    eventcmd_Buff_ChongJi = 8004,
    eventcmd_NPCShowHtml = 8006,
    eventcmd_BattleFieldHurt = 8007,
    eventcmd_Buff_UpdateBoxColl = 8008,
    eventcmd_Buff_UpdatePlayerRange = 8009,
    eventcmd_Buff_NoMove = 8010,
    eventcmd_Buff_UpdateMobRange = 8011,
    eventcmd_Buff_NewSkillAtteck = 8012,
    eventcmd_Buff_UpdateAIRange = 8013,
    eventcmd_Buff_UpdateMobColl = 8014,
    eventcmd_Buff_UpdateAIColl = 8015,


    /// <summary>
    /// 场景化属性更新事件
    /// </summary> 
    eventcmd_PropertyValueUpdateAll = 8500,

    /// <summary>
    /// 场景化属性改变事件
    /// </summary> 
    eventcmd_PropertyChanged = 8600,

    /// <summary>
    /// 功能开启事件
    /// </summary>
    eventcmd_FunctionOpen = 9000,

    /// <summary>
    /// ai召唤(敌人召唤)
    /// </summary>
    eventcmd_summonmonster = 10000,

    /// <summary>
    /// 陷阱召唤怪物
    /// </summary>
    eventcmd_TrapSummonMonster,

    /// <summary>
    /// 陷阱放箭道具
    /// </summary>
    eventcmd_TrapSummonJianTolTtem,

    /// <summary>
    /// 陷阱攻击弹药道具 
    /// </summary>
    eventcmd_TrapSummonShellTotem,

    /// <summary>
    /// Implicit ids count on from eventcmd_summonmonster = 10000. They must stay below
    /// eventcmd_SceneFunc = 10051, or two names share one id.
    /// </summary>
    eventcmd_TrapSummonExtraProjectil,

    eventcmd_TrapSummonExplosion,


    eventcmd_TrapSummonAOEItem,


    eventcmd_TrapSummonEffect,



    eventcmd_TrapSummonOilPoint,


    // 召唤碰撞
    eventcmd_TrapSummonBowlder,

    // 陷阱添加item
    eventcmd_trapadditem,
    eventcmd_trapupgradeitem,
    // 陷阱更新item
    eventcmd_updateTrapItem,
    // 陷阱吸收item
    eventcmd_absorbTrapItem,

    // 添加
    eventcmd_TrapSummonFSMMessage,

    // 外卡虚拟玩家登陆
    eventcmd_TrapSummonAddMsObj,

    // 开始放技能
    eventcmd_TrapStartSkill,

    // 开始突变
    eventcmd_TrapReplace,

    // 召唤会波动的碰撞
    eventcmd_TrapRadius,

    // 最后一击伤害转移
    eventcmd_TrapMK_TransformDamge,

    // 默认无声呐怪物模式
    eventcmd_TrapSummonNomSignMobsModel,

    eventcmd_TrapSummonMovingPointAction,


    // 召唤resetGame
    eventcmd_TrapResetGameGrid,

    // 召唤交换事件
    eventcmd_TrapChangeGridPos,
    // 召唤宝箱
    eventcmd_TrapSummonTreasureChest,

    // buff添加
    eventcmd_AddBuff,

    // buff表现实施
    eventcmd_RealExecuteBuff,

    // buff移除
    eventcmd_RemoveBuff,

    // 场景化func类
    eventcmd_SceneFunc = 10051,
    /// <summary>
    /// Every member up to eventcmd_SetSkillDescInfo equals eventcmd_PlayAni (10057) plus an offset,
    /// so eventcmd_SetSkillDescInfo is 10070.
    /// </summary>
    eventcmd_CameraShake = 10052,
    eventcmd_Knockback = 10053,
    eventcmd_PlayEffect = 10054,
    eventcmd_SummonMonster = 10055,
    eventcmd_SummonObject = 10056,
    eventcmd_PlayAni = 10057,
    eventcmd_aniAction = eventcmd_PlayAni + 1,
    eventcmd_SummonPlayer = eventcmd_PlayAni + 2,
    eventcmd_disappear = eventcmd_PlayAni + 3,
    eventcmd_hitboss = eventcmd_PlayAni + 4,
    eventcmd_ColaPlayerFirstSkill = eventcmd_PlayAni + 5,
    eventcmd_ShowWaterScreen = eventcmd_PlayAni + 6,
    eventcmd_HideWaterScreen = eventcmd_PlayAni + 7,
    eventcmd_PlayBossHurtEffect = eventcmd_PlayAni + 8,
    eventcmd_PlayBossShield = eventcmd_PlayAni + 9,
    eventcmd_PlayerIncreaseMaxHP = eventcmd_PlayAni + 10,
    eventcmd_UIEvent = eventcmd_PlayAni + 11,
    eventcmd_AddBuffNoLevel = eventcmd_PlayAni + 12,
    eventcmd_SetSkillDescInfo = eventcmd_PlayAni + 13,
    // eventcmd_PlayAni + 14 后续数量不要超过10个不然跟 eventcmd_turnplayer 发生冲突
    eventcmd_DoListFuncs = 10082,
    eventcmd_DoCondFunc = 10083,
    eventcmd_turnplayer = 10092,
    /// <summary>
    /// These follow eventcmd_turnplayer = 10092, so eventcmd_AddBuffSelf is 10095.
    /// </summary>
    eventcmd_AfterDeath = eventcmd_turnplayer + 1,
    eventcmd_RemovePlayerBuff = eventcmd_turnplayer + 2,

    eventcmd_AddBuffSelf = eventcmd_turnplayer + 3,

    eventcmd_ProcessDerive = 10112,
    /// <summary>
    /// Implicit ids count on from eventcmd_ProcessDerive = 10112.
    /// </summary>
    eventcmd_FollowPathMotion,
    eventcmd_AddNPC,
    eventcmd_AddFireLine,
    // 刺穿性碰撞
    eventcmd_AddLightningPiercing,

    // 杀死自己
    eventcmd_KillSelf, // 自爆方法调用事件

    // 第一次技能保持动画
    eventcmd_PlayerFirstSkill,

    eventcmd_PlayerBloodlustSkill,


    // 游戏流程事件
    eventcmd_Waveevent = 11000,
    // doboss
    eventcmd_Waveevent_BossInfo = 11001,
    // 将当前这一波剩下的怪物死掉
    eventcmd_WaveeventKillAllAndAward,

    /// <summary>
    /// Implicit ids count on from eventcmd_Waveevent_BossInfo = 11001. The explicit
    /// eventcmd_MobRunTo = 11013 must match where that count lands, or two names share an id.
    /// </summary>
    eventcmd_Waveevent_Complete,

    // 场景化杀死
    eventcmd_KillSelfScene,

    // 怪物呼吸使用技能
    eventcmd_mobbreathskill,

    // 雷击准备动画
    eventcmd_PrepareSkillAni,

    // 释放技能
    eventcmd_startskill,

    // 服务器开始攻击玩家命令
    eventcmd_mobAttackPlayer,
    // 跳转地图
    eventcmd_MobRunTo = 11013,
    // 使用道具
    eventcmd_useitem,
    // 添加状态机
    eventcmd_PlayFSM = 11015,
    // 添加状态机并加入技能协议状态机中
    eventcmd_PlayerReleaseSkillFSM,
    // 怪物死亡
    eventcmd_deadmob,

    // 显示技能特效
    eventcmd_PlayAniSkill,

    // 启动怪物追击
    eventcmd_FSMTriggerEvent,

    /// <summary>
    /// Explicitly 11020. The count from eventcmd_PlayFSM = 11015 reaches 11019 just before this, so
    /// it stays unique.
    /// </summary>
    eventcmd_day0_fsm = 11020,

    // 设置固定时间呼吸不移动
    eventcmd_MobFixStateWhenBreathe,

    // 播放FSM对应角色动作
    eventcmd_PlayerPlayFSMTypeAni,

    // 移入 AddJiShaObj
    eventcmd_PlayFSMTypeAni,
    // 移除 RemoveJiShaFSM
    eventcmd_PlayFSMTypeAniDestroy,


    // ------客户端处理的事件-------
    eventcmd_TrapSummonObj = 12000,

    /// <summary>
    /// These are 12001 and 12002, the same values as ui_basicproperty_operate and
    /// reset_all_property_points below, so the two pairs fire the same event id.
    /// </summary>
    eventcmd_updateTilt,
    eventcmd_updateHeight,

    // 重置最后一击时间
    eventcmd_ResetMKiTime,

    // 增加boss血量
    eventcmd_AddBossHPPercent = 15003,


    // 通知血条更新
    eventcmd_UpdateProgressBarPrecent,

    // 通知血条更新数值类
    eventcmd_UpdateProgressBarPrecentNum,
    /// <summary>
    /// Implicit ids count on from eventcmd_AddBossHPPercent = 15003 and pass 15010 and beyond,
    /// where the eventcmd_take_on_beat_off_equip block sets explicit values. Any count that lands
    /// on an explicit value is a shared id.
    /// </summary>
    eventcmd_ShowDialog,

    // 给角色添加一个血条
    eventcmd_AddBloodBar,

    // 显示提示界面
    eventcmd_ShowFontHint,

    // 开始播放进入boss阶段的动画
    eventcmd_PrepareBossTitleAni,
    // 次级boss的title动画，因为需要新建一个Boss进入时的title效果
    eventcmd_FirtstLevelBossTitleAni,
    // 进入最终boss
    eventcmd_PrepareBossTitleAni1,
    // 通知新生成的boss，可以往下跑进行恶心人了
    eventcmd_BossStartRun,
    // 通知服务器挖宝
    eventcmd_KwDigging = 15300,

    // 当鼠标点击的时候，屏幕会出现一个移动的标记
    eventcmd_ShowMoveMark = 16000,

    // boss警告UI提示
    eventcmd_BossAlert,
    eventcmd_SubTitle,
    // 显示提示界面的item信息
    eventcmd_ShowFontHintItemInfo,

    // 副本进度里显示的内容更新，主要是怪物
    eventcmd_UpdateLevelProgress,
    // 副本进度里显示的内容更新，主要是时间
    eventcmd_UpdateLevelProgressBar,

    // 隐藏进度条
    eventcmd_HideLevelProgress,

    // 点击副本中的npc弹出窗口，如果其他的然后开着就不能点击了
    eventcmd_ShowNpcWind,


    // 显示确定是否领取技能奖励的界面
    eventcmd_ShowRewardBoxInfoINGame,

    // 显示吃板子的特效
    eventcmd_PlayerEatPanziEffect,

    // 播放吃屎的动画
    eventcmd_transitionplayer,

    // 触发玩家收到伤害后续表现
    eventcmd_PlayerExecuteDmg,

    // 更新玩家动画状态
    eventcmd_UpdatePlayerAniState,

    // 测试GM命令
    eventcmd_testGMCmd,

    /// <summary>
    /// Implicit ids count on from eventcmd_ShowMoveMark = 16000.
    /// </summary>
    eventcmd_ShowMainLevelLogo,

    // 显示关卡状态
    eventcmd_ShowGameLevelState,

    // 获取服务器时间
    eventcmd_GetServerTime,

    // for（2014-07-21）
    // 用户同意开服公告
    eventcmd_Receive_Startup_Notice = 13000,
    // 返回公告消息
    eventcmd_Notice_Message = 13001,
    // 登录保存数据
    eventcmd_Save_Login_Data = 13002,
    // 登录服务器列表成功
    eventcmd_Login_Server_List = 13003,
    // 登录服务器选中
    eventcmd_Login_Server_Selected = 13004,
    // 登录服务器索引
    eventcmd_Login_Server_Index = 13005,

    // for player properity sys(2015-2-6)
    /// <summary>
    /// 加减属性点（同一玩家）
    /// </summary>
    ui_basicproperty_operate = 12001,
    /// <summary>
    /// 加减属性点（同一玩家）
    /// </summary>
    reset_all_property_points = 12002,
    /// <summary>
    /// 选择天赋
    /// </summary>
    talent_operate = 12003,
    /// <summary>
    /// 判断属性点是否够用（个人3）
    /// </summary>
    basic_property_points_check = 12004,
    /// <summary>
    /// 根据设置更新containAni
    /// </summary>
    update_contain_animation = 12005,
    /// <summary>
    /// 属性点加点拖动按钮（求表现）
    /// </summary>
    point_button_dragged = 12006,
    /// <summary>
    /// 显示/隐藏天赋节点
    /// </summary>
    update_talent_tree_node = 12007,
    /// <summary>
    /// 切换视口完毕
    /// </summary>
    open_ui_viewport_complete = 12008,
    /// <summary>
    /// 为玩家更新技能事件
    /// </summary>
    kw_skillgame_update_skill_event = 12009,
    /// <summary>
    ///  打开技能测试界面
    /// </summary>
    open_ui_Skillgame_Ready = 12010,
    /// <summary>
    ///  改变操作符
    /// </summary>
    ui_change_operator = 12011,
    /// <summary>
    ///  重置玩家技能属性
    /// </summary>
    ui_reset_apply_skillproperty = 12012,
    /// <summary>
    ///  鼠标移动选择技能
    ///  12013
    /// </summary>
    ui_mouse_move_selectskill = 12013,
    /// <summary>
    ///  鼠标移动选择技能传递Vector2 坐标
    /// </summary>
    ui_mouse_move_selectskill_screen_vector2 = 12014,

    /// <summary>
    /// 12015 is set explicitly after the 12001 to 12014 block. The implicit ids after
    /// eventcmd_TrapSummonObj = 12000 also run into this range.
    /// </summary>
    eventcmd_hideconsle = 12015,
    // for rank sys(2014-07-21)
    // 开始请求场景内玩家信息
    eventcmd_Get_Player_List = 14001,
    // response the player info
    eventcmd_Show_Player_List = 14002,

    // for ui sys (2014-07-28)
    eventcmd_ScrolView_Element_Selected = 14003,
    // show eqipment info from another ui
    eventcmd_Show_Equipment_Info = 14004,

    // vip礼包领取 
    eventcmd_vipgift_option = 14005,

    // 使用鹰眼
    eventcmd_useyeshow = 14030,

    //脱离视野消失
    eventcmd_playerOutofView = 14031,

    //进入视野出现
    eventcmd_playerIntoView = 14032,

    // 初始化时间记录
    eventcmd_Init_Log_Time_Event = 14006,

    // 玩家升级后表现闪光
    eventcmd_ShowLightEff = 14007,



    // for bag ui(2014-08-04)
    ui_openbag_on_equipment_consump = 14008,


    // for store ui(2014-08-14)
    //打开商店界面
    open_shop_window = 14009,
    // 选择页签
    store_ui_viewport_element_changed = 14010,
    //列表出现
    store_show_list = 14012,
    //购买科技点
    store_buy_science_points = 14013,

    //抢班房购买科技点
    store_qiangbanfang_buy_science_points = 14015,

    // 拾取交互的表现
    eventcmd_objTakeFly = 14016,


    // 显示favor提示（温馨提示）
    eventcmd_Favor_Hint = 14022,

    // 显示系統聊天
    eventcmd_showsysChat = 14025,

    // 显示聊天冷却时间
    eventcmd_showchatTimeShort = 14023,

    // 聊天状态发生改变
    eventcmd_chatStateChanged = 14024,

    // 拾取表现
    eventcmd_itemPick = 14026,

    /// <summary>
    /// The implicit ids after eventcmd_pickFail = 14028 reach 14030 to 14032, which
    /// eventcmd_useyeshow and the two view events set explicitly above.
    /// </summary>
    eventcmd_per_pickitemflytoobjico = 14027,
    // 拾取失败
    eventcmd_pickFail = 14028,
    // 清空局部聊天
    eventcmd_clearLocalChat,
    // 打开聊天频道
    eventcmd_openChatcheck,

    // 发送聊天
    eventcmd_sendChat,

    // 发送订阅频道聊天
    eventcmd_sendChannelChat,

    // 跳转到第几个新闻
    eventcmd_chatSkipTo,

    // 选择切换页签
    eventcmd_chatSelected,
    // 开启网络聊天
    eventcmd_openMsChat,
    /// <summary>
    /// Implicit ids continue from the chat events above. This whole run ends before
    /// eventcmd_pushWindow = 15000.
    /// </summary>
    eventcmd_addAchievement,
    eventcmd_openrankculture,
    eventcmd_closerankculture,

    eventcmd_playerFollowFSM,

    eventcmd_Faint,

    eventcmd_Slow,

    eventcmd_SkillFly, //技能飞行
    eventcmd_ProjectileTrace, //抛物线飘移
    // 扩展部分事件 end

    // Event System(2015-04-07)
    // ui压栈
    eventcmd_pushWindow = 15000,
    // ui出栈
    eventcmd_popWindow,
    // ui按钮事件
    eventcmd_UIButtonEvent,
    // 隐藏增益技能图标
    eventcmd_Hide_Buff_Skill_Icon,
    // 显示增益技能图标
    eventcmd_Show_Buff_Skill_Icon,

    // 快速购买确定
    eventcmd_quickbuygeneral,

    // 快速购买通知
    eventcmd_quickbuygeneralreply,

    /// <summary>
    /// These continue from eventcmd_pushWindow = 15000 and end at 15008, just below the explicit
    /// 15010.
    /// </summary>
    eventcmd_UI_ButtonEven_Down,

    eventcmd_UI_ButtonEven_Up,
    // 更改装备状态
    eventcmd_take_on_beat_off_equip = 15010,
    // 合并
    eventcmd_join_assemble = 15012,
    // 副本多种监听表达式编译完成
    eventcmd_intopianyirecall = 15013,

    // 打开界面做一个队列
    eventcmd_CheckUIRoutine = 15014,

    // 监听任务日完成情况
    eventcmd_taskDayFinish = 15015,

    // 翅膀形态切换事件
    ev_wing_animation_operate = 15016,
    // 说明切换功能未开放（主要针对神圣套装）
    ev_not_open_the_function = 15017,
    // 通知复活网络回包
    eventcmd_resurrection_from_Task = 15018,
    // 显示获得物品信息
    ev_showgetItem = 15019,
    /// <summary>
    /// The 15016 to 15020 values are explicit. The implicit run after eventcmd_AddBossHPPercent =
    /// 15003 also passes through these numbers.
    /// </summary>
    ev_openWin = 15020,

    // 领取了奖励
    ev_sendReward = 15030,

    /// <summary>
    /// The window lifecycle ids 15040 to 15043 are explicit. The implicit members after them
    /// continue from 15044.
    /// </summary>
    ev_OnWinOpen = 15040,

    ev_OnWinClose = 15041,

    ev_OnWinResume = 15042,

    ev_OnWinOnPause = 15043,

    // 界面偏移
    ev_Window_Move,
    // 界面偏移
    ev_Window_Close,
    // 界面偏移
    ev_Window_Open,
    // 玩家改变动作
    ev_PlayerChangeActionWithFace,
    // 查看玩家装备信息
    ev_PlayerShowInfo,

    ev_Show_TittleScrolline,
    ev_AddMessageInChat,

    /// <summary>
    /// Implicit ids restart from 15050 here and count up through the members below.
    /// </summary>
    ev_upADDPanel = 15050,


    ev_ChangeSceneWithPlayerPos,

    ev_callPlayer,

    ev_SceneTeleport,

    //自动战斗开关设置
    ev_AutoSetting,
    // 聚合
    ev_OnJuhe,

    // 活动
    ev_Activity,

    ev_SHowWind,

    //关服数量点击
    ev_OpenTishiWindow,

    ev_OpenHuoyueduWindow,

    //奇迹部落群
    ev_OpenQijibuluoWindow,
    // 奇迹部落群返回按钮
    ev_BackQijibuluoWind2,
    //  奇迹部落群确认按钮
    ev_OpenQijibuluoWind2,
    // 邀请好友
    ev_OpenYaoQingHaoYouWind,

    // 关服后不可登陆按钮
    ev_OpenKaiFuTiShi,
    // 活动界面等级礼包购买界面按钮
    ev_OpenHuoDonggoumaiWind,
    // 技能共享面板按钮
    ev_TimeSkillShare,
    // 元素战技面板按钮
    ev_PhantaEvent,
    // 测试用
    ev_OpenWindowClick,

    ev_OpenTimeSkill,

    ev_useitem,

    ev_showDanMu,
    ev_OpenWindClick,

    ev_showPlayer,
    ev_mailsend,
    ev_playerTeam,
    ev_guideComplete,

    ev_Giveme,

    // bt走到后攻击boss
    ev_BTTodoAttackBoss,
    ev_adoptQingqiu,

    ev_SetRuneRed,

    // 节点被点中执行
    ev_TouchLabelHintBeActivied,

    ev_MainWindowOpen,

    eventcmd_AcceptSuccess,
    eventcmd_hintItemClike,

    ev_SendEventTrigger,
    ev_GiveUpClick,

    ev_RespawenGame,

    // 参拜打开面板事件
    eventcmd_PrayUIOpen,
    // 参拜完成刷新问候语
    eventcmd_PrayComplate,
    // 膜拜类型
    eventcmd_WorshipComplete,

    // 参拜表现
    eventcmd_ShowPray,

    // 倒计时
    eventcmd_PrayCountdown,

    // 动画播放完
    eventcmd_AniPlayComplete,

    // 通知场景  处理addfsm促发时间
    evnetcmd_BossCtrlClearIsMoving,

    // 更新每日指引
    ev_Update_Daily_Guide,
    ev_UpdateAnimalWindow,
    // 背包已满
    ev_BagIsFull,
    // 放弃挑战
    eventcmd_GiveUpFightClick,

    // 添加buff显示效果
    ev_OnPlayerBuffChangeList,
    // AutoAI接收指令
    ev_AutoAIOrderHandler,
    // 技能按下松开啥样
    ev_SkillntButtonEvent,
    ev_TitleMoving,
    ev_UpdateDamageItem,
    ev_SaveDamageData,

    // 一键将领任务
    ev_TryTaskGeneral,

    ev_ContinueFight,
    ev_ExpandSkillWind,

    ev_AiClick,
    ev_AiWindShow,

    eventcmd_AchievementTargetClick,

    eventcmd_AchievemetScrollViewSelected,

}
