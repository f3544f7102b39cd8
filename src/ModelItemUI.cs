/*
 * Shows one hero in the hero list: a 3D preview, its name, its weapon icons, and whether it is
 * owned, current or buyable. Buying spends fashion stones through BagManager and unlocks the hero
 * through IapManager. Choosing passes the hero to actionChoose, which the list window assigns.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelItemUI : BetterScrollObject
{
    [SerializeField] UILabel mLabName;
    [SerializeField] PreviewCtrl mPlayerPreview;

    [SerializeField] private Transform mTrBuy;
    [SerializeField] private UILabel mLabCost;

    [SerializeField] private Transform mTrNow;

    [SerializeField] private Transform mTrCanCall;

    [SerializeField] private List<UISprite> mListWeapon;
    /// <summary>
    /// Set by the list window when the scroll view is initialised; if it is null, choosing does
    /// nothing.
    /// </summary>
    public System.Action<HeroData> actionChoose;

    /// <summary>
    /// Null when Data is unset or is not a HeroData.
    /// </summary>
    public HeroData heroData
    {
        get
        {
            if(Data != null)
            {
                return Data as HeroData;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        if (heroData != null)
        {
            // The preview is rebuilt only on data change, at scale 1.5; RefreshInfo alone leaves
            // it in place.
            mPlayerPreview.PreviewActor(heroData.model, 1.5f);
        }
        RefreshInfo();
    }


    public void RefreshInfo()
    {
        HeroData _data = heroData;
        if(_data != null)
        {
            mLabName.text = LanguageManager.Instance.GetLanguage(_data.nameLid);
            // Owned heroes show "now" when they are the current hero, otherwise "can call".
            // Unowned heroes show the cost and the "can call" marker.
            if(IapManager.GetInst().HasOpenHero(_data.id))
            {
                Utils.SetActive(mTrBuy, false);
                Utils.SetActive(mTrNow, PlayerInfo.instance.heroID == _data.id);
                Utils.SetActive(mTrCanCall, PlayerInfo.instance.heroID != _data.id);
            }
            else
            {
                Utils.SetActive(mTrBuy, true);
                mLabCost.text = _data.costStone.ToString();
                Utils.SetActive(mTrCanCall, true);
                Utils.SetActive(mTrNow, false);
            }
            // Stops at the shorter of the sprite list and the weapon list, so sprites past the
            // hero's weapon count keep their earlier settings.
            for(int i = 0; i < mListWeapon.Count && i < _data.weapon.Count; i++)
            {
                UIEventListener listener = UIEventListener.Get(mListWeapon[i].gameObject);
                // The weapon type is stored on the listener so OnClickWeapon can read it back from
                // the clicked object.
                listener.parameter = (WeaponType)_data.weapon[i];
                listener.onClick = OnClickWeapon;
                mListWeapon[i].spriteName = GameUtils.GetWeaponTypeIcon((WeaponType)_data.weapon[i]);
            }
        }
    }

    protected void OnClickWeapon(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("click");
        WeaponType type = (WeaponType)_go.GetComponent<UIEventListener>().parameter;
        UIManager.Instance.OpenWindow<WeaponProficiencyWindow>().ShowWeaponType(type);
    }

    public void Recycle()
    {
        mPlayerPreview.Recycle();
    }
    public void OnClickChoose()
    {
        AudioSourceManager.Instance.PlaySound("click");

        HeroData _data = heroData;
        if (_data != null)
        {
            // Only owned heroes can be chosen, and never during combat (notice 171).
            if (IapManager.GetInst().HasOpenHero(_data.id))
            {
                if (MainGame.Instance.isInCombat)
                {
                    GameNotice.ShowNotcie(171);
                    return;
                }
                if (actionChoose != null)
                {
                    actionChoose(_data);
                }
            }
         }
    }
    public void OnClickBuy()
    {
        AudioSourceManager.Instance.PlaySound("click");

        HeroData _data = heroData;
        if (_data != null)
        {
            double nowStone = BagManager.GetInst().GetItemCount(BagManager.fashionStone);
            // Notice 206 is shown when the stones are short. The removal result is checked as
            // well, and the hero unlocks only when the removal succeeds.
            if (nowStone < _data.costStone)
            {
                GameNotice.ShowNotcie(206);
                return;
            }
            // The cost is cast to int for the removal, while the check above compares it as a
            // double.
            if (BagManager.GetInst().RemoveItemByConfigId(BagManager.fashionStone, (int)_data.costStone))
            {
                IapManager.GetInst().OpenHero(_data.id);
                UIManager.Instance.OpenWindow<ResourcesAchieveWindow>().ShowAchieve("",LanguageManager.Instance.GetLanguage(885, LanguageManager.Instance.GetLanguage(_data.nameLid)), int.MaxValue,ItemQualityType.Green);
                mPlayerPreview.thePreview.ShowEffect("Prefabs/Effect/Level");
                AudioSourceManager.Instance.PlaySound("levelup");
            }  
        }
    }
}
