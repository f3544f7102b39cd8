/*
 * Builds a read-only view of another player from a received OtherPlayer message and shows it in a
 * window. PlayerViewData turns each equipment message into an EquipItemInfo keyed by sub type. It
 * also totals a suit bonus count from special equipment and sets the shown suit count of each
 * suited item. After OnInitWindow has mapped each equipment sub type to its slot widget,
 * OnViewPlayer fills those slots, the character preview and the point labels from the data. While
 * the window stays open, the preview bobs up and down through two curves, each starting the other
 * when it finishes.
 */
using System;
using System.Collections.Generic;
using NFMsg;
using UnityEngine;

public class PlayerViewData
{
    public string name;
    public int model;
    public int achievementPoint;
    public int explorePoint;
    public int challengePoint;
    public int famPoint;
    public int towerPoint;
    public int combatVal;
    /// <summary>
    /// Holds at most one equipment per sub type; a later message item of the same sub type replaces
    /// an earlier one.
    /// </summary>
    private Dictionary<ItemSubType, EquipItemInfo> mDicEquip = new Dictionary<ItemSubType, EquipItemInfo>();

    public PlayerViewData(string _name, OtherPlayer _msg)
    {
        name = _name;
        model = _msg.model;
        // Sum gathered from special equipment only; it is passed to the suit controller and then
        // added to every suited item's count.
        int equipSuitCount = 0;
        List<EquipItemInfo> infos = new List<EquipItemInfo>();
        // Stays None unless a non-special Sword item is present; if several are, the last one
        // wins.
        WeaponType weaponType = WeaponType.None;
        for (int i = 0; i < _msg.equipInfos.Count; i++)
        {
            ItemInfo eqInfo = ItemInfo.NewItemInfoByMsg(_msg.equipInfos[i]);
            // Messages that produce null or a non-equipment item are skipped entirely, so that
            // slot stays empty.
            if (eqInfo != null && eqInfo is EquipItemInfo)
            {
                var equipInfo = eqInfo as EquipItemInfo;
                mDicEquip[eqInfo.itemSubType] = equipInfo;
                // Special equipment still fills its slot but is not counted as a suit piece; it
                // only adds its parameter to equipSuitCount.
                if (equipInfo.isSpecEquipType)
                {
                    equipSuitCount += equipInfo.GetParam(102, SpecPropertyParamType.intParam);
                }
                else
                {
                    if (equipInfo.itemSubType == ItemSubType.Sword)
                    {
                        weaponType = equipInfo.weaponType;
                    }
                    infos.Add(equipInfo);
                }
            }
        }
        // A temporary controller with no owner, used here only to count suit pieces among the
        // non-special items.
        EquipSuitCtrl equipSuit = new EquipSuitCtrl(null);
        equipSuit.UpdataEquipSuit(infos, equipSuitCount, weaponType);
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].hasSuit)
            {
                // If the controller counts 2 pieces of this suit and equipSuitCount is 1, nowCount
                // becomes 3.
                infos[i].suitInfo.nowCount = equipSuit.GetSuitEquipCount(infos[i].suitInfo.configID) + equipSuitCount;
            }
        }
        achievementPoint = _msg.achievementPoint;
        explorePoint = _msg.explorePoint;
        challengePoint = _msg.challengePoint;
        famPoint = _msg.famPoint;
        towerPoint = _msg.towerPoint;
        combatVal = _msg.combatVal;
    }
    /// <summary>
    /// Returns null for an empty slot, and callers pass that null straight on to slot widgets and
    /// the preview.
    /// </summary>
    public EquipItemInfo GetEquip(ItemSubType _type)
    {
        EquipItemInfo info = null;
        if (mDicEquip.TryGetValue(_type, out info))
        {
            return info;
        }
        return null;
    }
}
public class PlayerViewWindow : MyWindow
{
    /// <summary>
    /// Filled in OnInitWindow; each sub type in GameUtils.equipItemSubTypes needs a child under
    /// Root/Equip named exactly like the enum value.
    /// </summary>
    Dictionary<ItemSubType, EquipItemUI> mDicEquipUIs = new Dictionary<ItemSubType, EquipItemUI>();
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    PreviewCtrl playerPreview;

