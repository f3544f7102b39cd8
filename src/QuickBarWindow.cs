/*
 * Runs the quick-use bar and its slide-up selection panel. At init it marks the fixed bar slots,
 * lets every slot and scroll item ask whether the panel is open, and sets up a frame action that
 * refreshes panel items while the panel is open. Opening the window syncs the bar slots from
 * QuickBarManager and starts an endless alpha pulse on the open button. Toggling the panel tweens
 * it between two positions; on opening, it refills the scroll view with bag quick infos padded to
 * 21 entries. Bag and quick bar events then keep the contents current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class QuickBarWindow : MyWindow
{
    [SerializeField]
    Transform mTrMovePanel;
    [SerializeField]
    BetterScrollView mScrollView;
    [SerializeField]
    UISprite mSprBg;
    [SerializeField]
    UISprite mSprOpenBtn;

    /// <summary>
    /// The panel's local position when shown; closePos is where it rests, off view, when hidden.
    /// </summary>
    protected Vector3 openPos = new Vector3(0, 173f, 0f);
    protected Vector3 closePos = new Vector3(0, -300f, 0f);
    public List<QuickItemUI> mListQuickItemUI;
    /// <summary>
    /// Scroll view items, rebuilt each time the scroll view finishes setting up its list.
    /// </summary>
    protected List<QuickItemUI> mListOpens = new List<QuickItemUI>();
    protected bool mbIsOpen = false;
    protected long mUpCurveID = 0L;
    protected long mDownCurveID = 0L;

    private FrameAction mFrameAction = new FrameAction();
    /// <summary>
    /// Latest tween started by ChangeOpen; OnCloseWindow destroys it so it stops driving the panel
    /// once the window closes.
    /// </summary>
    private TweenPosition mTweenPosition = null;
    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        mbLockDepth = true;
        for (int i = 0; i < mListQuickItemUI.Count; i++)
        {
            mListQuickItemUI[i].inQuickbar = true;
            // These lambdas read mbIsOpen when called, so slots always see the current state
            // rather than the state at init.
            mListQuickItemUI[i].openSelectPanel = () => { return mbIsOpen; };
        }
        mScrollView.OnScrollInitFinish = (BetterList<BetterScrollObject> a) =>
            {
                mListOpens.Clear();
                foreach (var b in a)
                {
                    var item = b as QuickItemUI;
                    item.openSelectPanel = () => { return mbIsOpen; };
                    mListOpens.Add(item);
                }
            };
        mUpCurveID = Curve.GenerInstanceID();
        mDownCurveID = Curve.GenerInstanceID();
        // Refreshes panel items only while the panel is open, so bag events that arrive while it
        // is closed cause no refresh.
        mFrameAction.mianAction += (FrameAction a) =>
        {
            if (mbIsOpen)
            {
                for (int i = 0; i < mListOpens.Count; i++)
                {
                    mListOpens[i].UpdateInfo();
                }
            }
        };
    }
    protected override void OnOpenWindow()
    {
        AlphaPreviewUp();
        // Each window open resets the panel to closed at closePos with the background hidden,
        // without a tween.
        mbIsOpen = false;
        mSprBg.gameObject.SetActive(false);
        mTrMovePanel.localPosition = closePos;
        foreach (var kv in QuickBarManager.GetInst().GetQuickInfos())
        {
            // The dictionary keys index mListQuickItemUI directly, so each key must be a valid
            // slot index.
            mListQuickItemUI[kv.Key].SetQuickInfo(kv.Value);
        }
    }
    protected override void OnCloseWindow()
    {
        if (mTweenPosition != null)
        {
            Destroy(mTweenPosition);
        }
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.QuickBarChange, QuickBarChange);
        RegisterEvent(GeneratorType.BagAddItem, OnItemAddChange);
        RegisterEvent(GeneratorType.BagRemoveItem, OnItemRemoveChange);
        RegisterEvent(GeneratorType.BagItemProperty, OnBagItemProperty);
        RegisterEvent(GeneratorType.PaveHunting, OnPaveHunting);
    }

    public void OnClickOpen()
    {
        ChangeOpen();
    }

    protected void ChangeOpen()
    {
        if (mbIsOpen)
        {
            mbIsOpen = false;
			
            // The background is hidden only when the 0.2 second tween finishes, so it stays
            // visible while the panel slides away.
            mTweenPosition = TweenPosition.Begin(mTrMovePanel.gameObject, 0.2f, closePos);
            mTweenPosition.SetOnFinished(() =>
			    {
				    mSprBg.gameObject.SetActive(false);
			    });
        }
        else
        {
            mbIsOpen = true;
            mSprBg.gameObject.SetActive(true);
			
            mTweenPosition = TweenPosition.Begin(mTrMovePanel.gameObject, 0.2f, openPos);
            mTweenPosition.SetOnFinished(() =>
			                             {
			                             });
			
            mScrollView.ClearData();
            List<QuickInfo> infos = BagManager.GetInst().GetQuickInfos();
            // With 15 bag infos, 6 empty QuickInfo(0) entries are added to make 21; with 21 or
            // more, the count is zero or negative and nothing is added.
            int needcount = 21 - infos.Count;
            for (int i = 0; i < needcount; i++)
            {
                QuickInfo info = new QuickInfo(0);
                infos.Add(info);
            }
            mScrollView.AddItemList(infos);
            mScrollView.ResetPosition();
        }
    }

    public void OnClickCloseSelect()
    {
        if (mbIsOpen)
        {
            mbIsOpen = false;
            // Same closing move as ChangeOpen, but this tween is not stored in mTweenPosition.
            TweenPosition.Begin(mTrMovePanel.gameObject, 0.2f, closePos).SetOnFinished(() =>
                {
                    mSprBg.gameObject.SetActive(false);
                });
        }
    }

    void QuickBarChange(EventArgs _e)
    {
        EventArgs<int, QuickInfo> param = _e as EventArgs<int, QuickInfo>;
        if (param != null)
        {
            // Indexes outside the bar's slot range are ignored.
            if (param.param1 >= 0 && param.param1 < mListQuickItemUI.Count)
            {
                mListQuickItemUI[param.param1].SetQuickInfo(param.param2);
            }
        }
    }

    void OnItemAddChange(EventArgs _e)
    {
        mFrameAction.FireAction();
    }

    void OnItemRemoveChange(EventArgs _e)
    {
        // Only removals whose payload is an EventArgs<ItemInfo> trigger a refresh.
        if (!(_e is EventArgs<ItemInfo>))
        {
            return;
        }
        mFrameAction.FireAction();
    }

    void OnBagItemProperty(EventArgs _e)
    {
        // Only property changes with an item and property value payload trigger a refresh.
        if (!(_e is EventArgs<ItemInfo, PropertyValueParam>))
        {
            return;
        }
        mFrameAction.FireAction();
    }
    void OnPaveHunting(EventArgs _e)
    {
        // A PaveHunting event closes the panel through ChangeOpen if it is open and does nothing
        // otherwise.
        if (mbIsOpen)
        {
            ChangeOpen();
        }
    }
    void AlphaPreviewUp()
    {
        // Fades the open button from alpha 0.3 to 1 over 1.5 seconds, then fades it back through
        // AlphaPreviewDown for as long as the window is open.
        Curve.StartCurve(gameObject, mUpCurveID, Ease.Type.Smooth, 0.3f, 1f, 1.5f, (float v) =>
                         {
            if (mSprOpenBtn != null)
            {
                mSprOpenBtn.alpha = v;
            }
        }, () =>
                         {
            if (hasOpen)
            {
                AlphaPreviewDown();
            }
        });
    }
    void AlphaPreviewDown()
    {
        Curve.StartCurve(gameObject, mDownCurveID, Ease.Type.Smooth, 1f, 0.3f, 1.5f, (float v) =>
                         {
            if (mSprOpenBtn != null)
            {
                mSprOpenBtn.alpha = v;
            }
        }, () =>
                         {
            if (hasOpen)
            {
                AlphaPreviewUp();
            }
        });
    }
}
