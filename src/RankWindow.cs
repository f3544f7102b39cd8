/*
 * Shows server leaderboards by type, with one page button per ServerRankType. Selecting a type
 * recolours the buttons and updates the headers. It then shows RankManager's cached data if that
 * data is under 120 seconds old, or else asks RankManager to query it behind a loading window. The
 * RankUpdate event delivers fresh data for the current type. Clicking a row, except on the slave
 * board, downloads that player's equipment as a protobuf OtherPlayer and opens PlayerViewWindow
 * with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NFMsg;
using ProtoBuf;
public class RankWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabRankName;
    [SerializeField]
    private UILabel mLabRankValueName;
    [SerializeField]
    private UILabel mLabOtherInfo;
    [SerializeField]
    private UILabel mLabMyRank;
    [SerializeField]
    private BetterScrollView mScroll;

    private ServerRankType mServerRankType;
    Dictionary<ServerRankType, UISprite> mDicSpr = new Dictionary<ServerRankType, UISprite>();
    protected override void OnInitWindow()
    {
        var parent = transform.Find("btn");
        // Each enum value must have a child of "btn" with the same name, because the next lines
        // use the found transform directly.
        foreach (ServerRankType type in System.Enum.GetValues(typeof(ServerRankType)))
        {
            var tr = parent.Find(type.ToString());
            var go = UIEventListener.Get(tr.gameObject);
            // The type is stored on the listener so OnClickChangePage can read it back from the
            // clicked object.
            go.parameter = type;
            go.onClick = OnClickChangePage;
            mDicSpr.Add(type, tr.GetComponent<UISprite>());
        }
        // Rows are created by the scroll view, so the click handler is attached again after each
        // setup of the list.
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            for (int i = 0; i < _list.size; i++)
            {
                RankItemUI rui = _list[i] as RankItemUI;
                if (rui != null)
                {
                    rui.actionClickRankItemUI = OnClickRankItemUI;
                }
            }
        };
    }
    protected override void OnCloseWindow()
    {
        // Also removes a loading window that a pending query may have left open.
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
    }
    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.RankUpdate, OnRankUpdate);
    }
    public void OpenRank(ServerRankType _type)
    {
        mServerRankType = _type;
        RefreshRank();
    }

    void OnClickChangePage(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("page");
        ServerRankType param = (ServerRankType)_go.GetComponent<UIEventListener>().parameter;
        // Clicking the page already shown does nothing beyond the sound.
        if (param != mServerRankType)
        {
            mServerRankType = param;
            RefreshRank();
        }
    }
    void OnRankUpdate(EventArgs _e)
    {
        EventArgs<ServerRankType> param = _e as EventArgs<ServerRankType>;
        if (param == null)
        {
            return;
        }
        // Updates for other types are ignored, and the list is read from RankManager rather than
        // from the event.
        if (param.param1 == mServerRankType)
        {
            ServerRankNode node = RankManager.GetInst().GetServerRank(mServerRankType);
            if (node != null)
            {
                OnRefreshRank(node.list, node.myRank);
            }
        }
    }

    protected void RefreshRank()
    {
        foreach (var kv in mDicSpr)
        {
            kv.Value.color = kv.Key == mServerRankType ? GameUtils.pageSelectColor : GameUtils.pageNormalColor;
        }
        mLabRankName.text = RankManager.GetInst().GetRankName(mServerRankType);
        mLabRankValueName.text = RankManager.GetInst().GetRankValueName(mServerRankType);
        Utils.SetActive(mLabOtherInfo, mServerRankType == ServerRankType.slave);
        
        ServerRankNode node = RankManager.GetInst().GetServerRank(mServerRankType);
        // With node.lastTime at 100 and realtimeSinceStartup at 250, the age is 150, which is at
        // least 120, so a new query is sent. At 200 the age is 100 and the cache is shown.
        if (node == null || Time.realtimeSinceStartup - node.lastTime >= 120)
        {
            UIManager.Instance.OpenWindow<WaitForLoadingWindow>().SetEnableBox(false);
            // The callback is empty; results arrive through the RankUpdate event, which calls
            // OnRefreshRank.
            RankManager.GetInst().QueryRank(mServerRankType, (bool a) =>
                {
                });
        }
        else
        {
            OnRefreshRank(node.list, node.myRank);
        }
    }

    protected void OnRefreshRank(List<RankInfo> _list, int _myrank)
    {
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>();
        
        mScroll.ClearData();
        mScroll.AddItemList(_list);
        mScroll.ResetPosition();
        
        // A rank of 0 shows language text 834 instead of a number.
        mLabMyRank.text = _myrank == 0 ? LanguageManager.Instance.GetLanguage(834) : _myrank.ToString();
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<RankWindow>();
    }
    protected void OnClickRankItemUI(RankInfo _info)
    {
        // Rows on the slave board open nothing.
        if (mServerRankType == ServerRankType.slave)
        {
            return;
        }
        if (_info != null && !string.IsNullOrEmpty(_info.accountID))
        {
            Dictionary<string, string> _param = new Dictionary<string, string>();
            _param["target"] = _info.accountID;
            WebLoader.Instance.DownLoad("getEquipInfo.php?", false, _param, (WWWFormResult r, UnityEngine.Networking.UnityWebRequest www, string _text) =>
            {
                if (r == WWWFormResult.Success)
                {
                    // The reply text "nofile" shows notice 205 with the player's name instead of a
                    // view; a failed download shows nothing.
                    if (_text != "nofile")
                    {
                        // Anything thrown while parsing or opening the window is caught and
                        // ignored, so that click shows nothing.
                        try
                        {
                            MemoryStream stream = new MemoryStream(www.downloadHandler.data);
                            OtherPlayer player = Serializer.Deserialize<OtherPlayer>(stream);
                            stream.Dispose();
                            stream.Close();
                            PlayerViewData data = new PlayerViewData(_info.name, player);
                            UIManager.Instance.OpenWindow<PlayerViewWindow>().OnViewPlayer(data);
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        GameNotice.ShowNotcie(205, _info.name);
                    }
                }
            });
        }
        else
        {
            GameNotice.ShowNotcie(205, _info.name);
        }
    }
}
