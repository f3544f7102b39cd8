/*
 * Runs WeChat in-app payment on Android and keeps unresolved payments on disk until they are
 * verified. RequstBuyProduct checks the SDK and the installed app, then posts the product id to a
 * server script. A SUCCESS reply is split on '|' and passed to OnRepWechatPay, which records the
 * payment as pending, saves it, and sends a PayReq through the SDK. ReLoadData and the static pay
 * callbacks re-run CheckWechatPurchaseDataList, which asks AndroidIapManager to verify every
 * unresolved entry. OnWechatPurchaseVerify applies a verification state, queues successful trades
 * in mDicTransaction, drops resolved entries and saves the list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class IapImplementWeChat : IapImplementBase
{	/// <summary>
    /// 微信网关sdk
    /// </summary>
    private static AndroidJavaObject _wechatSdk;
    /// <summary>
    /// Set in Awake. The static pay callbacks depend on it and log an error while it is null.
    /// </summary>
    private static IapImplementWeChat Instance;
    /// <summary>
    /// 微信AppID
    /// </summary>
    static string WXAppID = "YOUR_WECHAT_APP_ID";
    public static AndroidJavaObject WechatSdk
    {
        get
        {
            if (_wechatSdk == null)
            {
                try
                {
                    var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    var wxApiFactoryClass = new AndroidJavaClass("com.tencent.mm.opensdk.openapi.WXAPIFactory");
                    // Built from the current Unity activity and WXAppID. On an exception the error
                    // is logged and null is returned.
                    _wechatSdk = wxApiFactoryClass.CallStatic<AndroidJavaObject>("createWXAPI", context, WXAppID ,false);
                }
                catch (Exception ex)
                {
                    Debuger.LogError("没有找到微信插件：" + ex);
                }
            }
            return _wechatSdk;
        }
    }
    private void Awake()
	{
        // If several components wake, the last one to run Awake becomes the callback target.
        Instance = this;
	}

    public override void HandleUnFinishPurchase()
    {
    }

    public override void ReLoadData()
    {
        base.ReLoadData();
        // Loading must come first, because the check below walks the freshly loaded list.
        LoadWechatPurchase();
        CheckWechatPurchaseDataList();
    }
    /// <summary>
    /// 微信支付的状态
    /// </summary>
    enum WeChatPurchaseState
    {
        Unkonw = 0, // 未知
        Wait = 1, // 等待中
        Success = 2, // 成功
        Fail = 3, // 失败
    };
    /// <summary>
    /// 微信支付的信息
    /// </summary>
    public List<NFMsg.WechatPurchase> mWechatPurchase = new List<NFMsg.WechatPurchase>();
    
    /// <summary>
    /// Holds the last loaded or saved proto so that SaveWechatPurchase can reuse it. It is null
    /// until one of those happens.
    /// </summary>
    private NFMsg.WechatList mSaveProto = null;
    void LoadWechatPurchase()
    {
        if (!GameDataBase.PBDeSerialize<NFMsg.WechatList>(PurchasePlatform.wechat.ToString(),
                    (NFMsg.WechatList data) =>
                    {
                        mSaveProto = data;
                        mWechatPurchase.Clear();
                        for (int i = 0; i < mSaveProto.info.Count; i++)
                        {
                            // Keeps every state except Success and Fail, so Unkonw and Wait
                            // entries survive a reload.
                            if (mSaveProto.info[i].state != (int)WeChatPurchaseState.Success && mSaveProto.info[i].state != (int)WeChatPurchaseState.Fail)
                            {
                                  mWechatPurchase.Add(mSaveProto.info[i]);
                            }
                        }
                    }))
        {
            // When deserialization reports failure, the in-memory list is reset to empty and
            // mSaveProto is left untouched.
            mWechatPurchase = new List<NFMsg.WechatPurchase>();
        }
    }
    private void SaveWechatPurchase()
    {
        if (mSaveProto == null)
            mSaveProto = new NFMsg.WechatList();
        // Replaces the stored list with the current pending list, so entries already removed from
        // mWechatPurchase disappear from storage.
        mSaveProto.info.Clear();
        mSaveProto.info.AddRange(mWechatPurchase);
        GameDataBase.PBSerialize<NFMsg.WechatList>(PurchasePlatform.wechat.ToString(), mSaveProto);
    }

    private void CheckWechatPurchaseDataList()
    {
        int index = 0;
        // index advances only when nothing is removed. For [null, B], the null entry is removed, B
        // shifts to index 0 and is still checked.
        while (index < mWechatPurchase.Count)
        {
            if (!CheckWechatPurchase(mWechatPurchase[index]))
            {
                mWechatPurchase.RemoveAt(index);
            }
            else
            {
                ++index;
            }
        }
    }

    bool CheckWechatPurchase(NFMsg.WechatPurchase purchase)
    {
		// Returning false makes CheckWechatPurchaseDataList remove the entry.
		if (purchase == null || purchase.state == (int)WeChatPurchaseState.Success || purchase.state == (int)WeChatPurchaseState.Fail)
        {
            return false;
        }
        // Sends the entry's tranId and productId for verification. Returning true keeps the entry
        // pending.
        AndroidIapManager.Instance.RequestWeChat(purchase.tranId, purchase.productId);
        return true;
    }

    public void OnWechatPurchaseVerify(string tranId, string stateStr)
	{
		// Stays -1 when tranId matches nothing or the state is USERPAYING, so the list is left
		// unchanged.
		int needDelIndex = -1;
        for (int i = 0; i < mWechatPurchase.Count; i++)
		{
			if (mWechatPurchase[i].tranId == tranId)
			{
				if (stateStr == "USERPAYING")
				{
                    // waitCount records how many USERPAYING answers this trade has received.
                    mWechatPurchase[i].waitCount += 1;
					mWechatPurchase[i].state = (int)WeChatPurchaseState.Wait;
                    break;
                }
				else if(stateStr == "SUCCESS")
				{
					// The state is set just before the entry is removed, so it never reaches
					// storage.
					mWechatPurchase[i].state = (int)WeChatPurchaseState.Success;
                    needDelIndex = i;
                    PurchaseTransaction transaction;
                    transaction = new PurchaseTransaction();
                    transaction.transaction_id = tranId;
                    transaction.purchase_id = mWechatPurchase[i].productId;
                    transaction.verifyStr = mWechatPurchase[i].productId;
                    transaction.result = VerifyPruchaseResult.none;
                    transaction.tryCount = 0;
                    transaction.platform = PurchasePlatform.wechat;
                    // Keyed by transaction id, so a repeated SUCCESS for the same trade overwrites
                    // the earlier entry instead of adding a second one.
                    mDicTransaction[transaction.transaction_id] = transaction;
                    break;
				}
				else
				{
					// Any string other than the two exact, case-sensitive values counts as a
					// failure.
					mWechatPurchase[i].state = (int)WeChatPurchaseState.Fail;
                    needDelIndex = i;
                    break;
				}
			}
		}

		if (needDelIndex != -1)
		{
			mWechatPurchase.RemoveAt(needDelIndex);
		}
		// Saves even when nothing matched, rewriting storage from the current list.
		SaveWechatPurchase ();
	}
    NFMsg.WechatPurchase CreateWeChatPurchaseInfo(string _productid, string tid, string timeStamp,string nonceStr,string sign)
    {
        var info = new NFMsg.WechatPurchase();
        info.productId = _productid;
        info.tranId = tid;
        info.timeStamp = timeStamp;
        info.nonceStr = nonceStr;
        info.sign = sign;
        // New entries start in the Unkonw state, which LoadWechatPurchase treats as still pending.
        info.state = (int)WeChatPurchaseState.Unkonw;
        return info;
    }
    /// <summary>
    /// 请求购买物品
    /// </summary>
    /// <param name="_productid">Product I.</param>
    public override void RequstBuyProduct(string _productid)
    {
        #region 微信支付
        if (WechatSdk == null)
        {
            Debug.LogError("wechatPay _wechatSdk is null ");
            // Both early exits show notice 94 and close the loading window before any server call.
            GameNotice.ShowConfrimWindow(94, null, null, null);
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
            return;
        }
        bool isWXInstalled = WechatSdk.Call<bool>("isWXAppInstalled");
        if (!isWXInstalled)
        {
            Debug.LogError("wechatPay isWXAppInstalled is false ");
            GameNotice.ShowConfrimWindow(94, null, null, null);
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
            return;
        }
        // Cleared again by OnWechatPayCallbackErrorAll.
        isRequstBuyProduct = true;
        Dictionary<string, string> fields = new Dictionary<string, string>
                {
                    { "config", _productid}
                };

        WebLoader.Instance.DownLoad("we_chat_pay.php?", true, fields, (result, request, _text) =>
        {
            if (result == WWWFormResult.Success)
            {
                // Fields after the status are read in this order: tid, appId, partnerId, prepayId,
                // packageValue, nonceStr, timeStamp, sign.
                string[] _list = _text.Split('|');

                // The status field is trimmed and upper-cased, so " success" also passes.
                if (_list[0].Trim().ToUpper() != "SUCCESS")
                {
                    OnBuyFail(_productid);
                    return;
                }

                OnRepWechatPay(_productid, _list[1], _list[2], _list[3], _list[4], _list[5], _list[6], _list[7], _list[8]);
            }
            else
            {            
                OnBuyFail(_productid);    
            }
        });

        #endregion
    }

    /// <summary>
    /// 根据产品ID，获取正在请求中的产品信息
    /// </summary>
    /// <returns>产品信息</returns>
    /// <param name="productID">Product I.</param>
    public override PurchaseProduct GetPurchasingProduct(string productID)
    {
        Debug.Log("GetPurchasingProduct");
        return null;
    }

    /// <summary>
    /// 恢复消费该产品一次
    /// </summary>
    public override void RestoreTransactionsRequest()
    {
        Debug.Log("RestoreTransactionsRequest");
    }
    public override void QueryProductList()
    {
        Debug.Log("QueryProductList");
    }
    /// <summary>
    /// 获取所有正在进行请求的产品信息
    /// </summary>
    /// <returns>产品信息</returns>
    public override List<PurchaseProduct> GetPurchasingProducts()
    {
        Debug.Log("GetPurchasingProducts");
        return null;
    }
		
    public void OnRepWechatPay(string _productid, string tid, string appId ,string partnerId,string prepayId,string packageValue,string nonceStr,string timeStamp,string sign)
    {
        // The entry is saved before sendReq, so a restart can reload it through ReLoadData and
        // verify it.
        mWechatPurchase.Add(CreateWeChatPurchaseInfo( _productid, tid, timeStamp, nonceStr, sign));
        SaveWechatPurchase();
        #region 微信快捷支付
        AndroidJavaObject req = new AndroidJavaObject("com.tencent.mm.opensdk.modelpay.PayReq");
        req.Set<string>("appId",appId);
        req.Set<string>("partnerId", partnerId);
        req.Set<string>("prepayId",prepayId);
        req.Set<string>("packageValue", packageValue);
        req.Set<string>("nonceStr",nonceStr);
        req.Set<string>("timeStamp",timeStamp);
        req.Set<string>("sign",sign);
        // The bool result of sendReq is only logged. Pending state does not depend on it.
        var sendReqBl = WechatSdk.Call<bool>("sendReq", req);
        Debuger.LogError("WechatSdk sendReq " + sendReqBl.ToString());
        #endregion
    }
    /// <summary>
    /// 微信异步返回
    /// </summary>
    /// <param name="trade"></param>
    public static void OnWechatPayCallBack(string trade)
    {
        // The trade argument is ignored, and every pending purchase is re-checked instead.
        if (Instance != null)
            Instance.OnWechatPayCallbackAll();
        else
        {
            Debug.LogError("Wechat instance null.");
        }
    }
    /// <summary>
    /// 微信异步返回
    /// </summary>
    /// <param name="trade"></param>
    public static void OnWechatPayCallBackError(string trade)
    {
        if (Instance != null)
            Instance.OnWechatPayCallbackErrorAll();
        else
        {
            Debug.LogError("Wechat instance null.");
        }
    }
    void OnWechatPayCallbackAll()
    {
         CheckWechatPurchaseDataList();
    }
    void OnWechatPayCallbackErrorAll()
    {
        // Only the error path clears isRequstBuyProduct. Both paths then re-verify the whole
        // pending list.
        isRequstBuyProduct = false;
        CheckWechatPurchaseDataList();
    }
}
