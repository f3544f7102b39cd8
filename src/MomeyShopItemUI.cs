/*
 * Shows one money-shop offer from its MallInfo: name, icon, description, an optional level badge,
 * and either a price with a buy button or a bought marker. Buying checks IapManager's money first.
 */
using UnityEngine;
using DG.Tweening;

public class MomeyShopItemUI : BetterScrollObject
{
    [SerializeField] private UILabel mLabName;
    [SerializeField] private UISprite mSprIcon;
    [SerializeField] private UILabel mLabPrice;
    [SerializeField] private UILabel mLabDes;
    [SerializeField] private  Transform mTrBuy;
    [SerializeField] private  Transform mTrHasBuy;
    [SerializeField] private UISprite mSprFlag;
    protected override void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// Null when Data is unset or is not a MallInfo.
    /// </summary>
    public MallInfo nowInfo
    {
        get { return Data as MallInfo; }
    }

    public void RefreshUI()
    {
        MallInfo _info = nowInfo;
        if (_info != null)
        {
            mLabName.text = _info.name;
            mSprIcon.spriteName = _info.icon;
            mLabDes.text = _info.des;
            if (_info.level != 0)
            {
                Utils.SetActive(mSprFlag, true);
                // The badge sprite name is the prefix plus the level, e.g. level 2 gives
                // "libaoshuzi2"; level 0 hides the badge.
                mSprFlag.spriteName = "libaoshuzi" + _info.level;
            }
            else
            {
                Utils.SetActive(mSprFlag, false);
            }


            // Offers that cannot be bought show the bought marker and leave the price label
            // untouched.
            if (_info.canBuy)
            {
                Utils.SetActive(mTrBuy, true);
                Utils.SetActive(mTrHasBuy, false);
                mLabPrice.text = _info.price.ToString();
            }
            else
            {
                Utils.SetActive(mTrBuy, false);
                Utils.SetActive(mTrHasBuy, true);
            }
        }
    }

    public void OnClickBuy()
    {
        MallInfo _info = nowInfo;
        if (_info != null)
        {
            // Buying needs money of at least the price; otherwise notice 20 is shown and nothing
            // is bought.
            if(IapManager.GetInst().money >= _info.price)
            {
                AudioSourceManager.Instance.PlaySound("ui_buy");
                IapManager.GetInst().BuyMall(_info);
            }
            else
            {
                GameNotice.ShowNotcie(20);
            }
        }
    }
}
