/*
 * Wraps one proficiency row: it finds the level, exp and icon widgets under the given transform,
 * shows a weapon type's level and progress, and opens a detail window for that type when the icon
 * is clicked.
 */
using UnityEngine;

public class ProficiencyNodeUI {

    public WeaponType type;
    public Transform tr;
    public UILabel mLabLevel;
    public UISlider mSliExp;
    public UISprite mTrIcon;

    public ProficiencyNodeUI(Transform _tr)
    {
        tr = _tr;
        mLabLevel = _tr.Find("level").GetComponent<UILabel>();
        mSliExp = _tr.Find("exp").GetComponent<UISlider>();
        mTrIcon = _tr.Find("icon").GetComponent<UISprite>();
        UIEventListener.Get(mTrIcon.gameObject).onClick = OnClickTips;
    }

    public void SetWeaponType(WeaponType _type)
    {
        type = _type;
        WeaponProficiencyInfo info = PlayerInfo.instance.GetWeaponProficiencyInfo(type);
        // With no info, type still changes, so a click opens the new type, but the widgets keep
        // their previous values.
        if (info != null)
        {
            if (info.isMaxLevel)
            {
                mSliExp.value = 1f;
            }
            else
            {
                mSliExp.value = (float) info.exp / info.maxExp;
            }
            mLabLevel.text = info.levelName;
            mTrIcon.spriteName = GameUtils.GetWeaponTypeIcon(type);
        }
    }

    protected void OnClickTips(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("click");
        UIManager.Instance.OpenWindow<WeaponProficiencyWindow>().ShowWeaponType(type);
    }
}
