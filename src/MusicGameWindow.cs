/*
 * Runs a memory game: the player hears a random sequence of piano notes and then repeats it on
 * seven keys. OpenGame sets the note count, the difficulty timing and the result callback, and
 * leaves the game in ready. SetState then moves through ready, lis (playback), play (input) and
 * end, showing the child page named after each state. OnUpdate runs the shared countdown and the
 * timed note playback, while OnClickMusic collects answers and grades them once the sequence is
 * full. GameResult either reports success through the callback after a confirm dialog or drops to
 * end, from which the player can replay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MusicGameWindow : MyWindow
{
    [SerializeField]
    private Transform mTrMusic;
    [SerializeField]
    private Transform mTrData;
    [SerializeField]
    private Transform mTrHelp;
    [SerializeField]
    private UILabel mLabTime;

    /// <summary>
    /// Sixteen result slots are built in OnInitWindow, and only the first mSoundCount are shown and
    /// used. Slot i holds the player's i-th note and its right/wrong flag.
    /// </summary>
    protected List<MusicResultUI> mListMusicResult = new List<MusicResultUI>();
    public class MusicResultUI
    {
        public Transform rootTr;
        public UILabel valueLab;
        public UISprite resultSpr;
        /// <summary>
        /// The slot transform must have children named Label and flag.
        /// </summary>
        public MusicResultUI(Transform _tr) {
            rootTr = _tr;
            valueLab = _tr.Find("Label").GetComponent<UILabel>();
            resultSpr = _tr.Find("flag").GetComponent<UISprite>();
        }
    }
    /// <summary>
    /// The member names double as the names of the child pages looked up in OnInitWindow, so
    /// renaming a member breaks that lookup.
    /// </summary>
    public enum MusicGameState
    {
        ready,
        lis,
        play,
        end,
    }

    protected MusicGameState mMusicGameState;
    /// <summary>
    /// Switches pages and panels for the new state and resets the data that state needs: play
    /// clears the answer slots, and lis draws a new sequence and restarts the timers.
    /// </summary>
    protected void SetState(MusicGameState _state) {
        mMusicGameState = _state;
        // Only the page whose key matches the new state stays active.
        foreach (var vv in mDicPage)
        {
            Utils.SetActive(vv.Value, vv.Key == mMusicGameState);
        }
        // Help shows while listening or answering. The answer strip shows while answering and
        // after a failure, so the graded marks stay visible in end.
        Utils.SetActive(mTrHelp, mMusicGameState == MusicGameState.play || mMusicGameState == MusicGameState.lis);
        Utils.SetActive(mTrData, mMusicGameState == MusicGameState.play || mMusicGameState == MusicGameState.end);

        // Entering play clears the slots but leaves mCDStartTime alone, so the countdown started
        // in lis keeps running through the answer phase.
        if (_state == MusicGameState.play)
        {
            mNowProcess = 0;
            for (int i = 0; i < mSoundCount; i++)
            {
                mListMusicResult[i].valueLab.text = "";
                mListMusicResult[i].resultSpr.spriteName = "";
            }
        }
        else if (_state == MusicGameState.lis)
        {
            mListMusic.Clear();
            for (int i = 0; i < mSoundCount; i++)
            {
                // Random.Range with int bounds excludes the upper bound, so each note is 1 to 7,
                // matching the key values built in OnClickMusic.
                mListMusic.Add(UnityEngine.Random.Range(0, 7) + 1);
            }
            mListAnswer.Clear();

            mCDStartTime = Time.realtimeSinceStartup;
            mPlayMusicCount = 0;
            // Backdating by 0.5 s makes the first note wait mPlayMusicCD - 0.5 s: 0.3 s at the 0.8
            // s interval, and no wait at 0.4 s or 0.2 s.
            mPlayMusicTempTime = Time.realtimeSinceStartup - 0.5f;
        }
        else
        {
            // ready and end show a zero timer.
            mLabTime.text = "0";
        }
    }

    protected override void OnInitWindow()
    {
        foreach (MusicGameState state in Enum.GetValues(typeof(MusicGameState)))
        {
            Transform tran = transform.Find(state.ToString());
            mDicPage[state] = tran;
        }
        // The keys are children 0 to 6 of mTrMusic, and each listener parameter holds the
        // zero-based key index.
        for (int i = 0; i < 7; ++i)
        {
            var ui = UIEventListener.Get(mTrMusic.Find(i.ToString() + "").gameObject);
            ui.parameter = i;
            ui.onClick = OnClickMusic;
        }
        // The result slots are children 0 to 15 of mTrData.
        for (int i = 0; i < 16; i++)
        {
            MusicResultUI ui = new MusicResultUI(mTrData.Find(i.ToString()+""));
            mListMusicResult.Add(ui);
        }
    }
    protected Dictionary<MusicGameState, Transform> mDicPage = new Dictionary<MusicGameState, Transform>();
    
    protected ProtectInt mSoundCount = 0;
    protected ProtectInt mNowProcess = 0;
    protected ProtectInt mCD = 0;
    protected List<int> mListMusic = new List<int>();
    protected List<int> mListAnswer = new List<int>();

    protected override void OnOpenWindow()
    {
        // Background music is muted for the game and the saved setting is restored in
        // OnCloseWindow.
        mIsMute = GameSetting.BGMMute;
        GameSetting.BGMMute = true;
    }

    protected override void OnCloseWindow()
    {
        GameSetting.BGMMute = mIsMute;
    }
    public void OpenGame(int _count, Action<bool> _callback) {
        mSoundCount = _count;
        actionCallBack = _callback;
        for (int i = 0; i < mListMusicResult.Count; i++)
        {
            Utils.SetActive(mListMusicResult[i].rootTr, i < _count);
        }
        // Longer sequences get more time and faster playback. For example, 5 notes give 20 s at
        // 0.8 s per note, 8 give 30 s at 0.6 s, 12 give 40 s at 0.4 s, and 14 or more give 50 s at
        // 0.2 s.
        if (mSoundCount <= 5)
        {
            mCD = 20;
            mPlayMusicCD = 0.8f;
        }
        else if (mSoundCount <= 10)
        {
            mCD = 30;
            mPlayMusicCD = 0.6f;
        }
        else if (mSoundCount <= 13)
        {
            mCD = 40;
            mPlayMusicCD = 0.4f;
        }
        else
        {
            mCD = 50;
            mPlayMusicCD = 0.2f;
        }
        SetState(MusicGameState.ready);
    }
    private bool mIsMute;
    protected float mPlayMusicCD;
    protected float mCDStartTime;
    protected int mPlayMusicCount;
    protected float mPlayMusicTempTime;
    protected void OnClickMusic(GameObject _go)
    {
        // Turns the zero-based key parameter into the 1–7 note value used in mListMusic and in the
        // sound name.
        int index = (int)_go.GetComponent<UIEventListener>().parameter + 1;
        // Taps are recorded only in play and only until the sequence is full; extra taps are not
        // stored.
        if (mMusicGameState == MusicGameState.play && mListAnswer.Count < mSoundCount)
        {
            mListAnswer.Add(index);
            mListMusicResult[mListAnswer.Count - 1].valueLab.text = index.ToString();
            // Grading runs once, when the last note is entered. Each slot gets a duigou or x
            // sprite, and any mismatch fails the round.
            if (mListAnswer.Count == mSoundCount)
            {
                bool right = true;
                for (int i = 0; i < mSoundCount; i++)
                {
                    if (i < mListAnswer.Count)
                    {
                        mListMusicResult[i].valueLab.text = mListAnswer[i].ToString();
                    }
                    else
                    {
                        mListMusicResult[i].valueLab.text = "";
                    }
                    if (mListAnswer[i] == mListMusic[i])
                    {
                        mListMusicResult[i].resultSpr.spriteName = "duigou";
                    }
                    else
                    {
                        mListMusicResult[i].resultSpr.spriteName = "x";
                        right = false;
                    }
                }
                if (!right)
                {
                    GameNotice.ShowConfrimWindow(237);
                }
                GameResult(right);
            }
        }
        // The key's sound plays in every state, whether or not the tap was recorded.
        AudioSourceManager.Instance.PlaySound("piano" + index);
    }
    public void OnClickHelp()
    {
        // Confirming spends 250 money to pass the game outright. With less money, notice 20 shows
        // and nothing else changes.
        GameNotice.ShowConfrimWindow(235, (_) => {
            if (IapManager.GetInst().money >= 250)
            {
                IapManager.GetInst().money -= 250;
                GameResult(true);
                return;
            }
            else
            {
                GameNotice.ShowNotcie(20);
            }
        });
    }
    public void OnClickPlay()
    {
        SetState(MusicGameState.lis);
    }
    public void OnClickStart() {
        SetState(MusicGameState.play);
    }
    /// <summary>
    /// Replays the same sequence by rewinding only the playback cursor; the notes and the countdown
    /// are kept. Playback runs only in lis, so this has an effect only there.
    /// </summary>
    public void OnClickAgain() {
        mPlayMusicCount = 0;
        mPlayMusicTempTime = Time.realtimeSinceStartup - 0.5f;
    }
    /// <summary>
    /// Unlike OnClickAgain, going back to lis draws a new sequence and restarts the timer.
    /// </summary>
    public void OnClickRePlay()
    {
        SetState(MusicGameState.lis);
    }
    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MusicGameWindow>();
        // Closing this way reports failure to the caller.
        actionCallBack?.Invoke(false);
    }
    protected Action<bool> actionCallBack;
    protected void GameResult(bool _result)
    {
        // Success closes the window and reports true only after the player confirms dialog 238.
        // Failure switches to end, which stops OnUpdate's countdown.
        if (_result)
        {
            AudioSourceManager.Instance.PlaySound("growsuccess");
            GameNotice.ShowConfrimWindow(238, (_) => { UIManager.Instance.CloseWindow<MusicGameWindow>(); actionCallBack?.Invoke(true); });
        }
        else
        {
            SetState(MusicGameState.end);
        }
    }
    protected override void OnUpdate()
    {
        if (mMusicGameState == MusicGameState.lis || mMusicGameState == MusicGameState.play) {
            // Remaining seconds use truncated elapsed time: with mCD 20 and 7.9 s gone, 20 - 7 =
            // 13 is shown.
            int net = mCD - (int)(Time.realtimeSinceStartup - mCDStartTime);
            if (net < 0)
            {
                net = 0;
            }
            mLabTime.text = net.ToString();
            // Reaching zero fails the round. The switch to end stops this branch, so it fires
            // once.
            if (net == 0) {
                GameNotice.ShowConfrimWindow(236);
                GameResult(false);
            }
        }
        // Plays the next note once the interval has passed, at most one note per frame, until all
        // mSoundCount notes have sounded.
        if (mMusicGameState == MusicGameState.lis && mPlayMusicCount < mSoundCount && Time.realtimeSinceStartup - mPlayMusicTempTime >= mPlayMusicCD)
        {
            mPlayMusicTempTime = Time.realtimeSinceStartup;
            AudioSourceManager.Instance.PlaySound("piano" + mListMusic[mPlayMusicCount]);
            mPlayMusicCount++;
        }
    }
}
