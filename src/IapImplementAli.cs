/*
 * Handles Alipay purchases on Android. RequstBuyProduct asks the game server for an order, and
 * OnRepAliPay records it as pending in the "ali" save before handing the sign string to a Java pay
 * class. The Java callbacks only trigger a server check of every pending order.
 * OnAliPurchaseVerify applies the server's status per trade id, drops finished orders and turns a
 * success into a PurchaseTransaction in the base class's dictionary. ReLoadData restores the base
 * transactions and the pending orders, then re-queries each order.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using NFMsg;

public class IapImplementAli : IapImplementBase
{
    /// <summary>
    /// Holds only unresolved orders; finished ones are removed before each save, so the "ali" file
    /// holds just pending trades.
    /// </summary>
    public List<AliPurchase> mAliPurchase = new List<AliPurchase>();
    /// <summary>
    /// Kept between saves so one AliList object is rewritten; created in SaveAliPurchase if nothing
    /// was loaded.
    /// </summary>
    private AliList mSaveProto;

    static IapImplementAli Instance;
    void Awake()
    {
        // The static Java callbacks reach this object through Instance and only log an error while
        // it is still null.
        Instance = this;
    }

    /// <summary>
    /// Empty override, so calling HandleUnFinishPurchase on this class skips the base retry loop
    /// over mDicTransaction.
    /// </summary>
    public override void HandleUnFinishPurchase()
    {
    }

    public override void ReLoadData()
    {
        base.ReLoadData();
        // The base class fills mDicTransaction first; then pending Alipay orders are loaded and
        // each gets a server query.
        LoadAliPurchase();
        CheckAliPurchaseDataList();
    }

    private void LoadAliPurchase()
    {
        if (!GameDataBase.PBDeSerialize<AliList>("ali", (data) =>
        {
            mSaveProto = data;
            mAliPurchase.Clear();
            for (int i = 0; i < mSaveProto.info.Count; i++)
            {
                // Only Unkonw and Wait entries stay in memory; resolved entries in the file are
                // skipped.
                if (mSaveProto.info[i].state != (int)AliPurchaseState.Fail
                    && mSaveProto.info[i].state != (int)AliPurchaseState.Success)
                {
                    mAliPurchase.Add(mSaveProto.info[i]);
                }
            }

        }, false))
        {
            // On a failed load the pending list is empty, and mSaveProto keeps whatever it held
            // before.
            mAliPurchase = new List<AliPurchase>();
        }
    }

    void SaveAliPurchase()
    {
        if(mSaveProto == null)
        {
            mSaveProto = new AliList();
        }
        // The saved list is replaced wholesale by the current pending list.
        mSaveProto.info.Clear();
        mSaveProto.info.AddRange(mAliPurchase);
        GameDataBase.PBSerialize<AliList>("ali", mSaveProto, false);
    }

    //检查是否有未处理的支付
    private void CheckAliPurchaseDataList()
    {
        int i = 0;
        // The index advances only when an entry is kept, so a removal does not skip the next
        // entry: in [done A, pending B], A is removed at 0, then B shifts to 0 and is checked.
        while (i < mAliPurchase.Count)
        {
            if (!CheckAliPurchase(mAliPurchase[i]))
            {
                mAliPurchase.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    private bool CheckAliPurchase(AliPurchase purchase)
    {
        // Null or resolved entries return false and are removed by the caller.
        if (null == purchase || (purchase.state == (int)AliPurchaseState.Success || purchase.state == (int)AliPurchaseState.Fail))
        {
            return false;
        }

        //检查是否有效
        //请求服务器的连接
        AndroidIapManager.Instance.RequestAli(purchase.trade, purchase.productId, 0);

        return true;
    }

    //处理支付宝回调
    public void OnAliPurchaseVerify(string tranId, string stateStr)
    {
        int iRemoveIndex = -1;

        // Only the first entry with the matching trade is updated; an unknown trade changes
        // nothing, but the file is still saved.
        for (int i = 0; i < mAliPurchase.Count; ++i)
        {
            if (mAliPurchase[i].trade == tranId)
            {
                if (stateStr == "USERPAYING")
                {
                    // Still paying: the order stays pending and waitCount counts how many checks
                    // saw this state.
                    mAliPurchase[i].waitCount += 1;
                    mAliPurchase[i].state = (int)AliPurchaseState.Wait;
                }
                else if (stateStr == "SUCCESS")
                {
                    mAliPurchase[i].state = (int)AliPurchaseState.Success;
                    iRemoveIndex = i;

                    // Stored in the base dictionary keyed by trade id with result none and
                    // verifyStr set to the product id; indexer assignment replaces an earlier
                    // entry with the same id instead of throwing.
                    PurchaseTransaction trans = new PurchaseTransaction();
                    trans.transaction_id = tranId;
                    trans.purchase_id = mAliPurchase[i].productId;
                    trans.verifyStr = mAliPurchase[i].productId;
                    trans.result = VerifyPruchaseResult.none;
                    trans.tryCount = 0;
                    trans.platform = PurchasePlatform.ali;
                    mDicTransaction[trans.transaction_id] = trans;
                }
                else
                {
                    // Any status string other than USERPAYING or SUCCESS counts as failure.
                    mAliPurchase[i].state = (int)AliPurchaseState.Fail;
                    iRemoveIndex = i;
                }
                break;
            }
        }

        if (iRemoveIndex != -1)
        {
            mAliPurchase.RemoveAt(iRemoveIndex);
        }
        // Saved on every call, even when no trade matched.
        SaveAliPurchase();
    }



    /// <summary>
    /// Stored as an int in AliPurchase.state, so the values are Unkonw 0, Wait 1, Success 2, Fail
    /// 3.
    /// </summary>
    private enum AliPurchaseState
    {
        Unkonw,
        Wait,
        Success,
        Fail
    };

    AliPurchase CreateAliPurchaseInfo(string _productid, string tid, string sign)
    {
        return new AliPurchase()
        {
            productId = _productid,
            trade = tid,
            sign = sign,
            state = (int)AliPurchaseState.Unkonw
        };
    }

    public override void RequstBuyProduct(string _productid)
    {
        // Stays true until OnBuyFail or a Java callback clears it.
        isRequstBuyProduct = true;

        //支付宝购买信息请求
        Dictionary<string, string> post = new Dictionary<string, string>();
        post["config"] = _productid;
        // 第二个参数代表是否加TOKEN
        WebLoader.Instance.DownLoad("alipay_order.php?", true, post, (WWWFormResult code, UnityWebRequest request, string _text) =>
        {
            if (WWWFormResult.Success == code)
            {
                string[] retStr = _text.Split('|');
                if (retStr[0].Trim().ToUpper() == "FAILED")
                {
                    OnBuyFail(_productid);
                    return;
                }
                OnRepAliPay(retStr[0], retStr[1], retStr[2]);
                return;
            }
            OnBuyFail(_productid);
        }, null);
    }

    public override PurchaseProduct GetPurchasingProduct(string productID)
    {
        // These queries only log here and return null or nothing for Alipay.
        Debug.Log("GetPurchasingProduct");
        return null;
    }

    public override void RestoreTransactionsRequest()
    {
        Debug.Log("RestoreTransactionsRequest");
    }

    public override void QueryProductList()
    {
        Debug.Log("QueryProductList");
    }

    public override List<PurchaseProduct> GetPurchasingProducts()
    {
        Debug.Log("GetPurchasingProducts");
        return null;
    }

    /// <summary>
    /// 处理支付宝参数应答
    /// </summary>
    /// <param name="_productid"></param>
    /// <param name="tid"></param>
    /// <param name="sign"></param>
    public void OnRepAliPay(string _productid, string tid, string sign)
    {
        // Recorded and saved before payment starts, so the order survives if the app stops
        // mid-payment and is re-queried on the next ReLoadData.
        mAliPurchase.Add(CreateAliPurchaseInfo(_productid, tid, sign));
        SaveAliPurchase();

        // Calls the Java aliPay static method with the current Unity activity and the sign string
        // from the server.
        AndroidJavaClass payClass = new AndroidJavaClass("com.welnezo.Castlelegend.MyAliPay");
        AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        payClass.CallStatic("aliPay", jo, sign);
    }

    /// <summary>
    /// The trade argument is not used: every pending order is rechecked, not just this one.
    /// </summary>
    public static void OnAliPayCallBack(string trade)
    {
        if (null != Instance)
        {
            Instance.OnAliPayCallbackAll();
        }
        else
        {
            Debug.LogError("Ali instance null.");
        }
    }

    public static void OnAliPayCallBackError(string trade)
    {
        if (null != Instance)
        {
            Instance.OnAliPayCallbackErrorAll();
        }
        else
        {
            Debug.LogError("Ali instance null.");
        }
    }

    //支付宝回调，现在统一不处理，都会请求服务器
    private void OnAliPayCallbackAll()
    {
        // Success and error callbacks behave the same, and the server check decides the outcome.
        isRequstBuyProduct = false;
        CheckAliPurchaseDataList();
    }

    private void OnAliPayCallbackErrorAll()
    {
        isRequstBuyProduct = false;
        CheckAliPurchaseDataList();
    }
}
