/*
 * Shared in-app purchase bookkeeping for the platform implementations. Transactions awaiting
 * server verification live in mDicTransaction, keyed by transaction id; they are loaded from and
 * written to the "iap" save and re-sent for verification per platform through AndroidIapManager.
 * Results arrive through OnWechatPruchaseVerifyEnd and OnVerifyPruchaseFail, which mark a
 * transaction once, notify ActionVerifyPruchaseResult and drop it from the save. Subclasses supply
 * the store operations; IapImplementEditor implements them as no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NFMsg;


public abstract class IapImplementBase : MonoBehaviour
{
    /// <summary>
    /// Entries are removed when a verify result is handled; whatever remains, whatever its result,
    /// is written by SaveTransaction.
    /// </summary>
    protected Dictionary<string, PurchaseTransaction> mDicTransaction = new Dictionary<string, PurchaseTransaction>();
    /// <summary>
    /// Invoked with (product id, true) on pass but (transaction id, false) on fail, so the id kind
    /// differs per case.
    /// </summary>
    public Action<string, bool> ActionVerifyPruchaseResult
    {
        get;
        set;
    }
    public Action<List<PurchaseProduct>> ActionGetProductList
    {
        get;
        set;
    }
    public Action<String, PurchaseProductBuyResult> ActionBuyResult
    {
        get;
        set;
    }

    public Action<bool> ActionRestoreResult
    {
        get;
        set;
    }

    public abstract void RequstBuyProduct(String pid);
    public abstract void RestoreTransactionsRequest();
    public abstract void QueryProductList();
    public abstract PurchaseProduct GetPurchasingProduct(string productID);
    public abstract List<PurchaseProduct> GetPurchasingProducts();

    NFMsg.Purchase mSaveProto;
    /// <summary>
    /// Set while a purchase is in flight; cleared by OnBuyFail, OnBuyCanceled and the verify
    /// handlers.
    /// </summary>
    public virtual bool isRequstBuyProduct { get; set; }
    public virtual void ReLoadData()
    {
        if (!GameDataBase.PBDeSerialize<Purchase>("iap", (data) =>
        {
            mSaveProto = data;
            for (int i = 0; i < data.waits.Count; i++)
            {
                PurchaseTransaction trans = new PurchaseTransaction();
                trans.transaction_id = data.waits[i].transaction_id;
                trans.verifyStr = data.waits[i].verifyStr;
                trans.jsonPayload = data.waits[i].json;
                trans.platform = (PurchasePlatform)data.waits[i].platform;
                trans.result = VerifyPruchaseResult.none;
                // Dictionary.Add throws ArgumentException when the id is already present, for
                // example if entries with the same ids were loaded before.
                mDicTransaction.Add(trans.transaction_id, trans);
            }
        }, false))
        {
            // A failed load replaces the dictionary with an empty one, discarding existing
            // entries.
            mDicTransaction = new Dictionary<string, PurchaseTransaction>();
        }
    }

    public virtual void OnInitNetwork()
    {
    }
    protected void OnBuyFail(String pid)
    {
        // The flag is cleared before handlers are notified, so a handler can start a new purchase.
        isRequstBuyProduct = false;
        Debug.Log("OnBuyFail !!");
        if (null != ActionBuyResult)
        {
            ActionBuyResult.Invoke(pid, PurchaseProductBuyResult.fail);
        }
    }

    protected void OnBuyCanceled(String pid)
    {
        isRequstBuyProduct = false;
        Debug.Log("OnBuyCanceled !!");
        if (null != ActionBuyResult)
        {
            ActionBuyResult.Invoke(pid, PurchaseProductBuyResult.canceled);
        }
    }

    protected void SaveTransaction()
    {
        List<PurchaseTransaction> transactions = mDicTransaction.Values.ToList();
        if (mSaveProto == null)
        {
            mSaveProto = new Purchase();
        }
        else
        {
            // The existing proto is reused and its waits are rebuilt from scratch, so removed
            // transactions disappear from the save.
            mSaveProto.waits.Clear();
        }
        for (int i = 0; i < transactions.Count; i++)
        {
            VerifyTransaction vt = new VerifyTransaction();
            vt.transaction_id = transactions[i].transaction_id;
            vt.verifyStr = transactions[i].verifyStr;
            // result is not written, so every reloaded transaction starts as none.
            vt.json = transactions[i].jsonPayload;
            vt.platform = (int)transactions[i].platform;
            mSaveProto.waits.Add(vt);
        }
        GameDataBase.PBSerialize<Purchase>("iap", mSaveProto, false);
    }

    public void RequstVerifyPruchaseApple(String _transactionid, String _transactionReceipt)
    {
        // Each verify request fires VerifyPruchaseOnServer with no arguments before calling
        // AndroidIapManager.
        EventGenerator.FireEvent(GeneratorType.VerifyPruchaseOnServer);
        AndroidIapManager.Instance.RequstVerify(_transactionid, _transactionReceipt);
    }

    public void RequstVerifyPruchaseGoogle(String _transactionid, String json, String _transactionReceipt)
    {
    }

    protected void OnGooglePayAwardAck(string _info)
    {
    }

    /// <summary>
    /// 校验费用微信支付
    /// </summary>
    public void RequstVerifyPruchaseWeChat(String tid, String pid)
    {
        EventGenerator.FireEvent(GeneratorType.VerifyPruchaseOnServer);
        AndroidIapManager.Instance.RequestWeChat(tid, pid);
    }

    /// <summary>
    /// 校验费用支付宝支付
    /// </summary>
    public void RequstVerifyPruchaseAli(String tid, string pid)
    {
        EventGenerator.FireEvent(GeneratorType.VerifyPruchaseOnServer);
        AndroidIapManager.Instance.RequestAli(tid, pid, 0);
    }

    private void OnVerifyPruchaseSuccessWechat(string _trade, string _product)
    {
        isRequstBuyProduct = false;
        PurchaseTransaction trans;
        // Unknown trade ids are ignored; an already passed transaction returns early, so a
        // repeated server answer does not notify twice.
        if (mDicTransaction.TryGetValue(_trade, out trans))
        {
            if (trans.result == VerifyPruchaseResult.pass)
            {
                return;
            }
            trans.purchase_id = _product;
            trans.result = VerifyPruchaseResult.pass;

            // If the callback throws, the exception is logged and the removal and save are
            // skipped, leaving the entry marked pass so later answers for it return early.
            try
            {
                if (null != ActionVerifyPruchaseResult)
                {
                    ActionVerifyPruchaseResult(_product, true);
                }
                mDicTransaction.Remove(_trade);
                SaveTransaction();
            }
            catch (Exception exp)
            {
                Debug.LogError(exp);
            }
        }
    }
    /// <summary>
    /// 校验费用验证失败
    /// </summary>
    /// <param name="_transactionid"></param>
    public void OnVerifyPruchaseFail(string _transactionid)
    {
        isRequstBuyProduct = false;
        PurchaseTransaction trans;
        if (mDicTransaction.TryGetValue(_transactionid, out trans))
        {
            // Only a transaction still at none can fail; a passed or already failed one is left as
            // it is.
            if (trans.result != VerifyPruchaseResult.none)
            {
                return;
            }
            trans.result = VerifyPruchaseResult.fail;
            if (null != ActionVerifyPruchaseResult)
            {
                ActionVerifyPruchaseResult(_transactionid, false);
            }
            mDicTransaction.Remove(_transactionid);
            SaveTransaction();
        }
    }


    // 微信购买结束（包括了服务器的校验）
    public void OnWechatPruchaseVerifyEnd(bool success, string _trade, string _product)
    {
        if (success)
        {
            OnVerifyPruchaseSuccessWechat(_trade, _product);
        }
        else
        {
            // Failure only logs; the transaction stays in the dictionary with result none, so
            // HandleUnFinishPurchase can request its verification again.
            Debug.LogError("not do something on wechat pay fail...");
        }
    }


    public virtual void HandleUnFinishPurchase()
    {
        // Only the result field of values changes while enumerating, and no entries are removed
        // here.
        foreach (PurchaseTransaction trans in mDicTransaction.Values)
        {
            if (trans.result == VerifyPruchaseResult.none)
            {
                if (String.IsNullOrEmpty(trans.verifyStr))
                {
                    // Marked fail but kept in the dictionary, so SaveTransaction still writes it
                    // and it reloads as none.
                    trans.result = VerifyPruchaseResult.fail;
                }
                else
                {
                    RequstVerifyPruchase(trans);
                }
            }
        }
    }

    void RequstVerifyPruchase(PurchaseTransaction pt)
    {
        // apple sends verifyStr as the receipt, while wechat and ali send purchase_id; unknown
        // platforms only log.
        switch (pt.platform)
        {
            case PurchasePlatform.apple:
                RequstVerifyPruchaseApple(pt.transaction_id, pt.verifyStr);
                break;
            case PurchasePlatform.google:
                RequstVerifyPruchaseGoogle(pt.transaction_id, pt.jsonPayload, pt.verifyStr);
                break;
            case PurchasePlatform.wechat:
                RequstVerifyPruchaseWeChat(pt.transaction_id, pt.purchase_id);
                break;
            //支付宝补单
            case PurchasePlatform.ali:
                RequstVerifyPruchaseAli(pt.transaction_id, pt.purchase_id);
                break;
            default:
                Debug.LogError("undefine purchase platform :" + pt.platform);
                break;
        }
    }
    protected void OnDestroy()
    {
        // Saving on destroy keeps unverified transactions for the next ReLoadData.
        SaveTransaction();
    }

}

/// <summary>
/// Every store operation does nothing; GetPurchasingProducts returns an empty list rather than
/// null, and HandleUnFinishPurchase skips the base retry loop.
/// </summary>
public class IapImplementEditor : IapImplementBase
{

    public override PurchaseProduct GetPurchasingProduct(string productID)
    {
        return null;
    }

    public override List<PurchaseProduct> GetPurchasingProducts()
    {
        return new List<PurchaseProduct>();
    }

    public override void RequstBuyProduct(String pid)
    {

    }

    public override void RestoreTransactionsRequest()
    {
    }

    public override void QueryProductList()
    {

    }

    public override void HandleUnFinishPurchase()
    {

    }
}
