/*
 * Turns an NGUI press on a GameObject into repeated calls of a callback while the press is held,
 * and a single call for a plain click. OnPress starts a one-frame Framer through TimerManager,
 * then runs the Update coroutine on MainGame.Instance. That coroutine fires Fun at a gap that
 * shrinks from the max toward the min spacing, and Fun passes a running count that grows by the
 * step. mbPress is static, so every instance reads and writes the same press state.
 */
using System.Collections;
using System;
using UnityEngine;
public class LongPressHelper
{
    GameObject mGo;
    Action<GameObject, int> mFun;
    public static bool mbPress;

    float mMinSpace;
    float mMaxSpace;
    int mAddStep;
    int mNowCount;


    float mSpace;

    float mTime;
    int mCallCount;

    /// <summary>
    /// The instance is not stored; it stays reachable through the delegates it assigns to the
    /// object's UIEventListener.
    /// </summary>
    public static void Get(GameObject _go, Action<GameObject, int> _fun, float _minSpace = 0.1f, float _maxSpace = 0.1f, int _addStep = 1)
    {
        new LongPressHelper(_go, _fun, _minSpace, _maxSpace, _addStep);
    }


    private LongPressHelper(GameObject _go, Action<GameObject, int> _fun, float _minSpace = 0.1f, float _maxSpace = 0.1f, int _addStep = 1)
    {
        // Assigning rather than adding replaces any click or press handlers already set on this
        // listener.
        UIEventListener vProxy = UIEventListener.Get(_go);
        vProxy.onClick = OnClick;
        vProxy.onPress = OnPress;

        mGo = _go;
        mFun = _fun;

        mMinSpace = _minSpace;
        mMaxSpace = _maxSpace;

        mNowCount = 1;
        mAddStep = _addStep;

        ReSet();
    }



    /// <summary>
    /// 长按时
    /// </summary>
    IEnumerator Update()
    {
        while (mbPress && mGo != null && mGo.activeInHierarchy)
        {
            // Gathers frame time until more than mSpace seconds have passed, and leaves early if
            // the press ends or the object is deactivated.
            while (mTime <= mSpace && mbPress && mGo != null && mGo.activeSelf)
            {
                mTime += Time.deltaTime;

                yield return null;
            }

            if (!mbPress || mGo == null)
            {
                yield break;
            }


            Fun();

            // Each fire shortens the gap by one frame's delta, clamped to the bounds. Example:
            // with min 0.05, max 0.3 and 0.02 s frames, the gaps run 0.3, 0.28, 0.26 and on down
            // to 0.05; with the equal default bounds the gap stays at 0.1.
            mSpace -= Time.deltaTime;
            mSpace = Mathf.Clamp(mSpace, mMinSpace, mMaxSpace);

            mTime = 0f;


            yield return null;
        }
    }

    void Fun()
    {
        // mCallCount tells OnClick whether the hold already fired.
        mCallCount++;
        if (mFun != null)
        {
            mFun(mGo, mNowCount);
        }

        // With a step of 2 the callback sees 1, 3, 5 and so on.
        mNowCount += mAddStep;
    }


    void OnClick(GameObject _go)
    {
        // A click after a hold that already fired is ignored, so a tap fires once and a hold gets
        // no extra call on release.
        if (mCallCount <= 0)
        {
            Fun();
        }
    }


    void OnPress(GameObject _go, bool _press)
    {
        mbPress = _press;
        if (mbPress)
        {
            mCallCount = 0;
            // The one-frame delay lets a short tap release before the repeating loop starts, and
            // the loop only starts if the press is still held.
            TimerManager.StartFramer(1, TimeMode.Once, () =>
            {
                if (mbPress)
                {
                    MainGame.Instance.StartCoroutine(Update());
                }
            });
        }
        else
        {
            // ReSet restores the gap and count but would zero mCallCount, which OnClick still
            // needs, so the value is saved and put back.
            int vCallCount = mCallCount;
            ReSet();
            mCallCount = vCallCount;
        }
    }

    void ReSet()
    {
        mCallCount = 0;
        mSpace = mMaxSpace;
        mTime = 0f;

        mNowCount = 1;
    }


}
