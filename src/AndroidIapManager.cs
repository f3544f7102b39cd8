/*
 * Connects the game to two payment components, one for WeChat and one for Ali, through a singleton
 * created on first access. Create adds both components to a GameObject and routes their product,
 * verify, restore and buy events into this class's delegates. Most other methods use both
 * components, so Create must come first. BuyProduct opens a confirmation window that chooses the
 * platform. RequestWeChat and RequestAli check an order with a server script and report the
 * outcome back through each component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AndroidIapManager
{
    private static AndroidIapManager _instance;

    public delegate void IapQueryCallback();
    public IapQueryCallback OnIapQuery;

    public delegate void IapProductsCallback(List<PurchaseProduct> itemList);
    public IapProductsCallback OnProductsQuery;

    public delegate void IapBuyResultCallback(string item, PurchaseProductBuyResult rst);
    public IapBuyResultCallback OnBuyResult;

    public delegate void IapRestoreResultCallback(bool sucess);
    public IapRestoreResultCallback OnRestoreResult;

    /// <summary>
    /// Raised with the product id when a platform reports a successful purchase.
    /// </summary>
    public Action<string> actionVerifyPruchaseSuccess;

    private IapImplementWeChat mImplementWeChat;
    private IapImplementAli mIapImplementAli;

    public static AndroidIapManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AndroidIapManager();
            }
            return _instance;
        }
    }

    private AndroidIapManager()
    {
    }

    public void Create(GameObject gameObject)
    {
        // When both components already exist, nothing is added, so a second call neither
        // duplicates components nor repeats subscriptions.
        if (mImplementWeChat != null && mIapImplementAli!= null)
            return;

        mImplementWeChat = gameObject.AddComponent<IapImplementWeChat>();
        mIapImplementAli = gameObject.AddComponent<IapImplementAli>();
        mImplementWeChat.ActionGetProductList += OnGetProductList;
        mImplementWeChat.ActionVerifyPruchaseResult += OnVerifyPruchaseSuccess;
        mImplementWeChat.ActionRestoreResult += OnActionRestoreResult;
        mImplementWeChat.ActionBuyResult += OnPlatformIapResult;

        mIapImplementAli.ActionGetProductList += OnGetProductList;
        mIapImplementAli.ActionVerifyPruchaseResult += OnVerifyPruchaseSuccess;
        mIapImplementAli.ActionRestoreResult += OnActionRestoreResult;
        mIapImplementAli.ActionBuyResult += OnPlatformIapResult;

        // This subscribes its own handler, so failed or cancelled verifications are broadcast as
        // events.
        OnBuyResult += OnIapBuyResult;
        InitNetwork();
    }

    private void OnPlatformIapResult(string pid, PurchaseProductBuyResult rst)
    {
        // Success notifies listeners. Cancel or fail only closes the loading window, and any other
        // result does neither.
        if (rst == PurchaseProductBuyResult.success)
        {
            actionVerifyPruchaseSuccess?.Invoke(pid);
        }
        if (rst == PurchaseProductBuyResult.canceled || rst == PurchaseProductBuyResult.fail)
        {
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
        }
    }

    public void QueryProductList()
    {
        mImplementWeChat.QueryProductList();
        mIapImplementAli.QueryProductList();
    }

    public bool BuyProduct(string _id)
    {
        // False means the WeChat component is missing or busy with a request. Ali's busy state is
        // checked only inside the callback.
        if (mImplementWeChat == null || mImplementWeChat.isRequstBuyProduct)
            return false;
        Action<PurchasePlatform> buyProduct = (PurchasePlatform _type) =>
        {
            // The window calls this later, so each branch checks again that its component exists
            // and is idle before it shows loading and starts the request.
            if(_type == PurchasePlatform.wechat)
            {
                if (mImplementWeChat == null || mImplementWeChat.isRequstBuyProduct)
                    return;
                UIManager.Instance.OpenWindowByParam<WaitForLoadingWindow>(LanguageManager.Instance.GetLanguage(410715));
                mImplementWeChat.RequstBuyProduct(_id);
            }
            else if(_type == PurchasePlatform.ali)
            {
                if (mIapImplementAli == null || mIapImplementAli.isRequstBuyProduct)
                    return;
                UIManager.Instance.OpenWindowByParam<WaitForLoadingWindow>(LanguageManager.Instance.GetLanguage(410715));
                mIapImplementAli.RequstBuyProduct(_id);
            }
        };
        UIManager.Instance.OpenWindowByParamList<PurchaseConfirmWindow>(new List<object>() { buyProduct });
        // True only means the confirmation window was opened, not that a purchase started.
        return true;
    }

    public void RestoreTransactions()
    {
        mImplementWeChat.RestoreTransactionsRequest();
        mIapImplementAli.RestoreTransactionsRequest();
    }

    internal void ReInitUserData()
    {
        mImplementWeChat.ReLoadData();
        mIapImplementAli.ReLoadData();
        CheckUnFinish();
    }

    protected void OnGetProductList(List<PurchaseProduct> _list)
    {
        if (OnProductsQuery != null)
        {
            OnProductsQuery(_list);
        }
    }
    protected void OnVerifyPruchaseSuccess(string _str, bool _success)
    {
        // The verification flag becomes success or fail and is passed on through OnBuyResult.
        PurchaseProductBuyResult result = _success ? PurchaseProductBuyResult.success : PurchaseProductBuyResult.fail;
        if (OnBuyResult != null)
        {
            OnBuyResult(_str, result);
        }
    }

    protected void OnIapBuyResult(string pid, PurchaseProductBuyResult _result)
    {
        // Only results other than success become an IapBuyResult event.
        if(_result != PurchaseProductBuyResult.success)
            EventGenerator.FireEvent(GeneratorType.IapBuyResult, pid, _result);
    }

    protected void OnActionRestoreResult(bool _success)
    {
        if (OnRestoreResult != null)
        {
            OnRestoreResult(_success);
        }
    }

    public void CheckUnFinish()
    {
        mImplementWeChat.HandleUnFinishPurchase();
        mIapImplementAli.HandleUnFinishPurchase();
    }

    private void InitNetwork()
    {
        mImplementWeChat.OnInitNetwork();
        mIapImplementAli.OnInitNetwork();
    }

    public void RequstVerify(string _transactionid, string _transactionReceipt)
    {

    }

    public void RequestWeChat(string tid, string pid)
    {
        Dictionary<string, string> pairs = new Dictionary<string, string>();
        pairs["out_trade_no"] = tid;
        pairs["config"] = pid;
        // The reply is split on '|'. Fields 0 and 3 must both read SUCCESS and field 1 must match
        // tid, and field 2 is the product id. Web results other than Success are ignored.
        WebLoader.Instance.DownLoad("we_chat_pay_query.php?", true, pairs,
            (WWWFormResult a, UnityWebRequest r, string _text) =>
            {
                if (a == WWWFormResult.Success)
                {
                    string[] texts = _text.Split('|');
                    if (texts[0].Trim().ToUpper() != "SUCCESS" || texts[3].Trim().ToUpper() != "SUCCESS")
                    {
                        // USERPAYING gets no callback, so the order stays pending.
                        if (texts.Length >= 4 && texts[3] == "USERPAYING")
                        {
                            ;// 正在支付
                        }
                        else
                        {
                            mImplementWeChat.OnWechatPurchaseVerify(tid, "FAILED");
                            mImplementWeChat.ActionBuyResult?.Invoke(tid, PurchaseProductBuyResult.fail);
                        }
                    }
                    else
                    {
                        // Example: the reply "SUCCESS|T1|P1|SUCCESS" for tid T1 reports success
                        // for P1. Any other field 1 fails the order.
                        if (texts.Length < 2 || texts[1].Trim() != tid.Trim())
                        {
                            mImplementWeChat.OnWechatPurchaseVerify(tid, "FAILED");
                            mImplementWeChat.ActionBuyResult?.Invoke(tid, PurchaseProductBuyResult.fail);
                            return;
                        }
                        // The buy result comes first, then the SUCCESS verify and the verify end,
                        // and the loading window closes last.
                        mImplementWeChat.ActionBuyResult?.Invoke(texts[2], PurchaseProductBuyResult.success);
                        mImplementWeChat.OnWechatPurchaseVerify(texts[1], "SUCCESS");
                        mImplementWeChat.OnWechatPruchaseVerifyEnd(true, texts[1], texts[2]);
                        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
                    }
                }
            }, null);
    }

    /// <summary>
    /// _count is the number of WAITING replies so far, so a call from outside starts at 0.
    /// </summary>
    public void RequestAli(string tid, string pid, int _count = 0)
    {
        Dictionary<string, string> pairs = new Dictionary<string, string>();
        pairs["order"] = tid;
        pairs["config"] = pid;
        WebLoader.Instance.DownLoad("alipay_reward.php?", true, pairs,
            (WWWFormResult a, UnityWebRequest r, string _text) =>
            {
                if (a == WWWFormResult.Success)
                {
                    string[] texts = _text.Split('|');
                    if (texts[0].Trim().ToUpper() != "SUCCESS")
                    {
                        if (texts[0].Trim().ToUpper() == "WAITING")
                        {
                            // Trace from 0: the first WAITING gives 1 and retries, the second
                            // gives 2 and retries, and the third reaches 3 and fails. That makes
                            // at most three queries, ten timer units apart.
                            int c = ++_count;
                            if (_count >= 3)
                            {
                                mIapImplementAli.OnAliPurchaseVerify(tid, "FAILED");
                                mIapImplementAli.ActionBuyResult?.Invoke(tid, PurchaseProductBuyResult.fail);
                                return;
                            }
                            //查询3次，10秒后查询
                            TimerManager.StartTimer(10f, TimeMode.Once, () => {
                                RequestAli(tid, pid, c);
                            });
                        }
                        else
                        {
                            mIapImplementAli.OnAliPurchaseVerify(tid, "FAILED");
                            mIapImplementAli.ActionBuyResult?.Invoke(tid, PurchaseProductBuyResult.fail);
                        }
                    }
                    else
                    {
                        if (texts.Length < 2 || texts[1].Trim() != tid.Trim())
                        {
                            mIapImplementAli.OnAliPurchaseVerify(tid, "FAILED");
                            mIapImplementAli.ActionBuyResult?.Invoke(tid, PurchaseProductBuyResult.fail);
                            return;
                        }
                        // Success reports the pid passed in, not a field from the reply.
                        mIapImplementAli.ActionBuyResult?.Invoke(pid, PurchaseProductBuyResult.success);
                        mIapImplementAli.OnAliPurchaseVerify(tid, "SUCCESS");
                        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
                    }
                }
            }, null);
    }
}
