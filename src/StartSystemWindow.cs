/*
 * A save-data screen. On opening it shows the game server ID and copies it to the clipboard. Its
 * buttons upload data, open a bind window when the network is reachable, or download data after
 * two confirmations. It also listens for iCloud key values from NativeUtils, and once gameid,
 * gamekey and gamecount are all known it offers to switch to that identity and download its data.
 */
using UnityEngine;
using System.Collections;


public class StartSystemWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabID;
    [SerializeField]
    private Transform mTrFlag;

    string mGameID, mGameKey, mGameCount;

    protected override void OnRegisterEvent() {
        NativeUtils.actionKeyiCloudValue += OnKeyiCloudValueChange;
    }

    protected override void OnUnRegisterEvent() {
        NativeUtils.actionKeyiCloudValue -= OnKeyiCloudValueChange;
    }


    protected override void OnOpenWindow()
    {
        mLabID.text = MainGame.gameServerID;
        // TextEditor serves as a clipboard helper here: focusing it and calling Copy places the ID
        // on the system clipboard.
        TextEditor te = new TextEditor();
        te.text = mLabID.text;
        te.OnFocus();
        te.Copy();
        Utils.SetActive(mTrFlag, false);

    }

    public void OnClickUp()
    {
        if (UploadData.CanUpload())
        {
            UploadData.TryUploadGameData();
        }
        else
        {
            GameNotice.ShowNotcie(95);
        }
    }

    public void OnClickiCloud()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameNotice.ShowNotcie(31);
        }
        else
        {
            UIManager.Instance.OpenWindowByParam<ShareSDKBindWindow>(false);
        }
    }

    public void OnClickDown()
    {
        GameNotice.ShowConfrimWindow(93, delegate(object obj) {
            GameNotice.ShowConfrimWindow(131, delegate(object a) {
                UploadData.TryDownGameData();
            });
        });
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<StartSystemWindow>();
    }

    public void OnClickUpBug()
    {
        Caching.ClearCache();
        StartCoroutine(CheckZuoBi());
    }

    IEnumerator CheckZuoBi()
    {
        float start = Time.realtimeSinceStartup;
        WWW vurl = new WWW("http://www.gamestudio.example/ReSetGameID.txt");
        // Polls once per frame until the request finishes, reports an error, or 60 seconds pass;
        // the label then shows whatever text arrived.
        while (Time.realtimeSinceStartup - start <= 60 * 1 && !vurl.isDone && string.IsNullOrEmpty(vurl.error))
        {
            yield return null;
        }
        mLabID.text = vurl.text;
        // Only an exact match with the current server ID clears the save key, resets the file
        // number preference, and writes 2 to the gamecount iCloud value.
        if (vurl.isDone && !string.IsNullOrEmpty(vurl.text) && vurl.text == MainGame.gameServerID)
        {
            MainGame.saveKey = "";
            PlayerPrefs.SetInt("lostcastle_filenumber", 0);
            NativeUtils.SetiCloud("gamecount", "2");
        }
    }

    /// <summary>
    /// Each callback stores one of three keys, and the values build up across calls, so later keys
    /// combine with earlier ones. While gameid is empty, a prompt and the flag appear. Sync is
    /// offered only when gameid, gamekey and gamecount are all present.
    /// </summary>
    private void OnKeyiCloudValueChange(string _key,string _value)
    {
        if (_key == "gameid")
        {
            mGameID = _value;
        }
        else if(_key == "gamekey")
        {
            mGameKey = _value;
        }
        else if(_key == "gamecount")
        {
            mGameCount = _value;
        }

        if (string.IsNullOrEmpty(mGameID))
        {
            GameNotice.ShowConfrimWindow(184);
            Utils.SetActive(mTrFlag, true);
        }
        else
        {
            if (!string.IsNullOrEmpty(mGameKey) && !string.IsNullOrEmpty(mGameCount))
            {
                OnSynchronizationiCloud();
            }
            Utils.SetActive(mTrFlag, false);
        }
        
    }

    private void OnSynchronizationiCloud()
    {
        GameNotice.ShowConfrimWindow(166, delegate (object a) {
                GameNotice.ShowConfrimWindow(186, delegate(object v) {
                    string newgameid = mGameID;
                    string newgametoken = mGameKey;
                    if (MainGame.gameServerID != newgameid)
                    {
                        if (!MainGame.Instance.hasICloud)
                        {
                            // A device without the HasiCloud mark may switch IDs only while
                            // gamecount is below 10. A switch increments the count, writes it back
                            // and marks the device. An unparsable count is treated as 0, which
                            // becomes 1.
                            int count = 0;
                            if (int.TryParse(mGameCount, out count))
                            {
                                if (count >= 10)
                                {
                                    GameNotice.ShowNotcie(167);
                                    return;
                                }
                            }
                            count++;
                            NativeUtils.SetKeyChainValue("HasiCloud", "1");
                            NativeUtils.SetiCloud("gamecount", count.ToString());
                        }
                        MainGame.gameServerID = newgameid;
                        MainGame.edsKey = newgametoken;
                    }
                    UploadData.TryDownGameData();

                });
                
        });
        
    }

    
}
