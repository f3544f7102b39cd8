/*
 * Shows one proficiency bonus line under a node with "data" and "info" children.
 */
using UnityEngine;

/// <summary>
/// 武器熟练属性描述显示
/// </summary>
public class WeaponProficiencyPropertyUI
{
    private Transform mTrProperty;

    private UILabel mLabName;

    public WeaponProficiencyPropertyUI(Transform _tr)
    {
        mTrProperty = _tr.Find("data");
        mLabName = _tr.Find("info").GetComponent<UILabel>();
    }

    public void SetProperty(WeaponType _wt, int _param, int _paramother)
    {
        // A zero _param hides the data node and shows fixed text 819 instead of a value.
        if (_param == 0)
        {
            Utils.SetActive(mTrProperty, false);
            mLabName.text = LanguageManager.Instance.GetLanguage(819);

            return;
        }

        Utils.SetActive(mTrProperty, true);
        string typeDec = LanguageManager.Instance.GetWeaponTypeParamDes(_wt);
        // The type's template gets _param as {0} and _paramother as {1}; a template "+{0} for
        // {1}s" with 5 and 3 gives "+5 for 3s".
        mLabName.text = string.Format(typeDec, _param.ToString(), _paramother.ToString());
    }
}
