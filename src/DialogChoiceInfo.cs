/*
 * Wraps one configured dialog choice and, once the choice is taken, runs the side effect named in
 * its specEvent text. NewDialogChoiceInfo looks up the config row by id and binds it to an NPC,
 * and the properties read through to that row, localising or parsing some fields on every access.
 * OnDoneEvent first seeds canRecord from the config, then splits specEvent and dispatches on its
 * first token. Many commands charge gold or items from the player and then change stage, open a
 * window, grant a reward, fire an achievement or open a follow-up dialog. Some commands overwrite
 * canRecord according to whether they succeeded, so the flag holds the outcome once OnDoneEvent
 * returns.
 */
using UnityEngine;
using System;

public class DialogChoiceInfo
{
    /// <summary>
    /// Config row every property reads from; it is assigned in NewDialogChoiceInfo, which returns
    /// an instance only when the row was found.
    /// </summary>
    private DialogChoiceData mData;
    /// <summary>
    /// NPC the choice belongs to; it may be null, so the cases that read its fields check it first
    /// and the rest pass it straight on to dialog calls.
    /// </summary>
    private NPC mNpc;

    /// <summary>
    /// Outcome flag of OnDoneEvent. It is seeded from the config's canRecord (true when greater
    /// than 0), and commands whose success decides it then overwrite it; commands that never touch
    /// it keep the config value.
    /// </summary>
    public bool canRecord;

    /// <summary>
    /// Returns null and logs an error when no DialogChoiceData exists for the id, so callers must
    /// handle a null result.
    /// </summary>
    public static DialogChoiceInfo NewDialogChoiceInfo(int _configid, NPC _npc)
    {
        DialogChoiceData data = LoaderManager.Instance.GetConfigData<DialogChoiceData>(_configid);
        if (data != null)
        {
            return new DialogChoiceInfo() { mNpc = _npc, mData = data };
        }
        else
        {
            Debug.LogError("Can not find the DialogChoiceData id = " + _configid);
            return null;
        }
    }

    #region properties
    /// <summary>
    /// Fetches the localised text for nameLid and passes it through StoryManager's formatter, so
    /// the name is rebuilt on every read.
    /// </summary>
    public string name { get { return StoryManager.GetInst().GetFormatStr(LanguageManager.Instance.GetLanguage(mData.nameLid)); } }
    public int configID { get { return mData.configID; } }
    /// <summary>
    /// Trims the configured text and parses it on every read; no parsed value is cached.
    /// </summary>
    public int nextDialog { get { return Utils.DialogParsing(mData.nextDialog.Trim()); } }
    public int rewardID { get { return mData.rewardID; } }
    public string areaID { get { return mData.areaID; } }
    public int gameReason { get { return mData.gameReason; } }
    public int eventParam { get { return mData.eventParam; } }
    public int evil { get { return mData.evil; } }
    public int good { get { return mData.good; } }
    public int dialogueParam { get { return mData.dialogueParam; } }
    public string specEvent { get { return mData.specEvent; } }

