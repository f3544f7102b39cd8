/*
 * Tracks in-app purchases from the buy result through to server verification. Buy callbacks arrive
 * as tab-separated strings. A successful buy records a PurchaseTransaction keyed by transaction
 * id, saves game data and posts the receipt to the server. The server's reply either marks the
 * transaction passed and hands the purchase id to a listener or queue, or counts a failed try.
 * Transactions, products and the pending queue are static, so every instance shares them, while
 * Instance points at the last component to run Awake.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;
using System.Collections;

public class IapSDK : MonoBehaviour
{
    public Action<String> actionVerifyPruchaseSuccess;
    public Action<List<PurchaseProduct>> actionGetProductList;
    public Action<PurchaseProductBuyResult> actionBuyResult;
    public static IapSDK Instance;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }


    protected static List<PurchaseProduct> mListPurchaseProduct = new List<PurchaseProduct>();


    /// <summary>
    /// Keyed by transaction id. AddPurchaseTransaction and OnBuySuccess both skip ids already
    /// present, so the first record for an id is kept.
    /// </summary>
    protected static Dictionary<string, PurchaseTransaction> mDicTransaction = new Dictionary<string, PurchaseTransaction>();
    /// <summary>
    /// Holds purchase ids verified while actionVerifyPruchaseSuccess was null, so they are not
    /// lost.
    /// </summary>
    public static Queue<string> quPruchase = new Queue<string>();

    public static void AddPurchaseTransaction(PurchaseTransaction _pt)
    {
        if (!mDicTransaction.ContainsKey(_pt.transaction_id))
        {
            mDicTransaction.Add(_pt.transaction_id, _pt);
        }

    }

    /// <summary>
    /// A new list is returned, so adding to or removing from it leaves the dictionary unchanged.
    /// </summary>
    public static List<PurchaseTransaction> GetPurchaseTransactions()
    {
        return new List<PurchaseTransaction>(mDicTransaction.Values);
    }

    /// <summary>
    /// Resumes transactions still at none. Those with no receipt string are marked fail; the rest
    /// are re-sent and keep counting from their current tryCount.
    /// </summary>
    public void HandleUnFinishPurchase()
    {
        foreach (PurchaseTransaction pt in mDicTransaction.Values)
        {
            if (pt.result == VerifyPruchaseResult.none)
            {
                if (String.IsNullOrEmpty(pt.verifyStr))
                {
                    pt.result = VerifyPruchaseResult.fail;
                }
                else
                {
                    RequstVerifyPruchase(pt.transaction_id, pt.verifyStr);
                }
            }
        }
    }


    //strProduct info split with /t
    void OnProductList(string _infoStr)
    {
        mListPurchaseProduct.Clear();
        if (!String.IsNullOrEmpty(_infoStr))
        {
            String[] infoArray = _infoStr.Split('\t');
            // Reads complete groups of four fields and drops a trailing partial group, e.g. 9
            // fields give 2 products.
            for (int i = 0; i + 4 <= infoArray.Length; i += 4)
            {
                PurchaseProduct pp = new PurchaseProduct();
                pp.productIdentifier = infoArray[i];
                pp.price = infoArray[i + 1];
                pp.localizedTitle = infoArray[i + 2];
                pp.localizedDescription = infoArray[i + 3];
                mListPurchaseProduct.Add(pp);
            }

        }
        if (actionGetProductList != null)
        {

            // The listener receives the shared static list itself, and is called even when no
            // products were parsed.
            actionGetProductList(mListPurchaseProduct);
        }
    }
    void OnBuySuccess(String _infotr)
    {
        Debug.Log("OnBuySuccess proivideContent : " + _infotr);
        if (actionBuyResult != null)
        {
            // Buy success is reported here, before the receipt is verified.
            actionBuyResult(PurchaseProductBuyResult.success);
        }
        String[] splitData = _infotr.Split('\t');
        // Expects "transactionId\treceipt". A short payload or an id already recorded ends the
        // request without verifying.
        if (splitData.Length >= 2 && !mDicTransaction.ContainsKey(splitData[0]))
        {
            PurchaseTransaction newpt = new PurchaseTransaction();
            newpt.transaction_id = splitData[0];
            newpt.verifyStr = splitData[1];
            newpt.result = VerifyPruchaseResult.none;
            newpt.tryCount = 0;
            mDicTransaction[newpt.transaction_id] = newpt;
            GameDataManager.Instance.TrySaveData();
            RequstVerifyPruchase(splitData[0], splitData[1]);
        }
        else
        {
            isRequstBuyProduct = false;
        }
    }
    void OnBuyFail(String _infotr)
    {
        isRequstBuyProduct = false;
        Debug.Log("OnBuyFail !!");
        if (actionBuyResult != null)
        {
            actionBuyResult(PurchaseProductBuyResult.fail);
        }
    }
    void OnBuyCanceled(String _infotr)
    {
        isRequstBuyProduct = false;
        Debug.Log("OnBuyCanceled !!");
        if (actionBuyResult != null)
        {
            actionBuyResult(PurchaseProductBuyResult.canceled);
        }
    }

    void OnVerifyPruchaseSuccess(String _infotr)
    {
        isRequstBuyProduct = false;
        // Payload is "transactionId\tpurchaseId"; fewer than two fields is logged and ignored.
        string[] splitData = _infotr.Split('\t');
        if (splitData.Length < 2)
        {
            Debug.LogError("VerifyPruchase param error!");
            return;
        }
        PurchaseTransaction pt;
        if (mDicTransaction.TryGetValue(splitData[0], out pt))
        {
            // A transaction already at pass is ignored, so a repeated reply does not fire the
            // listener or enqueue a second time.
            if (pt.result != VerifyPruchaseResult.pass)
            {
                pt.purchase_id = splitData[1];
                pt.result = VerifyPruchaseResult.pass;
                if (actionVerifyPruchaseSuccess != null)
                {
                    actionVerifyPruchaseSuccess(splitData[1]);
                }
                else
                {
                    quPruchase.Enqueue(splitData[1]);
                }

            }
        }

    }
    void OnVerifyPruchaseFail(String _transactionid)
    {
        isRequstBuyProduct = false;
        PurchaseTransaction pt;
        if (mDicTransaction.TryGetValue(_transactionid, out pt))
        {
            // Allows three requests in total. The first and second failures resend at once; the
            // third marks a still-pending transaction as fail.
            pt.tryCount++;
            if (pt.tryCount >= 3)
            {
                if (pt.result == VerifyPruchaseResult.none)
                {
                    pt.result = VerifyPruchaseResult.fail;

                }
            }
            else
            {
                RequstVerifyPruchase(pt.transaction_id, pt.verifyStr);
            }
        }
    }

    protected bool mbUseServer = true;
    public void RequstProductInfo(List<String> _productInfos)
    {

        //prase wether use server
        WebLoader.Instance.DownLoad("isiap.php?", true, null, delegate (WWWFormResult _wwwResult, UnityWebRequest www, string _text)
        {
            if (_wwwResult == WWWFormResult.Success)
            {
                // Any successful reply other than exactly yes turns server verification off. A
                // failed request leaves the previous value, which is true by default.
                mbUseServer = (_text == "yes");
            }

        });

    }

    /// <summary>
    /// Set by RequstBuyProduct. Cleared by the fail, cancel and verify callbacks, or by a rejected
    /// buy payload.
    /// </summary>
    public bool isRequstBuyProduct { get; set; }
    public void RequstBuyProduct(String _productid)
    {
        isRequstBuyProduct = true;
    }

    public void RequstVerifyPruchase(String _transactionid, String _transactionReceipt)
    {
        // With server use off, no request is made and the transaction stays in its current state.
        if (mbUseServer)
        {
            EventGenerator.FireEvent(GeneratorType.VerifyPruchaseOnServer);
            Dictionary<string, string> formdata = new Dictionary<string, string>();
            formdata["transactionid"] = _transactionid;
            formdata["transactionreceipt"] = _transactionReceipt;
            WebLoader.Instance.DownLoad("iap2.php?", true, formdata, delegate (WWWFormResult _wwwResult, UnityWebRequest www, string _text)
            {
                // A reply of the literal text failed counts as a failed verification even when the
                // HTTP request succeeds.
                if (_wwwResult == WWWFormResult.Success && _text != "failed")
                {
                    OnVerifyPruchaseSuccess(_text);
                }
                else
                {
                    OnVerifyPruchaseFail(_transactionid);
                }

            });
        }
    }

}
