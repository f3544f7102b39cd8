/*
 * Shows the player's invitation code and invite count, lets them enter another player's code, and
 * lists up to four reward tiers tied to invite counts. OpenInvitation supplies the code and the
 * count, and these later gate code entry and reward claims. Entering a code posts it to the server
 * and grants a one-time reward on a "success" reply. Claiming a tier opens AwardWindow, and the
 * tier is granted in its callback if the count is reached. Reward flags refresh whenever
 * PlayerInfo reports an InvitationFlag change.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class InvitationWindow : MyWindow
{
    /// <summary>
    /// Caches the btn, count and flag children of one reward node.
    /// </summary>
    class InvitationNode
    {
        public UISprite sprIcon;
        public UILabel countLab;
        public Transform hasGet;
        public InvitationNode(Transform _tr)
        {
            sprIcon = _tr.Find("btn").GetComponent<UISprite>();
            countLab = _tr.Find("count").GetComponent<UILabel>();
            hasGet = _tr.Find("flag");
        }
    }
    [SerializeField]
    UIInput mInputNum;
    [SerializeField]
    UILabel mLabCode;
    [SerializeField]
    UILabel mLabNum;
    [SerializeField]
    Transform mTrAward;

    List<InvitationNode> mListInvitationNode = new List<InvitationNode>();

    protected override void OnInitWindow()
    {
        // Nodes node0 to node3 are looked up by name, and a missing node is skipped. Each click
        // listener carries its node number so OnClickAward knows which tier was pressed.
        for (int i = 0; i < 4; ++i)
        {
            Transform tempTran = mTrAward.Find("node" + i);
            if (tempTran != null)
            {
                InvitationNode itemNode = new InvitationNode(tempTran);
                UIEventListener listener = UIEventListener.Get(itemNode.sprIcon.gameObject);
                listener.parameter = i;
                listener.onClick = OnClickAward;
                mListInvitationNode.Add(itemNode);
            }
        }
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
    }

    string mCode;
    int mCount;

    public void OpenInvitation(string _code, int _count, bool _hasInvit)
    {
        mCode = _code;
        mCount = _count;
        // Reports the invite count to the achievement system with a greater-or-equal-3 condition.
        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.thanksgiving, _count, AchievementUpdateType.greaterEqual, 3);

        mLabCode.text = _code;
        mLabNum.text = _count.ToString();
        // The code input is hidden if the player has already used an invite, canInvited is false,
        // or MainGame records an earlier invite.
        if(_hasInvit || !IapManager.GetInst().canInvited || MainGame.Instance.hasInvited)
        {
            Utils.SetActive(mInputNum.transform, false);
        }
        else
        {
            Utils.SetActive(mInputNum.transform, true);
        }
        OnRefreshAwardFlag();
    }

    public void OnClickCancel()
    {
        UIManager.Instance.CloseWindow<InvitationWindow>();
    }

    public void OnInputInvitationCode()
    {
        // Entering your own code is refused locally, without sending a request.
        if(mInputNum.value == mCode)
        {
            GameNotice.ShowNotcie(135);
            return;
        }
        
        Dictionary<string, string> optionalForm = new Dictionary<string, string>();
        optionalForm["code"] = mInputNum.value;
        WebLoader.Instance.DownLoad("invite_code.php?", true, optionalForm, (WWWFormResult r, UnityEngine.Networking.UnityWebRequest www, string _text) =>
        {
            if(r == WWWFormResult.Success)
            {
                // Only the exact reply text "success" counts. Any other reply, or a failed
                // request, shows the same failure notice.
                if(_text == "success")
                {
                    GameNotice.ShowNotcie(137);
                    // The canInvited check makes the reward a one-time grant, and the keychain
                    // entry records the invite on the device.
                    if (IapManager.GetInst().canInvited)
                    {
                        IapManager.GetInst().canInvited = false;
                        NativeUtils.SetKeyChainValue("HasInvited", "1");
                        Utils.HarvestReward(72110, 1);
                    }
                    Utils.SetActive(mInputNum.transform, false);
                }
                else
                {
                    GameNotice.ShowNotcie(136);
                }
                return;
            }
            GameNotice.ShowNotcie(136);
        });
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<InvitationWindow>();
    }

    public void OnRefreshAwardFlag()
    {
        List<InvitedData> menberAwardList = LoaderManager.Instance.GetAllConfigData<InvitedData>();
        // The loop stops at whichever is shorter: the node list or the InvitedData config list.
        for (int i = 0; i < mListInvitationNode.Count && i < menberAwardList.Count; ++i)
        {
            mListInvitationNode[i].countLab.text = LanguageManager.Instance.GetLanguage(843, menberAwardList[i].count);
            Utils.SetActive(mListInvitationNode[i].hasGet, PlayerInfo.instance.HasGetInvitedAward(i));
        }
    }

    void OnClickAward(GameObject _go)
    {
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        int index = (int)listener.parameter;
        if (PlayerInfo.instance.HasGetInvitedAward(index))
        {
            GameNotice.ShowNotcie(145);
            return;
        }

        // Config ids start at 1 while node numbers start at 0, so node0 reads id 1.
        InvitedData awardInfo = LoaderManager.Instance.GetConfigData<InvitedData>(index + 1);
        if (awardInfo != null)
        {
            AwardWindow window = UIManager.Instance.OpenWindow<AwardWindow>();
            if (window != null)
            {
                window.OpenAward(awardInfo.rewardID, () => {
                    // The count requirement and the claimed state are checked again inside the
                    // callback, after the award window is confirmed. A count below the requirement
                    // shows a notice and grants nothing, and the claimed check prevents a second
                    // grant.
                    if (awardInfo.count > mCount)
                    {
                        GameNotice.ShowNotcie(138);
                        return;
                    }
                    if (!PlayerInfo.instance.HasGetInvitedAward(index))
                    {
                        Utils.HarvestReward(awardInfo.rewardID, 1);
                        PlayerInfo.instance.SetInvitedAward(index);
                    }
                });
            }
        }
    }

    void OnPlayerAttrChange(System.EventArgs _e)
    {
        var target = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (target == null)
        {
            return;
        }

        PropertyName changeType = target.param2.propertyName;

        switch (changeType)
        {
            case PropertyName.InvitationFlag:
                {
                    OnRefreshAwardFlag();
                }
                break;
        }
    }

    public void OnClickWeChat()
    {
        // Shares the image named sharetex if the client is available; otherwise shows a notice
        // dialog.
        if (MainGame.Instance.IsShareClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
        {
            MainGame.Instance.ShowPlatformType(cn.sharesdk.unity3d.PlatformType.WeChat, "sharetex");
        }
        else
        {
            GameNotice.ShowConfrimWindow(43);
        }
    }

    public void OnClickQQ()
    {
        if (MainGame.Instance.IsShareClientValid(cn.sharesdk.unity3d.PlatformType.QQ))
        {
            MainGame.Instance.ShowPlatformType(cn.sharesdk.unity3d.PlatformType.QQ, "sharetex");
        }
        else
        {
            GameNotice.ShowConfrimWindow(44);
        }
    }
}