    /// <summary>
    /// Same parsing as nextDialog but with NPC context passed in, so the resulting dialog id can
    /// depend on that NPC.
    /// </summary>
    public int GetRecordDialogID(NPCInfo _npc)
    {
        return Utils.DialogParsing(mData.recordDialogID.Trim(), _npc);
    }
    #endregion
    /// <summary>
    /// Both return and break end the call, because nothing follows the switch; an unknown first
    /// token reaches the default case and does nothing beyond setting canRecord.
    /// </summary>
    public void OnDoneEvent()
    {
        // Runs before the specEvent check, so a choice with no event still reports the config
        // flag.
        canRecord =  mData.canRecord > 0;
        if (string.IsNullOrEmpty(specEvent))
            return;
        // First token is the command and later tokens are its parameters; RemoveEmptyEntries drops
        // blanks, so a string made only of separators yields an empty array.
        string[] strs = specEvent.Split(Utils.defineColumnSplitChar,StringSplitOptions.RemoveEmptyEntries);
        if (strs == null || strs.Length == 0) return;
        switch (strs[0])
        {
            case "costevilgold":
                int goldValue = StoryManager.GetInst().evilGold;
                // Pays evilGold when affordable; otherwise gold is untouched and the player pays
                // with health and a point of evil instead.
                if(PlayerInfo.instance.gold >= goldValue)
                    PlayerInfo.instance.gold -= goldValue;
                else
                {
                    // Halves hp with a floor of 1, e.g. hp 7 becomes 3 and hp 1 stays 1, so this
                    // path never drops hp to zero.
                    PlayerInfo.instance.hp = Mathf.Max(1,PlayerInfo.instance.hp/2);
                    StoryManager.GetInst().evilValue++;
                }
                break;
            case "acceptevilgold":
                PlayerInfo.instance.gold += StoryManager.GetInst().evilGold;
                break;
            case "train":
                // The price is StoryManager's trainGold, not a parameter; strs[1] carries only the
                // outcome weights.
                if (strs.Length < 2) return;
                int cost = StoryManager.GetInst().trainGold;
                if (cost > PlayerInfo.instance.gold)
                {
                    GameNotice.ShowNotcie(8);
                    return;
                }
                PlayerInfo.instance.gold -= cost;

                var strDic = Utils.GetStringDic(strs[1],';',',');
                // Weighted pick over 0–99: with weights 30 and 70 and a roll of 45, the first
                // entry fails (45 ≥ 30), the roll drops to 15, and 15 < 70 picks the second key.
                // If the weights sum to less than 100, a high roll matches no entry and the gold
                // is spent with no area change.
                int rot = UnityEngine.Random.Range(0, 100);
                foreach (var kv in strDic)
                {
                    int per = int.Parse(kv.Value);
                    if (rot < per)
                    {
                        //进入训练结果场景
                        PlayerStage.tileMapMng.TileArea(kv.Key);
                        break;
                    }else
                        rot -= per;
                }
                break;
            case "suolianshi"://锁链兑换
                UIManager.Instance.OpenWindow<SuoLianExchangeWindow>();
                break;
            case "costItem":
                // Cleared first so that every early exit below reports false; strs[1] is a comma
                // list of item id, then count.
                canRecord = false;
                if (strs.Length < 2) return;
                var itemids = Utils.GetIntListByComma(strs[1]);
                if (itemids.Count < 2) return;
                int itemcost = BagManager.GetInst().GetItemCount(itemids[0]);
                if (itemids[1] > itemcost)
                {
                    GameNotice.ShowNotcie(11);
                    return;
                }
                // canRecord becomes true only when the removal succeeds; three specific item ids
                // also bump their own achievement.
                if (BagManager.GetInst().RemoveItemByConfigId(itemids[0], itemids[1]))
                {
                    if (itemids[0] == 50)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.shierZuilong, 1, AchievementUpdateType.add,0);
                    }
                    else if(itemids[0] == 59)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.guangzhilingzhu, 1, AchievementUpdateType.add,0);
                    }
                    else if(itemids[0] == 60)
                    {
                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.anzhilingzhu, 1, AchievementUpdateType.add,0);
                    }

                    canRecord = true;
                }

                    break;
            case "mijing":
                UIManager.Instance.OpenWindow<FamWindow>();
                break;
            case "buy"://按钮菜单对话（消耗金币）
                canRecord = false;
                if (strs.Length < 2) return;
                int buyCost = int.Parse(strs[1]);
                if (PlayerInfo.instance.gold >= buyCost)
                {
                    PlayerInfo.instance.gold -= buyCost;
                    canRecord = true;
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "east":
                // The strengthen function is opened before the stone check, so it opens even when
                // the player has fewer than 5 stones.
                FunctionManager.GetInst().OpenFun(FuncType.strengthen);
                int itemcount = BagManager.GetInst().GetItemCount(BagManager.miJingStone);
                if(5 > itemcount)
                {
                    GameNotice.ShowNotcie(11);
                    return;
                }
                // Five stones are removed up front, and the stage change to scene9b waits until
                // the settlement window invokes its callback.
                if(BagManager.GetInst().RemoveItemByConfigId(BagManager.miJingStone,5))
                {
                    FamSettlementWindow.Open(()=>
                    {
                        PlayerStage.ChangeStage("scene9b", new StageParam());
                    });
                }

                break;
            case "dadu"://大赌
                // strs[1] is a comma list of index, then gold cost.
                canRecord = false;
                if (strs.Length < 2) return;
                var dls = Utils.GetIntListByComma(strs[1]);
                int cost1 = dls[1];
                int evilValue = dls[0];
                if (PlayerInfo.instance.gold >= cost1)
                {
                    PlayerInfo.instance.gold -= cost1;
                    // Sets bit (index − 1) of eventParam, e.g. index 3 gives 1L << 2 = 4; the OR
                    // leaves other bits alone and repeating an index changes nothing.
                    StoryManager.GetInst().eventParam |= 1L << (evilValue - 1);
                    canRecord = true;
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "transfer":
                if (strs.Length < 2) break;
                // With scene, x and y fields the two integers go into StageParam; with only a
                // scene a default StageParam is used.
                if (strs.Length >= 4)
                    PlayerStage.ChangeStage(strs[1], new StageParam(int.Parse(strs[2]), int.Parse(strs[3])));
                else
                    PlayerStage.ChangeStage(strs[1], new StageParam());

                break;
            case "transfer1":
                if (strs.Length < 2) break;
                var splitediId = Utils.GetStringListByComma(strs[1]);
                if (splitediId.Count < 2) break;
                // strs[1] holds scene, then cost. The hp check comes before the gold check, and
                // neither resource is touched unless both pass.
                if (PlayerInfo.instance.hp <= 100)
                {
                    GameNotice.ShowNotcie(198);
                    break;
                }
                int transCost = int.Parse(splitediId[1]);
                if (PlayerInfo.instance.gold < transCost)
                {
                    GameNotice.ShowNotcie(8);
                    break;
                }
                PlayerInfo.instance.gold -= transCost;
                PlayerStage.ChangeStage(splitediId[0], new StageParam());
                break;
            case "gambling"://赌博游戏
                if (strs.Length < 2) return;
                // Parameters are coin cost, win dialog id and lose dialog id, in that order.
                var gams = Utils.GetIntListByComma(strs[1]);
                int coins = gams[0];
                int winDialog = gams[1];
                int loseDialog = gams[2];
                if (PlayerInfo.instance.gold >= coins)
                {
                    PlayerInfo.instance.gold -= coins;
                    var get = UIManager.Instance.OpenWindow<GamblingGameWindow>();
                    // Unity's integer Random.Range excludes its upper bound, so _min falls in
                    // 20–49 and _max in 3–6.
                    int _min = UnityEngine.Random.Range(20, 50);
                    int _max = UnityEngine.Random.Range(3, 7);
                    // The captured dialog ids are used when the game window reports its result,
                    // not now; a null NPC is shown as "???".
                    get.OnOpenGame(mNpc == null ? "???" : mNpc.npcName, _min, _max, (bool a) =>
                    {
                        Utils.OpenDailog(a ? winDialog : loseDialog, mNpc);
                    });
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "shoumai":
                if (strs.Length < 2) return;
                // Cost, then the dialog id to open once paid.
                var sms = Utils.GetIntListByComma(strs[1]);
                int _cost = sms[0];
                int _result = sms[1];
                if (PlayerInfo.instance.gold >= _cost)
                {
                    PlayerInfo.instance.gold -= _cost;
                    Utils.OpenDailog(_result, mNpc);
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "musicgame":
                // Progress stops at 16; each launch opens the next level, one above the stored
                // count.
                if (PlayerInfo.instance.musicGame >= 16) break;
                var mug = UIManager.Instance.OpenWindow<MusicGameWindow>();
                mug.OpenGame(PlayerInfo.instance.musicGame + 1, (bool a) =>
                {
                    // Checked again inside the callback because it runs when the game ends, by
                    // which time the count may already have moved.
                    if (a && PlayerInfo.instance.musicGame < 16)
                    {
                    PlayerInfo.instance.musicGame += 1;
                        AudioSourceManager.Instance.PlaySound("equipsuccess");
                    // The reward id follows the new level, e.g. going from level 3 to 4 harvests
                    // reward 154.
                    Utils.HarvestReward(150 + PlayerInfo.instance.musicGame, 1, 100);
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.music, 1, AchievementUpdateType.add,0);
                }
                });
                break;
            case "nine":
                if (strs.Length < 2) return;
                // Same layout as gambling: cost, win dialog, lose dialog.
                var nine = Utils.GetIntListByComma(strs[1]);
                int cost2 = nine[0];
                int winDialog1 = nine[1];
                int loseDialog1 = nine[2];
                if (PlayerInfo.instance.gold >= cost2)
                {
                    PlayerInfo.instance.gold -= cost2;
                    var get = UIManager.Instance.OpenWindow<NineWindow>();
                    get.OpenGame((a) =>
                    {
                        Utils.OpenDailog(a ? winDialog1 : loseDialog1, mNpc);
                    });
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "cardgame"://机关算尽，通灵王者
                if (strs.Length < 2) return;
                // The fourth value is passed to CardWindow.OpenGame along with the result
                // callback.
                var cardGames = Utils.GetIntListByComma(strs[1]);
                int cost3 = cardGames[0];
                int winDialog2 = cardGames[1];
                int loseDialog2 = cardGames[2];
                int itemcount3 = cardGames[3];
                if (PlayerInfo.instance.gold >= cost3)
                {
                    PlayerInfo.instance.gold -= cost3;
                    var get = UIManager.Instance.OpenWindow<CardWindow>();
                    get.OpenGame((a) =>
                    {
                        Utils.OpenDailog(a ? winDialog2 : loseDialog2, mNpc);
                    }, itemcount3);
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "toudiannao":
                // strs[1] lists property type, required value and gold reward; strs[2] names the
                // area to tile on success.
                canRecord = false;
                if (strs.Length < 3) return;
                var tdns = Utils.GetIntListByComma(strs[1]);
                // The first number is cast straight to the PropertyType enum.
                PropertyType tp = (PropertyType)tdns[0];
                int needValue = tdns[1];
                int gold = tdns[2];

                // Compares the property's total across all parts; failing the check shows a notice
                // that names the property.
                if (PlayerInfo.instance.GetProperty(tp, PropertyPart.all) >= needValue)
                {
                    PlayerInfo.instance.gold += gold;
                    canRecord = true;
                    GameNotice.ShowConfrimWindow(125);
                    PlayerStage.tileMapMng.TileArea(strs[2]);
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.toudiannao, 1, AchievementUpdateType.add,0);
                }
                else
                {
                    GameNotice.ShowNotcie(126, Utils.GetPropertyCnName(tp));
                }
                break;
            case "goldevent":
                if (strs.Length < 3) return;
                var goldcost = int.Parse(strs[1]);
                // Strict comparison, so gold exactly equal to the cost is refused; strs[2] names
                // the area to tile once paid.
                if (PlayerInfo.instance.gold > goldcost)
                {
                    PlayerInfo.instance.gold -= goldcost;
                    PlayerStage.tileMapMng.TileArea(strs[2]);
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "goldrecord":
                if (strs.Length < 2) return;
                var goldredcost = int.Parse(strs[1]);
                // On failure canRecord is not cleared here, so it keeps the config value taken at
                // the top of the method.
                if (PlayerInfo.instance.gold > goldredcost)
                {
                    PlayerInfo.instance.gold -= goldredcost;
                    canRecord = true;
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "daogao":
                // strs[3] is read below, so four fields are required here.
                if (strs.Length < 4) return;
                // Cost, area, then reward id; a paid prayer also lowers evilValue by one.
                var daogaocost = int.Parse(strs[1]);
                if (PlayerInfo.instance.gold > daogaocost)
                {
                    PlayerInfo.instance.gold -= daogaocost;
                    StoryManager.GetInst().evilValue--;
                    PlayerStage.tileMapMng.TileArea(strs[2]);
                    Utils.HarvestReward(int.Parse(strs[3]), 1, 100);
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "giveitemevent":
                if (strs.Length < 4) return;
                // strs[1] lists the accepted item config ids, strs[2] the minimum quality (0
                // disables it), strs[3] the area and optional strs[4] a notice id.
                var itemslist = Utils.GetIntListByComma(strs[1]);
                int needquality = int.Parse(strs[2]);
                if (itemslist.Count < 2) return;
                UIManager.Instance.OpenWindow<ItemSelectWindow>().SumbitTask(ItemSelectType.task , 
                LanguageManager.Instance.GetLanguage(837),"",(a)=>
                {
                    // Filter for the selection window: the item must be in the list and, when
                    // needquality is nonzero, its quality must reach it.
                    if (!itemslist.Contains(a.configId))
                        return false;
                    if (needquality != 0 && (int)a.quality < needquality)
                        return false;
                    return true;
                },(a)=>{
                    // The area and the optional notice follow only a successful removal of the
                    // chosen item.
                    if (BagManager.GetInst().RemoveItem(a))
                    {
                        PlayerStage.tileMapMng.TileArea(strs[3]);
                        if (strs.Length >= 5)
                            GameNotice.ShowNotcie(int.Parse(strs[4]));
                    }
                });
                break;
            case "jiaohua":
                if (strs.Length < 2) return;
                // The cost scales with jiaoHuaZhongDu and the cast truncates toward zero; paying
                // resets that multiplier to 0, so a later cure at 0 costs 0.
                int cost4 =  (int)( int.Parse(strs[1])*PlayerInfo.instance.jiaoHuaZhongDu);
                if (PlayerInfo.instance.gold > cost4)
                {
                    PlayerInfo.instance.gold -= cost4;
                    PlayerInfo.instance.jiaoHuaZhongDu = 0;
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "jinhua":
                if(strs.Length < 2) return;
                // Pays a fixed price to reset damnationHurt to 0.
                int cost5 = int.Parse(strs[1]);
                if (PlayerInfo.instance.gold > cost5)
                {
                    PlayerInfo.instance.gold -= cost5;
                    PlayerInfo.instance.damnationHurt = 0;
                    GameNotice.ShowNotcie(201);
                }
                else
                {
                    GameNotice.ShowNotcie(8);
                }
                break;
            case "slaveget": //黑衣人奴隶场景
                if (strs.Length < 2) break;
                // Charges trainGold and uses the same weighted 0–99 pick as train, but the chosen
                // key is a stage to load rather than an area.
                var randomGold = StoryManager.GetInst().trainGold;
                if (randomGold > PlayerInfo.instance.gold)
                {
                    GameNotice.ShowNotcie(8);
                    break;
                }
                PlayerInfo.instance.gold -= randomGold;

                var slaveDic = Utils.GetStringDic(strs[1],';',',');
                int slavep = UnityEngine.Random.Range(0, 100);
                foreach (var kv in slaveDic)
                {
                    int per = int.Parse(kv.Value);
                    if (slavep < per)
                    {
                        //进入训练结果场景
                        PlayerStage.ChangeStage(kv.Key,new StageParam());
                        break;
                    }else
                        slavep -= per;
                }
                break;
            case "openmail":
                if(strs.Length < 2) return;
                // rd[0] and rd[1] go to OpenMail, and the achievement update uses greaterEqual
                // with 4 instead of add.
                var rd = Utils.GetIntListByComma(strs[1]);
                if (rd.Count < 2) break;
                UIManager.Instance.OpenWindow<MaillWindow>().OpenMail(rd[0], rd[1]);
                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, 1, AchievementUpdateType.greaterEqual,4);
                break;
            case "jinianbeigu":
                if (strs.Length < 2) return;
                // Requires at least beiguCost of item 4; strs[1] is the new beiguValue.
                if ((ProtectInt)BagManager.GetInst().GetItemCount(4) < PlayerInfo.instance.beiguCost)
                {
                    GameNotice.ShowNotcie(190);
                    break;
                }
                int beiguValue = int.Parse(strs[1]);
                // The next cost grows by the distance moved, e.g. old value 10 and new value 4 add
                // 6 to beiguCost.
                int temp =Mathf.Abs((int)(PlayerInfo.instance.beiguValue - beiguValue));
                // At cost 0 the short-circuit skips the removal entirely; the current cost is
                // added to beiguSumBomb before the cost increases.
                if ((PlayerInfo.instance.beiguCost == 0)|| BagManager.GetInst().RemoveItemByConfigId(4,(int)(PlayerInfo.instance.beiguCost)) )
                {
                    PlayerInfo.instance.beiguValue = beiguValue;
                    PlayerInfo.instance.beiguSumBomb += PlayerInfo.instance.beiguCost;
                    PlayerInfo.instance.beiguCost += temp;
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.jinnianbeigu, 1, AchievementUpdateType.add,0);
                    if (mNpc != null)
                    PlayerStage.tileMapMng.CloseSceneObj(mNpc.sceneObjID);
                }

                break;
            case "huanqiang":
                // Runs only while a scene object still sits at the NPC's tile, then closes it and
                // counts one more.
                if (mNpc == null || PlayerStage.tileMapMng.GetSceneObj(mNpc.layer,mNpc.xPos,mNpc.yPos ) == null) break;
                PlayerStage.tileMapMng.CloseSceneObj(mNpc.sceneObjID);
                PlayerInfo.instance.huanJingZhiQiang +=1;
                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.huanjingqiang, 1, AchievementUpdateType.add,0);
                // Equality, so the special notice appears only when the count reaches exactly 10;
                // every other count shows the usual one.
                if(PlayerInfo.instance.huanJingZhiQiang == 10)
                {
                    GameNotice.ShowNotcie(242);
                }else
                {
                    GameNotice.ShowNotcie(241);
                }
                break;
            case "tijiaoshierzuilong":
                if (strs.Length < 3) return;
                // The follow-up dialog (strs[1]) and area (strs[2]) are deferred until
                // TaskEquipWindow invokes this action.
                System.Action noneAction = () =>
                {
                    Utils.OpenDailog(int.Parse(strs[1]), mNpc);
                    PlayerStage.tileMapMng.TileArea(strs[2]);
                };
                UIManager.Instance.OpenWindowByParam<TaskEquipWindow>(noneAction);
                break;
            case "qiangpozheng":
                //全局2帧逻辑帧后执行
                TimerManager.StartFramer(2, TimeMode.Once, ()=>
                {
                    // dialogueParam 0 shows only a confirm window; values 1–5 select an
                    // achievement to buy.
                    if(StoryManager.GetInst().dialogueParam == 0)
                    {
                        GameNotice.ShowConfrimWindow(215);
                    }else
                    {
                        int[] buyid = new int[]
                        {49001,49002,49003,51002,49005};
                        // Index and price derive from dialogueParam, e.g. 3 gives idx 2, id 49003
                        // and cost 300000; a missing achievement ends the timer action silently.
                        int idx = StoryManager.GetInst().dialogueParam - 1;
                        if(idx >= buyid.Length)
                        {
                            return;
                        }
                        var info = AchievementManager.GetInst().FindAchievementInfo(buyid[idx]);
                        if (info == null)
                        {
                            return;
                        }
                        int needcost = (idx+1)*100000;
                        // Gold and completion are checked again at confirm time, since the player
                        // acts on the window later.
                        GameNotice.ShowConfrimWindow(216,(object a)=>
                        {
                            if(idx >= 0 && idx < buyid.Length)
                            {
                                if(!info.hasFinish)
                                {
                                    if(PlayerInfo.instance.gold >= needcost)
                                    {
                                        PlayerInfo.instance.gold -= needcost;
                                        AchievementManager.GetInst().FinishAchievement(info.configID);
                                    }else
                                    {
                                        GameNotice.ShowNotcie(8);
                                    }
                                }else
                                {
                                    GameNotice.ShowNotcie(217,info.name);
                                }
                            }
                        },null,null,needcost.ToString(),info.name);
                    }
                });
                break;
            case "aoyimigong"://奥义秘宫
                // Spends one use of item 58 through the one-argument overload; if the removal
                // fails, only a notice is shown.
                if (BagManager.GetInst().RemoveItemByConfigId(58))
                    PlayerStage.ChangeStage("scene7a1", new StageParam());
                else GameNotice.ShowNotcie(218);
                break;
            case "aoyishilian": //奥义试炼
                if (strs.Length < 2) return;
                if (BagManager.GetInst().RemoveItemByConfigId(58))
                    PlayerStage.tileMapMng.TileArea(strs[1]);
                else GameNotice.ShowNotcie(218);
                break;
            case "honglian":
                if(strs.Length < 2) break;
                var kvp = Utils.GetIntListByComma(strs[1]);
                if (kvp.Count < 2) break;
                    int hlItemId = kvp[0];
                    // The cost rises with each attempt, e.g. a base of 5 after 2 attempts costs 5
                    // × 3 = 15.
                    int hlCost =(int)( kvp[1]*(PlayerInfo.instance.hongLianCount+1));
                    int count = BagManager.GetInst().GetItemCount(hlItemId);
                    if(hlCost > count)
                    {
                        GameNotice.ShowNotcie(11);
                        break;
                    }
                    if(BagManager.GetInst().RemoveItemByConfigId(hlItemId,hlCost))
                    {
                        // Success needs more than 50 prior attempts and then a 50% roll; the
                        // attempt counter rises whether or not it succeeds.
                        if(PlayerInfo.instance.hongLianCount > 50&&UnityEngine.Random.Range(0, 100) < 50)
                        {
                            canRecord = true;
                            AudioSourceManager.Instance.PlaySound("equipsuccess");
                        }
                        PlayerInfo.instance.hongLianCount+=1;
                        // canRecord is not reset in this case, so a true config flag also
                        // suppresses the notice.
                        if(!canRecord)
                        {
                            GameNotice.ShowNotcie(233);
                        }
                    }
                break;
            case "firangel":
                EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.huotianshi, 1, AchievementUpdateType.add,0);
                break;
            case "yiyuan":
                if (strs.Length < 2) break;
                var yy = Utils.GetIntListByComma(strs[1]);
                if (yy.Count < 3) break;
                int yyIdx = yy[0];
                int yyId = yy[1];
                // yy holds bit index, item id and base cost; the cost scales with
                // GetAnQiYuanCount() + 1.
                int yyCost = (int)(yy[2] * (PlayerInfo.instance.GetAnQiYuanCount()+1));
                int itemcount1 = BagManager.GetInst().GetItemCount(yyId);
                if (yyCost > itemcount1)
                {
                    GameNotice.ShowNotcie(11);
                    break;
                }
                else
                {
                    if (BagManager.GetInst().RemoveItemByConfigId(yyId, yyCost))
                    {
                        if (((int)PlayerInfo.instance.anQiYuan & 1 << yyIdx) != 0)
                        {
                            break;
                        }
                        // Adds the bit only after confirming it is unset, so the addition acts as
                        // setting it, e.g. index 2 adds 4.
                        PlayerInfo.instance.anQiYuan += 1 << yyIdx;
                        Utils.HarvestReward(168, 1, 100);
                        canRecord = true;
                        AudioSourceManager.Instance.PlaySound("equipsuccess");

                        EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate,AchievementType.yiquanyiyuan, 1, AchievementUpdateType.add,0);
                        if (mNpc != null) PlayerStage.tileMapMng.CloseSceneObj(mNpc.sceneObjID);
                    }
                }
                break;
            case "shenyuantanxi"://深渊探奚
                if (strs.Length < 2) break;
                var st = Utils.GetIntListByComma(strs[1]);
                if (st.Count < 2) break;
                var type = st[0];
                var value = st[1];
                // Only acts when GetAnQiYuanCount() equals the configured type; otherwise the case
                // ends with no notice.
                if (PlayerInfo.instance.GetAnQiYuanCount() != type) break;
                if (PlayerInfo.instance.anQiYuanKillCount >= value)
                {
                    canRecord = true;
                    AudioSourceManager.Instance.PlaySound("equipsuccess");
                }
                else GameNotice.ShowNotcie(239);
                break;
            case "huanjinbajian"://幻境八剑
                if (strs.Length < 3) return;
                // Needs reward id and area; tiles the area and harvests with no cost or check.
                PlayerStage.tileMapMng.TileArea(strs[2]);
                Utils.HarvestReward(int.Parse(strs[1]), 1, 100);
                AudioSourceManager.Instance.PlaySound("equipsuccess");
                break;
            case "shuihuoshangjian"://水火伤剑
                if (strs.Length < 3) return;
                canRecord = false;
                // At least one of each of items 34020 and 34021 is required; both removals must
                // succeed, and the && skips the second when the first fails.
                if (BagManager.GetInst().GetItemCount(34020) <= 0 || BagManager.GetInst().GetItemCount(34021) <= 0)
                {
                    GameNotice.ShowNotcie(243);
                    break;
                }
                if (BagManager.GetInst().RemoveItemByConfigId(34020) && BagManager.GetInst().RemoveItemByConfigId(34021))
                {
                    canRecord = true;
                    PlayerStage.tileMapMng.TileArea(strs[2]);
                    Utils.HarvestReward(int.Parse(strs[1]), 1, 100);
                    AudioSourceManager.Instance.PlaySound("equipsuccess");
                }
                else
                {
                    GameNotice.ShowNotcie(244);
                }
                break;
            case "jiefengdiyazhijian"://借剑三召
                if (strs.Length < 4) return;
                var needitemid = (ProtectInt)int.Parse(strs[1]);
                var needitemCount = (ProtectInt)int.Parse(strs[2]);
                canRecord = false;
                // Item id and count from strs[1] and strs[2] are wrapped in ProtectInt before the
                // comparison and removal.
                if ((ProtectInt)BagManager.GetInst().GetItemCount(needitemid) < needitemCount)
                {
                    GameNotice.ShowNotcie(11);
                    break;
                }
                if (BagManager.GetInst().RemoveItemByConfigId(needitemid, needitemCount))
                {
                    // A successful payment also removes item 40000 through the one-argument
                    // overload, and that call's result is not checked.
                    BagManager.GetInst().RemoveItemByConfigId(40000);
                    canRecord = true;
                    Utils.HarvestReward(int.Parse(strs[3]), 1, 100);
                    AudioSourceManager.Instance.PlaySound("equipsuccess");
                }
                else
                {
                    GameNotice.ShowNotcie(244);
                }
                break;
            case "lishiliuming":
                // The achievement fires only once highestFloor has reached 11.
                if (PlayerInfo.instance.highestFloor >= 11)
                {
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.chengbaoliuming, 1, AchievementUpdateType.add,0);
                }
                break;
            default:
                break;
        }
    }
}
