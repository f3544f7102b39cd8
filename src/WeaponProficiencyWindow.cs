/*
 * Shows the player's proficiency in one weapon type: name, level, experience, description, and
 * current and next bonuses through two WeaponProficiencyPropertyUI helpers built once at init.
 * Each ShowWeaponType call also swaps in a range diagram prefab for that type.
 */
using System;
using UnityEngine;

/// <summary>
/// 武器熟练窗口
/// </summary>
public class WeaponProficiencyWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UILabel mLabLevel;
    [SerializeField]
    private UILabel mLabExp;
    [SerializeField]
    private UILabel mLabDes;
    [SerializeField]
    private Transform mTrNow;
    [SerializeField]
    private Transform mTrNext;
    [SerializeField]
    private Transform mTrNode;

    private WeaponProficiencyPropertyUI mNowPropertyUI;
    private WeaponProficiencyPropertyUI mNextPropertyUI;

    private GameObject mMapGo;

    protected override void OnInitWindow()
    {
        mNowPropertyUI = new WeaponProficiencyPropertyUI(mTrNow);
        mNextPropertyUI = new WeaponProficiencyPropertyUI(mTrNext);
    }

    public void ShowWeaponType(WeaponType _type)
    {
        WeaponProficiencyInfo wpi = PlayerInfo.instance.GetWeaponProficiencyInfo(_type);
        // With no proficiency info, the labels keep what the previous call showed, but the range
        // prefab is still replaced.
        if (wpi != null)
        {
            mLabName.text = LanguageManager.Instance.GetLanguage(52, wpi.typeNme);
            mLabLevel.text = wpi.levelName;
            mLabExp.text = wpi.exp + "/" + wpi.maxExp;
            mLabDes.text = LanguageManager.Instance.GetWeaponTypeDes(_type);
            mNowPropertyUI.SetProperty(_type, wpi.propertyParam, wpi.propertyOtherParam);
            mNextPropertyUI.SetProperty(_type, wpi.nextPropertyParam, wpi.nextPropertyOtherParam);
        }
        // The previous prefab is destroyed before loading, so repeated calls keep a single diagram
        // under mTrNode.
        Destroy(mMapGo);
        // Prefab names are "Range" plus the enum name, so Hammer, Bishou and DoubleSword all load
        // RangeSword.
        if (_type == WeaponType.Hammer || _type == WeaponType.Bishou || _type == WeaponType.DoubleSword)   //锤子，匕首，双剑， 这三个武器用剑的配置
        {
            _type = WeaponType.Sword;
        }
        mMapGo =
            LoaderManager.Instance.GetUIPrefab("Range" + _type.ToString(), true);
        Utils.SetTransParent(mMapGo, mTrNode);
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<WeaponProficiencyWindow>();
    }
}