    [SerializeField]
    private UILabel mLabChengjiu;
    [SerializeField]
    private UILabel mLabTansuo;
    [SerializeField]
    private UILabel mLabTiaozhan;
    [SerializeField]
    private UILabel mLabWujin;
    [SerializeField]
    private UILabel mLabFam;
    [SerializeField]
    private UILabel mLabCombatValue;

    /// <summary>
    /// Two curve ids, one for the upward move and one for the downward move.
    /// </summary>
    private long mUpCurveID = 0L;
    private long mDownCurveID = 0L;
    Transform mTransPlayerPreivew = null;
    /// <summary>
    /// Resting local Y captured at init; both moves run between it and 20 units above it.
    /// </summary>
    private float previewPosY = 0;
    PlayerViewData mPlayerViewData;
    protected override void OnInitWindow()
    {
        Transform trEquip = Utils.GetUIWidget<Transform>(transform, "Root/Equip");
        foreach (ItemSubType type in GameUtils.equipItemSubTypes)
        {
            mDicEquipUIs[type] = Utils.GetUIWidget<EquipItemUI>(trEquip, type.ToString());
            mDicEquipUIs[type].actionClickItem = OnClickEquip;
        }
        mTransPlayerPreivew = playerPreview.transform;
        // Read before any curve moves the preview, so the bob always returns to this original
        // height.
        previewPosY = mTransPlayerPreivew.localPosition.y;
        mUpCurveID = Curve.GenerInstanceID();
        mDownCurveID = Curve.GenerInstanceID();

    }
    protected override void OnUnRegisterEvent()
    {
        // Releases the previewed actor when the window unregisters its events.
        playerPreview.Recycle();
    }
    public void OnViewPlayer(PlayerViewData _data)
    {
        mLabName.text = _data.name;
        // Stored before the loop because the slots read their equipment through this field.
        mPlayerViewData = _data;
        foreach (var kv in mDicEquipUIs)
        {
            kv.Value.RefreshUI(mPlayerViewData.GetEquip(kv.Key), kv.Key);
        }
        HeroData heroData = LoaderManager.Instance.GetConfigData<HeroData>(_data.model);
        // Falls back to the "Player" model when no HeroData exists for the model id; the Sword
        // slot supplies the weapon shown in the preview.
        playerPreview.PreviewActor(heroData == null ? "Player" : heroData.model, 1.0f, mPlayerViewData.GetEquip(ItemSubType.Sword));
        // Each call to OnViewPlayer starts the loop again with the same up curve id.
        MovePreviewUp();
        mLabChengjiu.text = _data.achievementPoint.ToString();
        mLabTansuo.text = _data.explorePoint.ToString();
        mLabTiaozhan.text = _data.challengePoint.ToString();
        mLabWujin.text = _data.towerPoint.ToString();
        mLabFam.text = _data.famPoint.ToString();
        mLabCombatValue.text = _data.combatVal.ToString();
    }
    void OnClickEquip(EquipItemInfo _equipInfo, ItemSubType _subType)
    {
        AudioSourceManager.Instance.PlaySound("click");
        // An empty slot still plays the click sound but opens no detail window.
        if (_equipInfo == null)
        {
            return;
        }
        UIManager.Instance.OpenWindow<DetailWindow>().RefreshDetail(_equipInfo, ItemDetailOpenFrom.justTips);
    }
    void MovePreviewUp()
    {
        // Over 2 seconds, moves from previewPosY to previewPosY + 20 (for example 50 to 70). When
        // finished, it starts the down move only if the window is still open, so closing ends the
        // loop.
        Curve.StartCurve(gameObject, mUpCurveID, Ease.Type.Smooth, previewPosY, previewPosY + 20f, 2f, (float v) =>
        {
            // Guards against the preview transform being gone while the curve is still running.
            if (mTransPlayerPreivew != null)
            {
                Utils.SetLocalPositionY(mTransPlayerPreivew, v);
            }
        }, () =>
        {
            if (hasOpen)
            {
                MovePreviewDown();
            }
        });
    }
    void MovePreviewDown()
    {
        Curve.StartCurve(gameObject, mDownCurveID, Ease.Type.Smooth, previewPosY + 20f, previewPosY, 2f, (float v) =>
        {
            if (mTransPlayerPreivew != null)
            {
                Utils.SetLocalPositionY(mTransPlayerPreivew, v);
            }
        }, () =>
        {
            if (hasOpen)
            {
                MovePreviewUp();
            }
        });
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PlayerViewWindow>();
    }
}
