using UnityEngine;
using System;
using System.Collections.Generic;
public class CardWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabTurnCount;      /// 剩余次数
    [SerializeField]
    private Transform mTrCard;          /// 卡片

    private List<Card> mListCard = new List<Card>();
    private Card mLastCard;
    private Action<bool> actionCallBack;
    private ProtectInt mPoint = 0;
    private ProtectInt mLeftTurn = 0;
    private bool mLimit;
    private int mSumCount = 32;
    protected override void OnInitWindow()
    {
        for (int i = 0; i < 32; i++)
        {
            Transform tr = mTrCard.Find(i.ToString());
            if(tr != null)
            {
                Card c = new Card(tr);
                UIEventListener listerner = UIEventListener.Get(tr.gameObject);
                listerner.parameter = i;
                listerner.onClick = OnClickCard;
                mListCard.Add(c);
            }
        }
    }

    public void OpenGame(Action<bool> _callback, int _sumCount = 32)
    {
        if(_sumCount % 2 != 0)
        {
            _sumCount += 1;
        }
        mLastCard = null;
        actionCallBack = _callback;
        mPoint = 0;
        mSumCount = _sumCount;

        switch (_sumCount / 4)
        {
            case 1:
                mLeftTurn = 6;
                break;
            case 2:
                mLeftTurn = 12;
                break;
            case 3:
                mLeftTurn = 19;
                break;
            case 4:
                mLeftTurn = 27;
                break;
            case 5:      // 20
                mLeftTurn = 36;
                break;
            case 6:      // 24
                mLeftTurn = 46;
                break;
            case 7:      // 28
                mLeftTurn = 57;
                break;
            default:     // 32 MAX
                mLeftTurn = 69;
                break;
        }

        List<int> list = new List<int>();
        for (int i = _sumCount / 2; i >= 1; i--)
        {
            int rare = UnityEngine.Random.Range(2, 9);
            int index = UnityEngine.Random.Range(1, 13);

            list.Add(rare * 1000 + index);
            list.Add(rare * 1000 + index);
        }

        List<int> resultlist = new List<int>();
        while (list.Count > 0)
        {
            int a = UnityEngine.Random.Range(0, list.Count);
            resultlist.Add(list[a]);
            list.RemoveAt(a);
        }

        mLabTurnCount.text = mLeftTurn.ToString();
        mLimit = false;
        for (int i = 0; i < mListCard.Count; i++)
        {
            if (i < _sumCount)
            {
                Utils.SetActive(mListCard[i].tr, true);
                mListCard[i].SetItemID(resultlist[i]);
            }
            else
            {
                Utils.SetActive(mListCard[i].tr, false);
            }
        }
    }

    protected void OnClickCard(GameObject _go)
    {
        AudioSourceManager.Instance.PlaySound("click" );
        if (mLimit) return;
        int index = (int)_go.GetComponent<UIEventListener>().parameter;
        Card nowcard = mListCard[index];
        if (nowcard.isShow) return;

        if (mLastCard == null)
        {
            mLastCard = nowcard;
            nowcard.Show(true);
        }
        else
        {
            if (mLastCard.itemID == nowcard.itemID)
            {
                mPoint += 2;
                mLimit = true;
                nowcard.Show(true);
                TimerManager.StartTimer(1f, TimeMode.Once, () =>
                {
                    mLastCard.Finish();
                    nowcard.Finish();
                    mLastCard = null;
                    mLimit = false;
                    AudioSourceManager.Instance.PlaySound("growsuccess" );
                });
            }
            else
            {
                nowcard.Show(true);
                mLimit = true;
                TimerManager.StartTimer(1f, TimeMode.Once, () =>
                {
                    mLastCard.Show(false);
                    nowcard.Show(false);
                    mLimit = false;
                    mLastCard = null;
                });
            }
        }
        
        if (mPoint >= mSumCount)
        {
            OnResult(true);
        }
        else
        {
            mLeftTurn--;
            mLabTurnCount.text = mLeftTurn.ToString();
            if (mLeftTurn <= 0)
            {
                OnResult(false);
            }
        }
    }

    protected override void OnUpdate()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.F1))
        {
            OnResult(true);
        }
#endif
    }

    protected void OnResult(bool _success)
    {
        if(actionCallBack != null)
        {
            actionCallBack(_success);
            actionCallBack = null;
        }
        UIManager.Instance.CloseWindow<CardWindow>();
    }

    public void OnClickClose()
    {
        OnResult(false);
    }

    /// <summary>
    /// Card
    /// </summary>
    public class Card
    {
        public Transform tr;
        public UISprite icon;
        public UISprite rare;
        public int itemID;
        private long mCurveID;
        private bool mHasShow;

        public Card(Transform _tr)
        {
            this.tr = _tr;
            this.icon = _tr.Find("icon").GetComponent<UISprite>();
            this.rare = _tr.Find("icon/rare").GetComponent<UISprite>();
        }

        public void SetItemID(int _id)
        {
            this.itemID = _id;
            Utils.SetActive(tr, true);
            icon.transform.localScale = Vector3.zero;
            mHasShow = false;
            BagItemData data = LoaderManager.Instance.GetConfigData<BagItemData>(_id);
            if (data != null)
            {
                icon.spriteName = data.icon;
                rare.spriteName = Utils.GetSpriteNameOfFrameByItemType((ItemQualityType)data.quality);
            }
            else
            {
                icon.spriteName = "";
            }
        }

        public void Show(bool _show)
        {
            if (mCurveID == 0)
            {
                mCurveID = Curve.GenerInstanceID();
            }
            mHasShow = _show;
            Curve.StartCurve(mCurveID, Ease.Type.ExpoOut, icon.transform.localScale.x, _show ? 1 : 0, 0.25f, (float f) =>
            {
                icon.transform.localScale = new Vector3(f, 1, 1);
            });
        }

        public bool isShow
        {
            get
            {
                return mHasShow;
            }
        }

        public void Finish()
        {
            Utils.SetActive(tr, false);
        }
    }
}
