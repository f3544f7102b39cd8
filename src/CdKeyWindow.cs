/*
 * Gift-code redemption window. Codes of up to 15 characters are sent to a web endpoint, and a
 * "success" reply grants a reward chosen from the code's first character. Longer codes are
 * decrypted locally and must end with the player id and current version. A locally accepted code
 * is looked up in config, recorded once per code id through CDKeyManager, and then grants rewards,
 * updates money bookkeeping and advances achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
public class CdKeyWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabPlayerID;
    [SerializeField]
    private UIInput mInput;

    protected override void OnOpenWindow()
    {
        // Shows the player id that locally decrypted codes must carry in their suffix.
        mLabPlayerID.text = PlayerInfo.instance.id.ToString();
        mInput.defaultText = LanguageManager.Instance.GetLanguage(70);
    }

    protected override void OnCloseWindow()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<CdKeyWindow>();
    }

    public void OnClickUse()
    {
        // Without network both paths are blocked, including local decryption.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameNotice.ShowNotcie(31);
            return;
        }
        string key = mInput.value.Trim();
        if (string.IsNullOrEmpty(key))
        {
            GameNotice.ShowNotcie(35);
            return;
        }
        // Length picks the path: 15 characters or fewer go to the server, 16 or more are decrypted
        // locally.
        if(key.Length <= 15)
        {
            Dictionary<string, string> sdic = new Dictionary<string, string>();
            sdic.Add("giftcode", key);

            WebLoader.Instance.DownLoad("exchange_gift_code.php?", true, sdic, (WWWFormResult r, UnityEngine.Networking.UnityWebRequest www, string _text) =>
            {
                if (r == WWWFormResult.Success)
                {
                    if (_text == "success")
                    {
                        // A leading digit picks one of three reward ids: "5..." gives 5 % 3 = 2,
                        // so 74002; a non-digit first character leaves 0, so 74000.
                        int indexrare = 0;
                        int.TryParse(key.Substring(0, 1), out indexrare);
                        indexrare = 74000 + indexrare % 3;
                        Utils.HarvestReward(indexrare, 1, 100);
                    }
                    else if (_text == "maximum")
                    {
                        // "maximum" and any other reply show the same notice; a failed request
                        // shows nothing.
                        GameNotice.ShowNotcie(36);
                    }
                    else
                    {
                        GameNotice.ShowNotcie(36);
                    }
                }
            });
        }
        else
        {
            ExchangeClientCDKey(key);
        }
    }

    /// <summary>
    /// 客户端解密 
    /// </summary>
    protected void ExchangeClientCDKey(string key)
    {
        CdKeyGen.Code code = new CdKeyGen.Code();
        string tkey = code.Decrypto(key);
        // Required suffix is the id, a space and the version: for example, id 123 and version 1.0
        // give "123 1.0".
        string serverTeshuKey = PlayerInfo.instance.id.ToString() + " " + IapManager.GetInst().nowVersion;
        // Text made only of the suffix is rejected too, because no config key would remain.
        if ((tkey.EndsWith(serverTeshuKey) == false) || tkey.Length <= serverTeshuKey.Length)
        {
            GameNotice.ShowNotcie(34);
            return;
        }
        // The remaining prefix is the string key of the CdKeyData entry.
        tkey = tkey.Substring(0, tkey.Length - serverTeshuKey.Length);

        CdKeyData cdata = LoaderManager.Instance.GetStringConfigData<CdKeyData>(tkey);
        if (cdata != null)
        {
            // Each code id can be redeemed once, as tracked by the CDKeyManager count.
            if(CDKeyManager.GetInst().GetCdKeyCount(cdata.id) > 0)
            {
                GameNotice.ShowNotcie(36);
            }
            else
            {
                CDKeyManager.GetInst().AddCdKeyCount(cdata.id, 1);
                GameNotice.ShowNotcie(37);
                if (cdata.rewardID > 0)
                {
                    RewardInfo reward = Utils.HarvestReward(cdata.rewardID, 1, 100);
                    if (reward != null)
                    {
                        if (reward.money > 0)
                        {
                            // Money rewards add to cdKeyMoney, and rechargeCount grows unless the
                            // id contains "zuobi".
                            IapManager.GetInst().cdKeyMoney += reward.money;
                            if (!cdata.id.Contains("zuobi"))
                                IapManager.GetInst().rechargeCount++;
                            // Characters from index 8 onward are parsed as the amount; a
                            // non-numeric tail leaves 0, so nothing is reported.
                            string moneystr = cdata.id.Substring(8, cdata.id.Length - 8);
                            int money = 0;
                            int.TryParse(moneystr, out money);
                            // 充值到指定面值回写后台
                            if (money >= 20)
                            {
                                // Only amounts of 20 or more are posted, and the reply is ignored.
                                Dictionary<string, string> sdic = new Dictionary<string, string>();
                                sdic.Add("amount", money.ToString());
                                WebLoader.Instance.DownLoad("offline_recharge.php?", true, sdic, (WWWFormResult r, UnityEngine.Networking.UnityWebRequest text, string _text) =>
                                {
                                });
                            }
                        }
                    }
                }

                if (cdata.achievementID > 0)
                {
                    // Adds 1 to the configured achievement, passing the code's intParam along.
                    EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, (AchievementType)cdata.achievementID, 1, AchievementUpdateType.add, cdata.intParam);
                }
            }            
        }
        else
        {
            GameNotice.ShowNotcie(34);
        }
    }
}
