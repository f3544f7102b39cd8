/*
 * The player actor. It binds its stats to the shared PlayerInfo singleton, builds its model canvas
 * and a minimap icon, restores saved buffs and subscribes to game events during OnInit. Most event
 * handlers turn events into pop-up windows, notices or sounds; equipment events reattach the
 * weapon model and strip weapon-bound buffs, and a hero change rebuilds the whole model through
 * UpdateModel. A static coordinate-change hook and the pooled minimap icon are taken in OnInit and
 * released in Destroy, so the two calls must pair up. Update keeps the minimap icon on the
 * player's position and facing every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : Actor
{
    public bool lockThing = false;

	/// <summary>
	/// Reads and writes go through actorInfo, which OnInit points at PlayerInfo.instance, so mana
	/// changes land in the shared player info.
	/// </summary>
	public int mp
	{
		get
		{
			return actorInfo.mp;
		}
		set
		{
			actorInfo.mp = value;
		}
	}

	public int maxMp
	{
		get
		{
			return actorInfo.maxMp;
		}
	}

	protected override void OnInit()
	{
		// Assigned before base.OnInit so that the base initialisation already runs against the
		// player's info.
		this.actorInfo = PlayerInfo.instance;
		base.OnInit();
		this.actorCanvas.exAnimPath = PlayerInfo.instance.exAnimPath;
		// The minimap icon comes from a pool and borrows the tile map's sprite collection; it is
		// drawn on the minimap layer at twice its size.
		this.mMinIcon = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", "PlayerIcon");
		this.mMinIcon.collectionData = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst;
		this.mMinIcon.gameObject.layer = LayerManager.minLayer;
		this.mMinIcon.transform.localScale = new Vector3(2f, 2f, 2f);
		// The Transform converts to bool through Unity's object test, so the icon is active only
		// when the canvas has a parent.
		this.mMinIcon.gameObject.SetActive(this.canvas.transform.parent);
		this.mMinIcon.transform.position = this.position;
		this.mMinIcon.name = "PlayerMinIcon";
		// Each registration routes one event type to a handler; the three profit events share
		// OnProfitChange.
		this.RegisterEvent(GeneratorType.PlayerAttribute, new Action<EventArgs>(this.OnPlayerAttrChange));
		this.RegisterEvent(GeneratorType.ActorProperty, new Action<EventArgs>(this.OnActorPropertyChange));
		this.RegisterEvent(GeneratorType.SlaveAttribute, new Action<EventArgs>(this.OnSlaveAttribute));
		this.RegisterEvent(GeneratorType.FunOpen, new Action<EventArgs>(this.OnFunOpen));
		this.RegisterEvent(GeneratorType.AchievementNewUpdate, new Action<EventArgs>(this.OnAchievementNewUpdate));
		this.RegisterEvent(GeneratorType.BagAddItem, new Action<EventArgs>(this.OnBagAddItem));
		this.RegisterEvent(GeneratorType.BagItemProperty, new Action<EventArgs>(this.OnBagItemProperty));
		this.RegisterEvent(GeneratorType.ProfitAdd, new Action<EventArgs>(this.OnProfitChange));
		this.RegisterEvent(GeneratorType.ProfitRemove, new Action<EventArgs>(this.OnProfitChange));
		this.RegisterEvent(GeneratorType.ProfitCountChange, new Action<EventArgs>(this.OnProfitChange));
		this.RegisterEvent(GeneratorType.ForgeLearn, new Action<EventArgs>(this.OnForgeLearn));
		this.RegisterEvent(GeneratorType.AbilityActive, new Action<EventArgs>(this.OnAbilityActive));
		this.RegisterEvent(GeneratorType.AbilityExpAdd, new Action<EventArgs>(this.OnAbilityExpAdd));
		this.RegisterEvent(GeneratorType.AbilityLevelUp, new Action<EventArgs>(this.OnAbilityLevelUp));
		this.RegisterEvent(GeneratorType.TreeLevel, new Action<EventArgs>(this.OnTreeLevelChange));
		this.RegisterEvent(GeneratorType.ExpAdd, new Action<EventArgs>(this.OnExpAdd));
		this.RegisterEvent(GeneratorType.WearEquip, new Action<EventArgs>(this.OnWearEquip));
		this.RegisterEvent(GeneratorType.UnfixEquip, new Action<EventArgs>(this.OnUnfixEquip));
		this.RegisterEvent(GeneratorType.ReplaceEquip, new Action<EventArgs>(this.OnReplaceEquip));
		this.RegisterEvent(GeneratorType.HandBookNewUpdate, new Action<EventArgs>(this.OnHandBookNewUpdate));
		this.RegisterEvent(GeneratorType.WeaponProficiencyLevelUp, new Action<EventArgs>(this.OnWeaponProficiencyLevelUp));
		this.RegisterEvent(GeneratorType.OffLineHangUpAward, new Action<EventArgs>(this.OnOffLineHangUpAward));
		this.RegisterEvent(GeneratorType.SlaveAdd, new Action<EventArgs>(this.OnSlaveAdd));
		this.RegisterEvent(GeneratorType.DialogOpen, new Action<EventArgs>(this.OnDialogOpen));
		// This is a static hook fired for any scene object's coordinate change. Destroy removes it
		// with a new delegate, which works because Delegate.Remove matches on target and method.
		TileMapManager.sceneObjCoordinateChange = (Action<SceneObj, int, int>)Delegate.Combine(TileMapManager.sceneObjCoordinateChange, new Action<SceneObj, int, int>(this.AdditionEnemyChange));
		EquipItemInfo equip = PlayerInfo.instance.GetEquip(ItemSubType.Sword);
		// AddWeapon also accepts null, which clears both hands when nothing is equipped in the
		// sword slot.
		this.AddWeapon(equip);
		this.InitAbilityImpact();
		// Rebuilds live buffs from the saved buff infos. Each one is bound to this player with
		// RemoveBuff as its removal callback and is started first. Its saved round and overlay
		// count are copied afterwards, so whatever StartBuff sets for them is replaced by the
		// saved progress.
		using (Dictionary<int, List<BuffInfo>>.Enumerator enumerator = this.actorInfo.buffInfos.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, List<BuffInfo>> keyValuePair = enumerator.Current;
				for (int i = 0; i < keyValuePair.Value.Count; i++)
				{
					BuffInfo buffInfo = keyValuePair.Value[i];
					BuffImpact buffImpact = buffInfo.GetBuffImpact();
					buffImpact.SetData(buffInfo, this, new Action<BuffImpact>(this.RemoveBuff));
					buffImpact.StartBuff();
					buffImpact.curRound = buffInfo.curRound;
					buffImpact.overlayCount = buffInfo.overlayCount;
					this.buffImpact.Add(buffImpact);
				}
			}
		}
		this.actorCanvas.SetLayer(LayerManager.playerLayer);
	}

	/// <summary>
	/// The icon is nulled after going back to the pool, so a second Destroy does not return it
	/// twice.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		if (this.mMinIcon != null)
		{
			PoolCtrl.Revert(this.mMinIcon);
			this.mMinIcon = null;
		}
		TileMapManager.sceneObjCoordinateChange = (Action<SceneObj, int, int>)Delegate.Remove(TileMapManager.sceneObjCoordinateChange, new Action<SceneObj, int, int>(this.AdditionEnemyChange));
	}

	public override CanvasRender GetCanvas(tk2dTileMap _tileMap)
	{
		// The mask keeps the low 24 bits of spriteId as the definition index; for example
		// 0x01000005 & 0xFFFFFF gives index 5.
		tk2dSpriteDefinition spriteDef = _tileMap.SpriteCollectionInst.spriteDefinitions[this.spriteId & 16777215];
		this.spriteDef = spriteDef;
		// The model prefab path is "Actor/" plus the hero's view model name, so the model follows
		// whichever hero PlayerInfo currently holds.
		ActorCanvas modelCanvas = ActorCanvasPool.Instance.GetObject("Actor/" + PlayerInfo.instance.viewModelName);
		Utils.SetTransParent(modelCanvas.gameObject, _tileMap.transform);
		modelCanvas.sceneObj = this;
		modelCanvas.SetLayer(0);
		return modelCanvas;
	}

	/// <summary>
	/// Swaps the model for the current hero. It first tears down the old one (movement, shadow,
	/// weapon, pooled canvas), then takes a new canvas and places it on the player's tile and world
	/// position. Facing comes from the dynamic direction unless that is -1. In that case it falls
	/// back to the scene data direction, or else keeps the current moveDir. canvas is reassigned so
	/// that later canvas users see the new model. The camera is retargeted, and the shadow and
	/// sword-slot weapon are added back because the teardown removed them.
	/// </summary>
	protected void UpdateModel()
	{
		this.StopMove();
		this.RevertShadow();
		this.actorCanvas.RemoveWeapon();
		PoolCtrl.Revert(this.canvas);
		this.actorCanvas = ActorCanvasPool.Instance.GetObject("Actor/" + PlayerInfo.instance.viewModelName);
		this.actorCanvas.exAnimPath = PlayerInfo.instance.exAnimPath;
		Utils.SetTransParent(this.actorCanvas.gameObject, PlayerStage.tileMapMng.tileMap.transform);
		this.actorCanvas.sceneObj = this;
		this.actorCanvas.SetLayer(0);
		this.actorCanvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight1);
		this.actorCanvas.transform.position = this.position;
		this.actorCanvas.gameObject.layer = LayerManager.obstacleLayer;
		if (this.actorCanvas != null)
		{
			this.actorCanvas.actorFBX.gameObject.SetActive(true);
			if (this.sceneObjDynamic.direction == -1)
			{
				if (this.sceneObjData != null)
				{
					this.moveDir = this.sceneObjData.direction;
				}
			}
			else
			{
				this.moveDir = (MoveDirection)this.sceneObjDynamic.direction;
			}
			this.SetDirection(this.moveDir);
		}
		this.canvas = this.actorCanvas;
		this.ForcePlayAnimation("stand");
		if (FollowCamera.Instance != null)
		{
			FollowCamera.Instance.target = this.trans;
		}
		this.ShowShadow();
		this.AddWeapon(PlayerInfo.instance.GetEquip(ItemSubType.Sword));
	}

	/// <summary>
	/// Runs for every scene object that changes coordinates, but acts only when a mob or this
	/// player moved and a listener is attached. It then recomputes the nearby-mob list with the
	/// same query used by OnActorRemove and OnStartCombat.
	/// </summary>
	private void AdditionEnemyChange(SceneObj _actor, int _lastX, int _lastY)
	{
		if ((_actor.sceneObjType == SceneObjType.Mob || _actor == this) && this.additionEnemyChange != null)
		{
			List<Actor> additionEnemyChange = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, new SceneObjType[]
			{
				SceneObjType.Mob
			});
			this.additionEnemyChange(additionEnemyChange);
		}
	}

	/// <summary>
	/// Only the removal of an enemy triggers the recompute; removing a non-enemy leaves the
	/// listener's last list in place.
	/// </summary>
	protected override void OnActorRemove(Actor _actor)
	{
		if (CombatUtils.IsEnemy(this, _actor) && this.additionEnemyChange != null)
		{
			List<Actor> additionEnemyChange = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, new SceneObjType[]
			{
				SceneObjType.Mob
			});
			this.additionEnemyChange(additionEnemyChange);
		}
	}

	public override string GetMoveClipName()
	{
		// The movement clip depends on the weapon type currently held, so changing weapons changes
		// the walk animation.
		return PlayerInfo.instance.GetMoveClipName(PlayerInfo.instance.nowWeaponType);
	}

	protected override void OnStartCombat()
	{
		if (this.additionEnemyChange != null)
		{
			List<Actor> additionEnemyChange = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, new SceneObjType[]
			{
				SceneObjType.Mob
			});
			this.additionEnemyChange(additionEnemyChange);
		}
	}

	/// <summary>
	/// Re-enables the model's FBX object and plays the stand animation in the current direction; it
	/// does nothing if there is no actor canvas.
	/// </summary>
	public void RestartScene()
	{
		if (this.actorCanvas != null)
		{
			this.actorCanvas.actorFBX.gameObject.SetActive(true);
			this.PlayAnimation(this.moveDir, "stand", 1f, null, null);
		}
	}

	public override void OnAttack()
	{
		base.OnAttack();
		// Every attack adds weapon proficiency before the sound is chosen.
		PlayerInfo.instance.AddWeaponProficiency();
		// Sword and Bishou share one clip, and Axe and Hammer share another; Spear and any
		// unlisted type play no sound.
		switch (PlayerInfo.instance.nowWeaponType)
		{
		case WeaponType.None:
			AudioSourceManager.Instance.PlaySound("dogattack", false);
			break;
		case WeaponType.Sword:
			AudioSourceManager.Instance.PlaySound("attackjian", false);
			break;
		case WeaponType.Axe:
			AudioSourceManager.Instance.PlaySound("attackfuzi", false);
			break;
		case WeaponType.Bishou:
			AudioSourceManager.Instance.PlaySound("attackjian", false);
			break;
		case WeaponType.Hammer:
			AudioSourceManager.Instance.PlaySound("attackfuzi", false);
			break;
		case WeaponType.DoubleSword:
			AudioSourceManager.Instance.PlaySound("shuangjianattack", false);
			break;
		case WeaponType.Spear:
			break;
		}
	}

	public override void OnDeath()
	{
		// The death clip is picked by hero ID: IDs above 2 use "nvdie", all others "die".
		if (PlayerInfo.instance.heroID > 2)
		{
			AudioSourceManager.Instance.PlaySound("nvdie", false);
		}
		else
		{
			AudioSourceManager.Instance.PlaySound("die", false);
		}
		// Always removes the first entry until the list is empty. This relies on RemoveBuff taking
		// the entry out of buffImpact, and it runs before base.OnDeath.
		while (this.buffImpact.Count > 0)
		{
			this.RemoveBuff(this.buffImpact[0]);
		}
		this.buffImpact.Clear();
		base.OnDeath();
	}

	/// <summary>
	/// Takes 1% of max HP, at least 1, capped at hp - 1 so the bat can never kill. With maxHp 250
	/// and hp 10: 250/100 = 2, min(2, 9) = 2, leaving 8. At hp 2 the cap gives 1, leaving 1. At hp
	/// 1 no damage is dealt.
	/// </summary>
	public void HurtByBat()
	{
		if (this.hp > 1)
		{
			int num = (int)Math.Min(Math.Max(1L, (long)(this.maxHp / 100)), (long)(this.hp - 1));
			this.hp -= num;
			this.SetHurtValue(num.ToString(), Color.red, HurtText.MoveType.Middle, 33);
		}
		// The hit effect, sound and achievement event fire on every call, including when hp was 1
		// and no damage was taken.
		ParticleCtrl hitEffect = ParticlePool.Instance.GetObject("Prefabs/effect/bathit");
		if (hitEffect != null)
		{
			hitEffect.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight3);
			hitEffect.duration = Mathf.Epsilon;
			hitEffect.TurnOn = true;
			Utils.SetTransParent(hitEffect.gameObject, this.canvas.transform);
			// The effect sits one unit above the player and is parented to the canvas so it moves
			// with the model.
			hitEffect.transform.position = this.position + new Vector3(0f, 1f, 0f);
		}
		AudioSourceManager.Instance.PlaySound("hurt", false);
		// Adds 1 to the bat-attack achievement counter for each hit.
		EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.batAttack, 1, AchievementUpdateType.add, 0);
	}

	private void OnPlayerAttrChange(EventArgs _e)
	{
		EventArgs<PlayerInfo, PropertyValueParam> eventArgs = _e as EventArgs<PlayerInfo, PropertyValueParam>;
		// Events carrying any other payload shape are ignored.
		if (eventArgs == null)
		{
			return;
		}
		PropertyName propertyName = eventArgs.param2.propertyName;
		switch (propertyName)
		{
		// On a level change the sound plays and a level effect is parented under the model's FBX
		// root so it follows the animation.
		case PropertyName.Level:
			AudioSourceManager.Instance.PlaySound("levelup", false);
			ParticleCtrl levelEffect = ParticlePool.Instance.GetObject("Prefabs/Effect/Level");
			Utils.SetLayer(levelEffect.gameObject, LayerManager.defaultLayer);
			levelEffect.TurnOn = true;
			Utils.SetTransParent(levelEffect.gameObject, this.actorCanvas.fbxRoot.transform);
			levelEffect.SetObstacleLayer(this, CanvasWeight.Weight2);
			break;
		case PropertyName.Money:
			// A positive delta opens the resource-gain window; a zero or negative delta shows a
			// float reminder with the signed amount. Gold and SkillPoint below follow the same
			// split.
			if (eventArgs.param2.intdelta > 0)
			{
				UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("lansezuanshi", Utils.GetPropertyCnName(PropertyName.Money), eventArgs.param2.intdelta, ItemQualityType.Orange);
			}
			else
			{
				UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyName(PropertyName.Money, eventArgs.param2.intdelta);
			}
			break;
		case PropertyName.Gold:
			if (eventArgs.param2.intdelta > 0)
			{
				UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("coin", Utils.GetPropertyCnName(PropertyName.Gold), eventArgs.param2.intdelta, ItemQualityType.Green);
			}
			else
			{
				UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyName(PropertyName.Gold, eventArgs.param2.intdelta);
			}
			break;
		case PropertyName.SkillPoint:
			if (eventArgs.param2.intdelta > 0)
			{
				UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("kejidian", Utils.GetPropertyCnName(PropertyName.SkillPoint), eventArgs.param2.intdelta, ItemQualityType.Orange);
			}
			else
			{
				UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyName(PropertyName.SkillPoint, eventArgs.param2.intdelta);
			}
			break;
		// Only worker gains are shown; losses are silent.
		case PropertyName.WorkerCount:
			if (eventArgs.param2.intdelta > 0)
			{
				UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyName(eventArgs.param2.propertyName, eventArgs.param2.intdelta);
			}
			break;
		default:
			switch (propertyName)
			{
			case PropertyName.HeroID:
				// A hero ID change swaps the model for the new hero's view model.
				this.UpdateModel();
				break;
			default:
				// AddExp, Exp and MaxExp changes are deliberately passed over here; experience
				// gains are shown by OnExpAdd instead.
				if (propertyName != PropertyName.AddExp && propertyName != PropertyName.Exp && propertyName != PropertyName.MaxExp)
				{
					switch (propertyName)
					{
					case PropertyName.Hp:
						GuideManager.GetInst().UpdateGuide();
						// Integer test for hp at or below 40% of max. With maxHp 250, hp 100 gives
						// 10000 <= 10000 and opens the window, while hp 101 does not.
						if (this.hp * 100 <= this.maxHp * 40)
						{
							UIManager.Instance.OpenWindow<HpLowWindow>(false);
						}
						break;
					case PropertyName.NowEquipIndex:
						// Reattaches the sword-slot weapon and then drops buffs that only the
						// double sword keeps.
						this.AddWeapon(PlayerInfo.instance.GetEquip(ItemSubType.Sword));
						this.OnUpdateWeapon();
						break;
					case PropertyName.CompassCount:
						// A positive compass count adds the compass, but AddCompass does nothing
						// if one already exists, so the delicacy flag is kept from creation. A
						// count of zero or less removes it.
						if (PlayerInfo.instance.compassCount > 0)
						{
							this.AddCompass(PlayerInfo.instance.delicacyCompass);
						}
						else
						{
							this.RemoveCompass();
						}
						break;
					}
				}
				break;
			}
			break;
		}
	}

	private void OnSlaveAttribute(EventArgs _e)
	{
		EventArgs<SlaveInfo, PropertyValueParam> eventArgs = _e as EventArgs<SlaveInfo, PropertyValueParam>;
		if (eventArgs == null)
		{
			return;
		}
		if (eventArgs.param2.propertyName == PropertyName.Level)
		{
			// The notice needs a level above 1 and a rise, so reaching level 1 and any level drop
			// stay silent.
			if (eventArgs.param1.level > 1 && eventArgs.param2.intdelta > 0)
			{
				GameNotice.ShowNotcie(154, new string[]
				{
					eventArgs.param1.name
				});
			}
		}
	}

	private void OnActorPropertyChange(EventArgs _e)
	{
		EventArgs<ActorInfo, bool> eventArgs = _e as EventArgs<ActorInfo, bool>;
		if (eventArgs == null)
		{
			return;
		}
		// Runs only for the player's info and only when the bool payload is false.
		if (eventArgs.param1 is PlayerInfo && !eventArgs.param2)
		{
			List<AttributeNoticeNode> list = new List<AttributeNoticeNode>();
			// Collects each listed property whose change value is non-zero; the window opens only
			// if at least one changed.
			foreach (PropertyType type in GameUtils.showPropertyList)
			{
				int propertyChangeValue = PlayerInfo.instance.GetPropertyChangeValue(type);
				if (propertyChangeValue != 0)
				{
					AttributeNoticeNode item = new AttributeNoticeNode(type, propertyChangeValue);
					list.Add(item);
				}
			}
			if (list.Count > 0)
			{
				UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowPropertyType(list);
			}
		}
	}

	private void OnFunOpen(EventArgs _e)
	{
		EventArgs<FuncType> eventArgs = _e as EventArgs<FuncType>;
		if (eventArgs == null)
		{
			return;
		}
		// The function type's numeric value is used as the settings config ID. Its name text is
		// looked up first and then inserted into language entry 104.
		GameSettingData configData = LoaderManager.Instance.GetConfigData<GameSettingData>((int)eventArgs.param1);
		if (configData != null)
		{
			string reminder = LanguageManager.Instance.GetLanguage(104, new object[]
			{
				LanguageManager.Instance.GetLanguage(configData.nameLid, new object[0])
			});
			UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowBlackReminder(reminder, configData.icon);
		}
	}

	private void OnAchievementNewUpdate(EventArgs _e)
	{
		EventArgs<AchievementInfo> eventArgs = _e as EventArgs<AchievementInfo>;
		// Only achievements flagged as new produce a reminder.
		if (eventArgs != null && eventArgs.param1.isNew)
		{
			string reminder = LanguageManager.Instance.GetLanguage(85, new object[]
			{
				eventArgs.param1.name
			});
			UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowBlackReminder(reminder, string.Empty);
		}
	}

	private void OnBagAddItem(EventArgs _e)
	{
		EventArgs<ItemInfo, int, bool> eventArgs = _e as EventArgs<ItemInfo, int, bool>;
		if (eventArgs != null)
		{
			// param2 is the added count shown in the gain window.
			UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve(eventArgs.param1.icon, eventArgs.param1.name, eventArgs.param2, eventArgs.param1.quality);
		}
	}

	private void OnBagItemProperty(EventArgs _e)
	{
		EventArgs<ItemInfo, PropertyValueParam> eventArgs = _e as EventArgs<ItemInfo, PropertyValueParam>;
		// Only increases in a stacked item's overlay count are shown, using the delta rather than
		// the new total.
		if (eventArgs != null && eventArgs.param2.propertyName == PropertyName.OverlayCount && eventArgs.param2.intdelta > 0)
		{
			UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve(eventArgs.param1.icon, eventArgs.param1.name, eventArgs.param2.intdelta, eventArgs.param1.quality);
		}
	}

	private void OnProfitChange(EventArgs _e)
	{
		EventArgs<SlaveProfitInfo, int, bool> eventArgs = _e as EventArgs<SlaveProfitInfo, int, bool>;
		if (eventArgs == null)
		{
			return;
		}
		// Shared by the add, remove and count-change profit events; nothing shows when the bool
		// flag is set or the amount is zero.
		if (!eventArgs.param3)
		{
			if (eventArgs.param2 != 0)
			{
				UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowSlaveProfitAchieve(eventArgs.param1, eventArgs.param2, ItemQualityType.Green);
			}
		}
	}

	private void OnForgeLearn(EventArgs _e)
	{
		EventArgs<ForgeInfo> eventArgs = _e as EventArgs<ForgeInfo>;
		if (eventArgs == null)
		{
			return;
		}
		if (eventArgs.param1 != null)
		{
			GameNotice.ShowNotcie(25, new string[]
			{
				eventArgs.param1.name
			});
		}
	}

	private void OnAbilityActive(EventArgs _e)
	{
		EventArgs<AbilityInfo> eventArgs = _e as EventArgs<AbilityInfo>;
		if (eventArgs == null)
		{
			return;
		}
		if (eventArgs.param1 != null)
		{
			GameNotice.ShowNotcie(39, new string[]
			{
				eventArgs.param1.name
			});
		}
	}

	private void OnAbilityExpAdd(EventArgs _e)
	{
		EventArgs<AbilityInfo, int> eventArgs = _e as EventArgs<AbilityInfo, int>;
		if (eventArgs == null)
		{
			return;
		}
		UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve(eventArgs.param1.icon, LanguageManager.Instance.GetLanguage(88, new object[]
		{
			eventArgs.param1.name
		}), eventArgs.param2, ItemQualityType.Green);
	}

	private void OnAbilityLevelUp(EventArgs _e)
	{
		EventArgs<ActorInfo, AbilityInfo> eventArgs = _e as EventArgs<ActorInfo, AbilityInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// Only the player's own abilities notify, and only from level 2 upward.
		if (eventArgs.param1 == PlayerInfo.instance)
		{
			if (eventArgs.param2.level > 1)
			{
				GameNotice.ShowNotcie(48, new string[]
				{
					eventArgs.param2.name,
					eventArgs.param2.level.ToString()
				});
			}
		}
	}

	private void OnTreeLevelChange(EventArgs _e)
	{
		EventArgs<TreeInfo> eventArgs = _e as EventArgs<TreeInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// Uses the same notice as ability level-up but without a level filter, so every tree level
		// change is announced.
		GameNotice.ShowNotcie(48, new string[]
		{
			eventArgs.param1.name,
			eventArgs.param1.level.ToString()
		});
	}

	private void OnExpAdd(EventArgs _e)
	{
		EventArgs<int> eventArgs = _e as EventArgs<int>;
		if (eventArgs == null)
		{
			return;
		}
		UIManager.Instance.OpenWindow<ResourcesAchieveWindow>(false).ShowAchieve("exp", Utils.GetPropertyCnName(PropertyName.Exp), eventArgs.param1, ItemQualityType.Green);
	}

	/// <summary>
	/// A null item clears both hands. Otherwise the left weapon comes from the "Weapon/" pool path
	/// of equipSpriteName. A right-hand object is fetched only when equipRSpriteName is non-empty,
	/// and is null otherwise.
	/// </summary>
	private void AddWeapon(EquipItemInfo _equipItemInfo)
	{
		if (_equipItemInfo != null)
		{
			GameObject weapon = GameObjectPool.Instance.GetObject("Weapon/" + _equipItemInfo.equipSpriteName);
			GameObject rightWeapon = null;
			if (!string.IsNullOrEmpty(_equipItemInfo.equipRSpriteName))
			{
				rightWeapon = GameObjectPool.Instance.GetObject("Weapon/" + _equipItemInfo.equipRSpriteName);
			}
			this.actorCanvas.AddWeapon(weapon, rightWeapon);
		}
		else
		{
			this.actorCanvas.AddWeapon(null, null);
		}
	}

	public void HideWeapon()
	{
		if (this.actorCanvas != null)
		{
			this.actorCanvas.HideWeapon();
		}
	}

	public void ShowWeapon()
	{
		if (this.actorCanvas != null)
		{
			this.actorCanvas.ShowWeapon();
		}
	}

	public void ShowShovel()
	{
		if (this.actorCanvas != null)
		{
			this.actorCanvas.ShowShovel();
		}
	}

	public void HideShovel()
	{
		if (this.actorCanvas != null)
		{
			this.actorCanvas.HideShovel();
		}
	}

	/// <summary>
	/// When the current weapon is not a double sword, removes buffs with OverlayTriggle or HitAoe
	/// status. It walks backwards so that RemoveBuff taking an entry out does not shift the entries
	/// still to visit.
	/// </summary>
	protected void OnUpdateWeapon()
	{
		if (PlayerInfo.instance.nowWeaponType != WeaponType.DoubleSword)
		{
			for (int i = this.buffImpact.Count - 1; i >= 0; i--)
			{
				if (this.buffImpact[i].buffInfo.buffStatus == BuffStatus.OverlayTriggle || this.buffImpact[i].buffInfo.buffStatus == BuffStatus.HitAoe)
				{
					this.RemoveBuff(this.buffImpact[i]);
				}
			}
		}
	}

	private void OnWearEquip(EventArgs _e)
	{
		EventArgs<EquipItemInfo> eventArgs = _e as EventArgs<EquipItemInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// Only sword-slot equipment changes the held weapon model; other slots are ignored.
		if (eventArgs.param1.itemSubType == ItemSubType.Sword)
		{
			this.AddWeapon(eventArgs.param1);
			this.OnUpdateWeapon();
		}
	}

	private void OnUnfixEquip(EventArgs _e)
	{
		EventArgs<EquipItemInfo> eventArgs = _e as EventArgs<EquipItemInfo>;
		if (eventArgs == null)
		{
			return;
		}
		if (eventArgs.param1.itemSubType == ItemSubType.Sword)
		{
			this.AddWeapon(null);
			this.OnUpdateWeapon();
		}
	}

	private void OnReplaceEquip(EventArgs _e)
	{
		EventArgs<EquipItemInfo, EquipItemInfo> eventArgs = _e as EventArgs<EquipItemInfo, EquipItemInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// The second payload is the newly worn item, so its subtype decides and it becomes the
		// held weapon.
		if (eventArgs.param2.itemSubType == ItemSubType.Sword)
		{
			this.AddWeapon(eventArgs.param2);
			this.OnUpdateWeapon();
		}
	}

	private void OnSlaveAdd(EventArgs _e)
	{
		EventArgs<SlaveInfo> eventArgs = _e as EventArgs<SlaveInfo>;
		if (eventArgs == null)
		{
			return;
		}
		GameNotice.ShowNotcie(169, new string[]
		{
			eventArgs.param1.name
		});
	}

	private void OnDialogOpen(EventArgs _e)
	{
		// Opening a dialog halts movement, but only while the player is alive.
		if ((_e as EventArgs<bool>).param1 && this.hp > 0)
		{
			this.StopMove();
		}
	}

	private void OnHandBookNewUpdate(EventArgs _e)
	{
		EventArgs<HandbookInfo> eventArgs = _e as EventArgs<HandbookInfo>;
		// New handbook entries are queued and shown one at a time; the flag keeps a second window
		// from opening while one is showing.
		if (eventArgs != null && eventArgs.param1.isNew)
		{
			this.mQuShow.Enqueue(eventArgs.param1);
			if (!this.mbShowingHandbook)
			{
				this.UpdateHandBookShow();
			}
		}
	}

	protected void UpdateHandBookShow()
	{
		// Unity's overloaded equality makes this true once the object is destroyed, which stops
		// the chain when the window callback arrives late.
		if (this == null)
		{
			return;
		}
		if (this.mQuShow.Count > 0)
		{
			HandbookInfo handbookData = this.mQuShow.Dequeue();
			this.mbShowingHandbook = true;
			// When the window closes, its callback clears the flag and recurses to show the next
			// queued entry until the queue is empty.
			UIManager.Instance.OpenWindow<MobShowWindow>(false).ShowHandBook(handbookData, delegate(HandbookInfo a)
			{
				this.mbShowingHandbook = false;
				this.UpdateHandBookShow();
			});
		}
	}

	private void OnOffLineHangUpAward(EventArgs _e)
	{
		HangUpManager.GetInst().OnSettlementOffLineHangUp();
	}

	private void OnWeaponProficiencyLevelUp(EventArgs _e)
	{
		EventArgs<WeaponProficiencyInfo> eventArgs = _e as EventArgs<WeaponProficiencyInfo>;
		if (eventArgs == null)
		{
			return;
		}
		// Proficiency notices start at level 2; reaching level 1 is not announced.
		if (eventArgs.param1.level > 1)
		{
			GameNotice.ShowNotcie(69, new string[]
			{
				eventArgs.param1.typeNme,
				eventArgs.param1.levelName
			});
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this.mMinIcon != null && this.mMinIcon.trans != null)
		{
			this.mMinIcon.trans.position = this.position;
			// The icon's up vector is aimed along the movement direction so it points the way the
			// player faces.
			this.mMinIcon.trans.up = Utils.ToSpriteDirection(this.xPos, this.yPos, this.moveDir);
		}
	}

	public override WeaponType GetWeaponType()
	{
		return PlayerInfo.instance.nowWeaponType;
	}

	/// <summary>
	/// Plays a fall animation while only the canvas slides linearly from 20 units above down to the
	/// player's real position over a curve life of 1. The player's logical position does not
	/// change. Motion blur is on during the fall. On landing the blur is switched off, "getup"
	/// plays, then "stand" starts, and only then is _complete invoked.
	/// </summary>
	public void DropAndStand(Action _complete)
	{
		this.PlayAnimation(this.moveDir, "fall", 1f, null, null);
		FollowCamera.Instance.OpenMotionBlur(true);
		this.canvas.transform.position = new Vector3(this.position.x, this.position.y + 20f, this.position.z);
		Ease.Type type = Ease.Type.Linear;
		Vector3 position = this.canvas.transform.position;
		Vector3 position2 = this.position;
		float life = 1f;
		Action<Vector3> eachStep = delegate(Vector3 p)
		{
			this.canvas.transform.position = p;
		};
		Action complete = delegate()
		{
			FollowCamera.Instance.OpenMotionBlur(false);
			this.PlayAnimation(this.moveDir, "getup", 1f, null, delegate
			{
				this.PlayAnimation(this.moveDir, "stand", 1f, null, null);
				if (_complete != null)
				{
					_complete();
				}
			});
		};
		Curve.StartCurve(type, position, position2, life, eachStep, complete, 0f);
	}

	/// <summary>
	/// The four impact and buff hooks only broadcast events, so UI listeners can track the player's
	/// abilities and buffs.
	/// </summary>
	protected override void OnAddImpact(AbilityImpact _impact)
	{
		EventGenerator.FireEvent<AbilityImpact>(GeneratorType.AddAbility, _impact);
	}

	protected override void OnRemoveImpact(AbilityImpact _impact)
	{
		EventGenerator.FireEvent<AbilityImpact>(GeneratorType.RemoveAbility, _impact);
	}

	protected override void OnAddBuff(BuffImpact _impact)
	{
		EventGenerator.FireEvent<BuffImpact>(GeneratorType.AddBuff, _impact);
	}

	protected override void OnRemoveBuff(BuffImpact _impact)
	{
		EventGenerator.FireEvent<BuffImpact>(GeneratorType.RemoveBuff, _impact);
	}

	public virtual void OnResurgence()
	{
		// The resurgence event fires before each ability impact gets its own OnResurgence call.
		EventGenerator.FireEvent<Player>(GeneratorType.ActorResurgence, this);
		for (int i = 0; i < this.abilityImpacts.Count; i++)
		{
			this.abilityImpacts[i].OnResurgence();
		}
	}

	/// <summary>
	/// Creates the compass only once, from a loaded prefab rather than a pool. Its renderer is
	/// added to the canvas, and it is parented under the FBX root. delicacy is set only at
	/// creation.
	/// </summary>
	public void AddCompass(bool _delicacy = false)
	{
		if (this.compass == null)
		{
			GameObject original = Resources.Load<GameObject>("Prefabs/Effect/Compass");
			this.compass = UnityEngine.Object.Instantiate<GameObject>(original).GetComponent<Compass>();
			this.canvas.AddRenderer(this.compass.compassRender, -1);
			Utils.SetTransParent(this.compass.gameObject, this.actorCanvas.fbxRoot);
			this.compass.delicacy = _delicacy;
		}
	}

	public void RemoveCompass()
	{
		if (this.compass != null)
		{
			// The renderer is detached from the canvas before the object is destroyed, and the
			// field is nulled so AddCompass can create a new one later.
			this.canvas.RemoverRenderer(this.compass.compassRender);
			UnityEngine.Object.Destroy(this.compass.gameObject);
			this.compass = null;
		}
	}

	/// <summary>
	/// Counts active buffs whose info is marked as coming from an item.
	/// </summary>
	public int GetItemBuffCount()
	{
		int num = 0;
		for (int i = 0; i < this.buffImpact.Count; i++)
		{
			if (this.buffImpact[i].buffInfo.isItem)
			{
				num++;
			}
		}
		return num;
	}

	public override PerformNode PerformKillImpact(Actor _hurter)
	{
		// AddSiLing runs only when a hurter is known; the base kill handling runs in every case.
		if (_hurter != null)
		{
			PlayerInfo.instance.AddSiLing();
		}
		return base.PerformKillImpact(_hurter);
	}

	/// <summary>
	/// Unless isChenMo is set, attacks the target found from the tallyBook position. Otherwise it
	/// checks mobs found within range argument 1: for each one it takes that mob's path toward this
	/// player, and moves to the path's second node if that node is walkable. It returns null when
	/// there is neither an attack nor a move.
	/// </summary>
	public PerformNode PerformCommonAI()
	{
		Actor actor = null;
		if (!this.isChenMo)
		{
			actor = CombatUtils.GetAttackTarget(this, this.tallyBook.curXpos, this.tallyBook.curYpos, false, false);
		}
		if (actor != null)
		{
			return base.PerformAttackNode(actor);
		}
		List<Actor> attackTargetsByRange = CombatUtils.GetAttackTargetsByRange(this, this.tallyBook.curXpos, this.tallyBook.curYpos, 1, false, null);
		for (int i = 0; i < attackTargetsByRange.Count; i++)
		{
			List<XyNode> toActorPath = attackTargetsByRange[i].tallyBook.GetToActorPath(this);
			// Requires at least two nodes so that index 1 exists.
			if (toActorPath != null && toActorPath.Count >= 2)
			{
				if (PlayerStage.tileMapMng.CanWalk(this, toActorPath[1].x, toActorPath[1].y))
				{
					return base.PerformMoveTo(toActorPath[1].x, toActorPath[1].y);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Pooled minimap icon; Update moves it each frame and Destroy returns it to the pool.
	/// </summary>
	private SpriteCanvas mMinIcon;

	/// <summary>
	/// Compass instance; null when none is shown.
	/// </summary>
	private Compass compass;

	public Action<MoveDirection> actionDirectionOpMove;

	public Action<MoveDirection> actionDirectionOpPress;

	/// <summary>
	/// Handbook entries waiting for the show window, served in arrival order.
	/// </summary>
	private Queue<HandbookInfo> mQuShow = new Queue<HandbookInfo>();

	/// <summary>
	/// True while a handbook window is open; cleared by that window's close callback.
	/// </summary>
	private bool mbShowingHandbook;
}
