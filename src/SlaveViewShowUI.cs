/*
 * A smaller version of SlaveShowUI that shows only a slave's name, level, icon and rarity sprite,
 * found by fixed child paths in the constructor. A null slave hides the panel.
 * SlaveCombinViewWindow uses it for the master and helper heads.
 */
using UnityEngine;

public class SlaveViewShowUI
{
    public Transform tr;
    protected UILabel mLabName;
    protected UILabel mLabLevel;
    protected UISprite mSprIcon;
    protected UISprite mSprRare;

    public SlaveViewShowUI(Transform _tr)
    {
        tr = _tr;
        mLabName = _tr.Find("name").GetComponent<UILabel>();
        mLabLevel = _tr.Find("level").GetComponent<UILabel>();
        mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
        mSprRare = _tr.Find("icon/rare").GetComponent<UISprite>();
    }

    public void SetSlave(SlaveInfo _info)
    {
        if (_info == null)
        {
            Utils.SetActive(tr, false);
            return;
        }
        Utils.SetActive(tr, true);
        mLabName.text = _info.name;
        mLabLevel.text = _info.level.ToString();
        mSprIcon.spriteName = _info.icon;
        mSprRare.spriteName = _info.qualityIcon;
    }
}
