/*
 * Runs an eight-puzzle on a 3x3 grid stored row-major in mArr, with the value 9 as the blank.
 * OpenGame lays out the solved board and OnClickStart scrambles it with random legal moves. Each
 * tap in play goes through GoTurn, which swaps the blank and calls OnRefreshUI to redraw, check
 * for a win and list the legal targets. Paid help runs a breadth-first search from the current
 * board and stores the move chain in mHash. OnUpdate then feeds that chain into GoTurn every half
 * second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NineWindow : MyWindow
{
    [SerializeField]
    private List<UILabel> mListLab = new List<UILabel>();
    static int numCount = 9;
    /// <summary>
    /// These are the factorials 0! to 9!, the weights GetHash uses.
    /// </summary>
    static int[] fact = { 1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880 };
    /// <summary>
    /// Blank moves as index offsets: up and down a row, then left and right. Callers must block -1
    /// in the left column and +1 in the right column, since those would wrap to another row.
    /// </summary>
    static int[] nextDir = { -3, 3, -1, 1 };

    int[] mArr = new int[numCount];
    List<int> mListIndex = new List<int>();

    [SerializeField]
    private UILabel mLabRound;
    [SerializeField]
    private Transform mTrStart;
    [SerializeField]
    private Transform mTrHelp;
    [SerializeField]
    private Transform mTrGiveUp;
    [SerializeField]
    private Transform mTrAoto;

    /// <summary>
    /// A search record keyed by a board's hash. preValue is the hash of the board it came from (-1
    /// for the start), and op is the cell the blank moved into.
    /// </summary>
    struct BFSNode
    {
        public int preValue;
        public int op;
    }

    /// <summary>
    /// ready waits for start, play takes taps, show replays the help solution, and win ends the
    /// game.
    /// </summary>
    public enum StateType
    {
        ready,
        play,
        show,
        win,
    }

    StateType mStateType;

    int mRound;

    Action<bool> actionCallBack;

    protected override void OnInitWindow()
    {
        Transform tr1 = transform.Find("gird");
        for (int i = 0; i < numCount; i++)
        {
            UIEventListener ui = UIEventListener.Get(tr1.Find(i.ToString()).gameObject);
            ui.parameter = i;
            ui.onClick = OnClickMove;
        }
    }
    protected override void OnCloseWindow()
    {
        // Drops the search map when the window closes.
        mHash.Clear();
    }

    public void OpenGame(Action<bool> _callback) {
        actionCallBack = _callback;
        for (int i = 0; i < mArr.Length; i++)
        {
            // The solved layout is 1 to 8 with the blank 9 in the last cell; OnClickStart relies
            // on this.
            mArr[i] = i + 1;
        }
        mStateType = StateType.ready;
        mRound = 0;
        OnRefreshUI();
    }

    /// <summary>
    /// Ranks a permutation: for each position, it counts how many earlier values are larger and
    /// weights that count by i!. The solved board gives 0, which BFS uses as its goal. For example,
    /// [2,1,3,...] gives 1·1! = 1. Each permutation of 1 to 9 gets a distinct value below 9!.
    /// </summary>
    int GetHash(int[] _list)
    {
        int ret = 0;
        for (int i = 0; i < _list.Length; i++)
        {
            int temp = 0;
            for (int j = 0; j < i; j++)
            {
                if (_list[j] > _list[i])
                    temp++;
            }
            ret += temp * fact[i];
        }
        return ret;
    }

    /// <summary>
    /// Packs the board as base-9 digits (value - 1), with the first cell least significant, so the
    /// largest code, 9^9 - 1, fits in an int. GetArr reverses it. For example, [1,2,3,...]
    /// contributes 0 + 1·9 + 2·81 and so on.
    /// </summary>
    public int GetCode(int[] _arr) {
        int ret = 0;
        int mul = 1;
        for (int i = 0; i < _arr.Length; i++)
        {
            ret += (_arr[i] - 1) * mul;
            mul *= numCount;
        }
        return ret;
    }

    public int[] GetArr(int _ret)
    {
        int[] arr = new int[numCount];
        for (int i = 0; i < numCount; i++)
        {
            arr[i] = _ret % numCount + 1;
            _ret /= numCount;
        }
        return arr;
    }

    /// <summary>
    /// A breadth-first search over blank moves from mArr. It stops when the solved board (hash 0)
    /// is first reached, so the recorded chain is a shortest one. It returns false if the queue
    /// empties first.
    /// </summary>
    private bool BFS()
    {
        int code = GetCode(mArr);
        int hash = GetHash(mArr);

        mQu.Clear();
        mQu.Enqueue(code);
        mHash.Clear();
        // The start node's preValue of -1 marks where OnClickHelp stops walking back.
        BFSNode bfsnode = new BFSNode() { preValue = -1, op = -1};
        mHash[hash] = bfsnode;
        while (mQu.Count > 0)
        {
            int tempCode = mQu.Dequeue();
            int[] arr = GetArr(tempCode);
            int arrHash = GetHash(arr);
            int index = 0;
            // Finds the blank's cell.
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == 9)
                {
                    index = i;
                }
            }
            for (int i = 0; i < nextDir.Length; i++)
            {
                // Skips horizontal moves that would wrap to another row; vertical moves are
                // bounded by the range check below.
                if (nextDir[i] == -1 && index % 3 == 0)
                    continue;
                if (nextDir[i] == 1 && (index + 1) % 3 == 0)
                    continue;
                int neIndex = index + nextDir[i];

                if (neIndex >= 0 && neIndex < numCount)
                {
                    // Builds the neighbour board in the shared mTempArr by swapping the blank with
                    // the target cell.
                    for (int j = 0; j < arr.Length; j++)
                    {
                        mTempArr[j] = arr[j];
                    }
                    mTempArr[index] = mTempArr[neIndex];
                    mTempArr[neIndex] = 9;

                    int nextHash = GetHash(mTempArr);
                    // A board that has already been seen keeps its first, shortest predecessor.
                    if (!mHash.ContainsKey(nextHash))
                    {
                        mQu.Enqueue(GetCode(mTempArr));
                        BFSNode temp = new BFSNode() { preValue = arrHash, op = neIndex };
                        mHash[nextHash] = temp;
                        if (nextHash == 0)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    protected void OnRefreshUI()
    {
        // The list is rebuilt on every refresh and filled only in play or show, so GoTurn rejects
        // moves in the other states.
        mListIndex.Clear();
        for (int i = 0; i < mListLab.Count; i++)
        {
            // Records where the blank is for GoTurn and for the move list.
            if (mArr[i] == 9)
            {
                mNineIndex = i;
                mListLab[i].text = "";
            }
            else
            {
                mListLab[i].text = mArr[i].ToString();
            }
        }
        if (mStateType == StateType.ready)
        {
            Utils.SetActive(mLabRound, false);
        }
        else {
            Utils.SetActive(mLabRound, true);
            mLabRound.text = mRound.ToString();
        }
        if (mStateType == StateType.play || mStateType == StateType.show)
        {
            bool iswin = true;
            for (int i = 0; i < mArr.Length; i++)
            {
                if (mArr[i] != i + 1)
                {
                    iswin = false;
                    break;
                }
            }
            // A solved board switches to win and refreshes once more, which shows the result
            // dialog and hides the controls.
            if (iswin) {
                mStateType = StateType.win;
                OnRefreshUI();
                return;
            }

            // The legal targets are the cells next to the blank, with the same row-wrap rules as
            // BFS.
            for (int i = 0; i < nextDir.Length; i++)
            {
                if (nextDir[i] == -1 && mNineIndex % 3 == 0)
                    continue;
                if (nextDir[i] == 1 && (mNineIndex + 1) % 3 == 0)
                    continue;
                int neIndex = mNineIndex + nextDir[i];

                if (neIndex >= 0 && neIndex < numCount)
                {
                    mListIndex.Add(neIndex);
                }
            }
        }
        else if (mStateType == StateType.win)
        {
            // Confirming the win dialog, which shows the move count, closes the window and reports
            // success.
            GameNotice.ShowConfrimWindow(123, (_) => { UIManager.Instance.CloseWindow<NineWindow>();actionCallBack?.Invoke(true); } ,null, null, mRound.ToString());
        }
        Utils.SetActive(mTrGiveUp, mStateType == StateType.play);
        Utils.SetActive(mTrHelp, mStateType == StateType.play);
        Utils.SetActive(mTrStart, mStateType == StateType.ready);
        Utils.SetActive(mTrAoto, mStateType == StateType.show);
    }

    /// <summary>
    /// Applies a move only when the cell is next to the blank, counts it, and redraws. Both player
    /// taps and help replay go through here.
    /// </summary>
    void GoTurn(int _index) {
        if (mListIndex.Contains(_index))
        {
            mArr[mNineIndex] = mArr[_index];
            mArr[_index] = 9;
            mNineIndex = _index;
            mRound++;
            OnRefreshUI();
        }
    }

    protected void OnClickMove(GameObject _go) {
        if (mStateType == StateType.play)
        {
            int index = (int)_go.GetComponent<UIEventListener>().parameter;
            GoTurn(index);
        }
    }
    public void OnClickStart() {
        // Starts from the solved board with the blank at cell 8 and makes 51 random legal blank
        // moves, so the result is always solvable. Each move changes the parity of the blank's row
        // plus column, and 51 is odd. So the blank never ends on cell 8, and the board never comes
        // out solved.
        int test = 51;
        int mIndex = 8;

        List<int> mListTemp = new List<int>();
        while (test > 0) {
            test--;
            mListTemp.Clear();
            for (int i = 0; i < nextDir.Length; i++)
            {
                if (nextDir[i] == -1 && mIndex % 3 == 0)
                    continue;
                if (nextDir[i] == 1 && (mIndex + 1) % 3 == 0)
                    continue;
                int neIndex = mIndex + nextDir[i];

                if (neIndex >= 0 && neIndex < numCount)
                {
                    mListTemp.Add(neIndex);
                }
            }
            int rv = mListTemp[UnityEngine.Random.Range(0, mListTemp.Count)];
            mArr[mIndex] = mArr[rv];
            mArr[rv] = 9;
            mIndex = rv;
        }

        mStateType = StateType.play;
        OnRefreshUI();
    }

    public void OnClickHelp()
    {
        GameNotice.ShowConfrimWindow(124, (_) => {
            // Costs 10000 gold. When a solution is found, its moves are queued and the state
            // switches to show, which stops taps.
            if (PlayerInfo.instance.gold >= 10000)
            {
                PlayerInfo.instance.gold -= 10000;
                if (BFS())
                {
                    // Walking predecessors back from the goal gives the moves last-first, so
                    // pushing them onto a stack makes Pop return them first-to-last. The start
                    // node itself is not pushed.
                    mStHelp.Clear();
                    BFSNode temp = mHash[0];
                    while (temp.preValue != -1)
                    {
                        if (temp.op != -1)
                            mStHelp.Push(temp.op);
                        temp = mHash[temp.preValue];
                    }
                    mStateType = StateType.show;
                    return;
                }
            }
            else
            {
                GameNotice.ShowNotcie(8);
            }
        });
    }

    protected override void OnUpdate() {
        // Plays at most one queued help move every 0.5 s.
        if (mStHelp.Count > 0 && Time.realtimeSinceStartup - mLastTime >= 0.5f)
        {
            int id = mStHelp.Pop();
            GoTurn(id);
            mLastTime = Time.realtimeSinceStartup;
        }
    }
    /// <summary>
    /// Search state shared by BFS and OnClickHelp; the keys are GetHash values.
    /// </summary>
    Dictionary<int, BFSNode> mHash = new Dictionary<int, BFSNode>();
    Queue<int> mQu = new Queue<int>();
    int[] mTempArr = new int[numCount];
    Stack<int> mStHelp = new Stack<int>();
    /// <summary>
    /// The blank's cell, kept current by OnRefreshUI and GoTurn.
    /// </summary>
    int mNineIndex;
    float mLastTime;

    public void OnClickGiveUp() {
        UIManager.Instance.CloseWindow<NineWindow>();
        // Giving up reports failure; OnClickClose closes without a callback.
        actionCallBack?.Invoke(false);
    }
    public void OnClickClose() {
        UIManager.Instance.CloseWindow<NineWindow>();
    }
}
