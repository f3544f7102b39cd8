/*
 * Drives an actor's rendered model: ActorCanvas turns the model to one of four directions, sets
 * its depth, attaches weapons and a shovel, plays Animation clips and runs the sink and rise
 * effects. AnimationTrigger holds the callbacks queued for one clip name. Play stores callbacks in
 * a per-name AnimationTrigger and starts a timer set to the clip's play time. An animation event
 * routed through AnimationEventReceiver runs the mid-clip trigger early. The timer, or a Play of
 * another clip while this one is still playing, runs whatever is left. ResetData stops those
 * timers and drops the table, so pending callbacks are discarded unrun.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 控制animation的播放流程，并在流程结束后调用一些函数
/// 主要用于播放完一个动作后播放下一个
/// 输入：
///   1.动画名称
///   2.动画完成后调用的函数 
/// </summary>
public class AnimationTrigger
{
    private Action complete;
    private bool exeComplete;
    private Action trigger;
    private bool exeTrigger;
    private long mTimerID;

    /// <summary>
    /// Handlers are added to the multicast delegates rather than replacing them, so repeated Play
    /// calls for one clip pile up callbacks. A null argument is skipped and leaves that half's flag
    /// unchanged.
    /// </summary>
    public void SetEvent(Action _trigger, Action _complete)
    {
        if (_trigger != null)
        {
            trigger += _trigger;
            exeTrigger = true;
        }
        if (_complete != null)
        {
            complete += _complete;
            exeComplete = true;
        }
    }

    public void StartTimer(TimerCtrl _timerCtrl, float _time)
    {
        if (mTimerID == 0)
        {
            mTimerID = TimerManager.GenerInstanceID();
        }
        // Fallback: when the timer elapses, both trigger and complete run even if no clip event
        // arrived. It runs on the canvas's timers, so ResetData stops it.
        _timerCtrl.StartTimer(mTimerID, _time, TimeMode.Once, delegate()
        {
            ForceTrigger();
        });
    }

    /// <summary>
    /// Runs the trigger half before the complete half. Each delegate is copied to a local and the
    /// field cleared before the call, so handlers that SetEvent adds while one is running are not
    /// wiped by the clearing.
    /// </summary>
    public void ForceTrigger()
    {
        if (exeTrigger)
        {
            exeTrigger = false;
            if (trigger != null)
            {
                Action _t = trigger;
                trigger = null;
                _t();
            }
        }

        if (exeComplete)
        {
            exeComplete = false;

            if (complete != null)
            {
                Action _c = complete;
                complete = null;
                _c();
            }

        }
    }

    /// <summary>
    /// Runs only the trigger half, leaving complete armed for the timer or an interrupting Play to
    /// run through ForceTrigger.
    /// </summary>
    public void Trigger()
    {
        if (exeTrigger)
        {
            exeTrigger = false;
            if (trigger != null)
            {
                Action _t = trigger;
                trigger = null;
                _t();
            }
        }
    }
}

public class ActorCanvas : CanvasRender
{
    /// <summary>
    /// Keyed by clip name; an entry is reused by every later Play of that clip and is removed only
    /// by ResetData.
    /// </summary>
    private Dictionary<string, AnimationTrigger> animationTrigger = new Dictionary<string, AnimationTrigger>();
    public SkinnedMeshRenderer skinnedMeshRenderer;

    public Animation actorAnimation;

    public Transform actorFBX;

    public Transform fbxRoot; // 实际渲染根节点

    public Transform weaponPoint; // 左手武器挂点

    public Transform weaponRPoint; // 右手武器挂点

    public bool canRenderOrder = true; // 用于控制某些物体不受顺序调整的影响

    /// <summary>
    /// Holds the target direction, which SetCurveDirection updates at once, before the turn has
    /// finished.
    /// </summary>
    private MoveDirection curDirection;

    public Transform headTrasn;
    public Transform footTrans;
    public Transform centerTrans;

    public AnimationEventReceiver animationEvent;

    /// <summary>
    /// Empty children created in Awake under weaponPoint and weaponRPoint; weapons hang from these
    /// so HideWeapon and ShowWeapon can toggle them without touching the mounts.
    /// </summary>
    private Transform handPoint;
    private Transform handRPoint;

    private BoxCollider mBoxCollider;

    /// <summary>
    /// Name of the clip last started by Play; emptied by ResetData and when the current non-looping
    /// clip raises its completion event.
    /// </summary>
    private string curClipName;

    GameObject weaponLGO;
    GameObject weaponRGO;

    TimerCtrl timerCtrl;

    [HideInInspector]
    public string exAnimPath;     // 额外动画加载的路径

    /// <summary>
    /// The receiver's delegates are assigned rather than added to, so any handlers previously set
    /// on that receiver are replaced.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mBoxCollider = GetComponent<BoxCollider>();
        timerCtrl = new TimerCtrl();
        if (animationEvent != null)
        {
            animationEvent.complete = OnComplete;
            animationEvent.eventTrigger = OnAnimationTrigger;
        }

        // Backward maps to a y rotation of 225 degrees through Angle.
        curDirection = MoveDirection.Backward;
        actorFBX.localRotation = Quaternion.Euler(0, Angle(curDirection), 0);

        if (weaponPoint != null)
        {
            GameObject _mGO = new GameObject();
            _mGO.name = "handPoint";
            Utils.SetTransParent(_mGO, weaponPoint);
            handPoint = _mGO.transform;
        }
        if (weaponRPoint != null)
        {
            GameObject _mGO = new GameObject();
            _mGO.name = "handRPoint";
            Utils.SetTransParent(_mGO, weaponRPoint);
            handRPoint = _mGO.transform;
        }
    }

    public override void RenderOrder(int _order)
    {
        if (canRenderOrder)
        {
            base.RenderOrder(_order);
            // 调整fbx位置
            int _order1 = (CanvasOrderCtrl.instance.maxX - CanvasOrderCtrl.instance.minX) * (y - CanvasOrderCtrl.instance.minY) + (x - CanvasOrderCtrl.instance.minX);
            Vector3 _pos = fbxRoot.position;
            _pos.z = _order1;
            fbxRoot.position = _pos;
        }
    }

    protected void Start()
    {
        if (skinnedMeshRenderer != null)
        {
            // The renderer is given its own Material object, so the _Range changes made through
            // sharedMaterial in Sink and RiseUp land on this copy.
            Material mat = skinnedMeshRenderer.material;
            skinnedMeshRenderer.material = new Material(mat);
        }

        if (actorAnimation != null)
        {
            // Fixed wrap modes for the standard clips only; clips added later by PreLoadAnim keep
            // whatever wrap mode they arrive with.
            AnimationState _mAS = actorAnimation["move"];
            if (_mAS != null)
            {
                _mAS.wrapMode = WrapMode.Loop;
            }
            _mAS = actorAnimation["attack01"];
            if (_mAS != null)
            {
                _mAS.wrapMode = WrapMode.Once;
            }
            _mAS = actorAnimation["attack_crit"];
            if (_mAS != null)
            {
                _mAS.wrapMode = WrapMode.Once;
            }
            _mAS = actorAnimation["die"];
            if (_mAS != null)
            {
                _mAS.wrapMode = WrapMode.Once;
            }
            _mAS = actorAnimation["stand"];
            if (_mAS != null)
            {
                _mAS.wrapMode = WrapMode.Loop;
            }
        }
    }

    /// <summary>
    /// Returns the actor to the state Awake leaves it in. Clearing animationTrigger drops pending
    /// trigger and complete callbacks without running them, and StopAll cancels their fallback
    /// timers.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        curDirection = MoveDirection.Backward;
        actorFBX.localRotation = Quaternion.Euler(0, Angle(curDirection), 0);
        if (fbxRoot != null)
        {
            fbxRoot.localScale = Vector3.one;
        }
        curClipName = "";

        timerCtrl.StopAll();
        canRenderOrder = true;
        animationTrigger.Clear();
    }

    public float scale
    {
        get
        {
            // Scale is uniform, so the x component stands for all three axes.
            return fbxRoot.localScale.x;
        }
        set
        {
            if (fbxRoot != null)
            {
                fbxRoot.localScale = Vector3.one * value;
            }
        }
    }

    public float hight
    {
        get
        {
            // Height is the BoxCollider's y size, or 0 without one; Sink and RiseUp use it as the
            // sinking depth.
            if (mBoxCollider == null)
            {
                return 0;
            }
            return mBoxCollider.size.y;
        }
    }

    long mRotationCurveID;

    /// <summary>
    /// Turns smoothly over 0.1 s using a linear 0 to 1 curve. The start angle is read once, before
    /// the curve begins. A call with the current direction does nothing, even while a turn toward
    /// it is still running.
    /// </summary>
    public void SetCurveDirection(MoveDirection _direction)
    {
        if (curDirection != _direction)
        {
            curDirection = _direction;
            float _curYAngle = actorFBX.localEulerAngles.y;
            if (mRotationCurveID == 0)
            {
                mRotationCurveID = Curve.GenerInstanceID();
            }
            Curve.StartCurve(mRotationCurveID, Ease.Type.Linear, 0, 1, 0.1f, delegate(float v)
                {
                    actorFBX.localRotation = Quaternion.Lerp(Quaternion.Euler(0, _curYAngle, 0), Quaternion.Euler(0, Angle(_direction), 0), v);
                });
        }
    }

    public void SetDirection(MoveDirection _direction)
    {
        if (curDirection != _direction)
        {
            curDirection = _direction;
            actorFBX.localRotation = Quaternion.Euler(0, Angle(_direction), 0);
        }
    }

    /// <summary>
    /// The four directions sit 90 degrees apart, starting at 45; any other value maps to 0.
    /// </summary>
    float Angle(MoveDirection _direction)
    {
        switch (_direction)
        {
            case MoveDirection.Forward:
                return 45;
            case MoveDirection.Right:
                return 135;
            case MoveDirection.Backward:
                return 225;
            case MoveDirection.Left:
                return 315;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 是否包含某动画
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    public bool HasAnim(string _name)
    {
        if (actorAnimation == null)
        {
            return false;
        }
        // Indexing Animation with an unknown clip name yields null, which is what makes this check
        // work.
        return actorAnimation[_name] != null;
    }

    /// <summary>
    /// 预加载动画
    /// </summary>
    /// <param name="_name"></param>
    public void PreLoadAnim(string _name)
    {
        if (actorAnimation == null)
        {
            return;
        }
        if (!HasAnim(_name))
        {
            // With exAnimPath "Anim/Hero" and name "skill", the load path is "Anim/Hero/skill".
            // The clip is registered under the bare name, so HasAnim succeeds on the next call.
            string _mName = exAnimPath + "/" + _name;
            AnimationClip _mAnimationClip = Resources.Load<AnimationClip>(_mName);
            if (_mAnimationClip != null)
            {
                actorAnimation.AddClip(_mAnimationClip, _name);
            }
            else
            {
                Debug.LogError("can't find animation clip in" + _mName);
            }
        }
    }

    /// <summary>
    /// 播放一个动画(播放新动画需要重置状态)
    /// </summary>
    /// <param name="_name">动画名称</param>
    /// <param name="_speed">播放速率</param>
    /// <param name="_trigger">动画播放到一半时调用</param>
    /// <param name="_complete">动画播放完成时调用</param>
    public void Play(string _name, float _speed = 0, Action _trigger = null, Action _complete = null)
    {
        if (actorAnimation == null)
        {
            return;
        }

        // If the clip cannot be loaded, the AnimationState lookup below is null, so nothing plays
        // and no fallback timer starts. The callbacks just registered then wait for a later run or
        // for ResetData.
        PreLoadAnim(_name);

        // 如果当前动画的时间还没有走完直接调用了新动画
        if (curClipName != _name && actorAnimation.IsPlaying(curClipName) && animationTrigger.ContainsKey(curClipName))
        {
            animationTrigger[curClipName].ForceTrigger();
        }

        // 定义动画的回调
        AnimationTrigger _mAnimationTrigger = null;
        // Callbacks are merged into the clip's existing AnimationTrigger, so two Play calls on the
        // same clip both get their callbacks when it fires.
        if (_trigger != null || _complete != null)
        {
            // 如果以前有同名的动画被注册过则再把回调添加进去
            if (animationTrigger.TryGetValue(_name, out _mAnimationTrigger))
            {
                _mAnimationTrigger.SetEvent(_trigger, _complete);
            }
            else     // 否则的话重新注册这个动画
            {
                _mAnimationTrigger = new AnimationTrigger();
                animationTrigger[_name] = _mAnimationTrigger;
                _mAnimationTrigger.SetEvent(_trigger, _complete);
            }
        }

        if (curClipName == name)
        {
            return;
        }

        curClipName = _name;
        AnimationState _mAS = actorAnimation[_name];
        if (_mAS != null)
        {
            // A speed of 0 or less falls back to 1.
            if (_speed > 0)
            {
                _mAS.speed = _speed;
            }
            else
            {
                _mAS.speed = 1;
            }
            if (actorAnimation != null)
            {
                actorAnimation.CrossFade(_name, 0.1f);
            }

            // 动画播放完时强制调用回调
            if (_mAnimationTrigger != null)
            {
                // The fallback runs both halves once the clip should have ended. A 2 s clip at
                // speed 2 gives a 1 s timer. The timer only starts when this call supplied
                // callbacks.
                _mAnimationTrigger.StartTimer(timerCtrl, _mAS.length / _mAS.speed);
            }
        }
    }

    /// <summary>
    /// 强制播放某动画，调用该方法不会回调动画结束方法
    /// </summary>
    /// <param name="_name"></param>
    public void ForcePlay(string _name)
    {
        if (actorAnimation != null)
        {
            // Bypasses curClipName and the callback table, so pending callbacks of the current
            // clip are neither run nor flushed.
            actorAnimation.Play(_name);
        }
    }

    private void OnComplete(AnimationEvent _animationEvent)
    {
        // Looping clips keep curClipName. A finished one-shot clears it so later Play calls no
        // longer see it as current, and the flush check in Play skips it.
        if (_animationEvent.animationState.clip.name == curClipName && actorAnimation[_animationEvent.animationState.clip.name].wrapMode != WrapMode.Loop)
        {
            curClipName = "";
        }
    }

    private void OnAnimationTrigger(AnimationEvent _animationEvent)
    {
        // Only the trigger half runs here; complete is left for the timer or an interrupting Play.
        string _name = _animationEvent.animationState.clip.name;
        AnimationTrigger _mTrigger;
        if (animationTrigger.TryGetValue(_name, out _mTrigger))
        {
            _mTrigger.Trigger();
        }
    }

    public override Vector3 GetHeadPoint()
    {
        if (headTrasn != null)
        {
            // Falls back to the actor's own position when no head transform is assigned; GetCenter
            // and GetFootPoint do the same.
            return headTrasn.position;
        }
        else
        {
            return transform.position;
        }
    }

    public override Vector3 GetCenter()
    {
        if (centerTrans != null)
        {
            return centerTrans.position;
        }
        else
        {
            return transform.position;
        }
    }

    public override Vector3 GetFootPoint()
    {
        if (footTrans != null)
        {
            return footTrans.position;
        }
        else
        {
            return transform.position;
        }
    }

    // 添加武器
    public void AddWeapon(GameObject _go, GameObject _rgo = null)
    {
        // The right-hand weapon is attached only alongside a left one; passing a null left weapon
        // removes both.
        if (_go != null)
        {
            RemoveWeapon();
            weaponLGO = _go;
            Utils.SetTransParent(_go, handPoint);
            Renderer[] _mRenders = _go.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < _mRenders.Length; i++)
            {
                // Each weapon renderer is registered with the canvas so it follows the canvas's
                // rendering, and RemoveWeapon unregisters it.
                AddRenderer(_mRenders[i], 1);
            }

            if (_rgo != null)
            {
                weaponRGO = _rgo;
                Utils.SetTransParent(_rgo, handRPoint);
                _mRenders = _rgo.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < _mRenders.Length; i++)
                {
                    AddRenderer(_mRenders[i], 1);
                }
            }
            else
            {
                weaponRGO = null;
            }
        }
        else
        {
            RemoveWeapon();
            weaponLGO = null;
            weaponRGO = null;
        }

    }

    public void RemoveWeapon()
    {
        // Returns early without a left weapon; AddWeapon only sets a right weapon together with a
        // left one.
        if (weaponLGO == null)
        {
            return;
        }
        Renderer[] _mRenders = weaponLGO.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < _mRenders.Length; i++)
        {
            RemoverRenderer(_mRenders[i]);
            // Resets to layer 0, Unity's Default layer, before the object goes back to the pool.
            _mRenders[i].gameObject.layer = 0;
        }
        PoolCtrl.Revert(weaponLGO);
        weaponLGO = null;

        if (weaponRGO != null)
        {
            _mRenders = weaponRGO.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < _mRenders.Length; i++)
            {
                RemoverRenderer(_mRenders[i]);
                _mRenders[i].gameObject.layer = 0;
            }
            PoolCtrl.Revert(weaponRGO);
            weaponRGO = null;
        }

    }

    // 隐藏武器
    public void HideWeapon()
    {
        if (handPoint != null)
        {
            handPoint.gameObject.SetActive(false);
        }

        if (handRPoint != null)
        {
            handRPoint.gameObject.SetActive(false);
        }
    }

    public void ShowWeapon()
    {
        if (handPoint != null)
        {
            handPoint.gameObject.SetActive(true);
        }

        if (handRPoint != null)
        {
            handRPoint.gameObject.SetActive(true);
        }
    }

    GameObject shovel;

    public void ShowShovel()
    {
        // At most one shovel exists at a time; a repeat call does nothing while one is shown.
        if (shovel == null)
        {
            shovel = GameObjectPool.Instance.GetObject("Weapon/shizigao");
            if (shovel != null)
            {
                // Parented to weaponPoint directly rather than to handPoint, so HideWeapon leaves
                // the shovel visible.
                Utils.SetTransParent(shovel, weaponPoint);
                Renderer[] _mRenders = shovel.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < _mRenders.Length; i++)
                {
                    AddRenderer(_mRenders[i], 2);
                }
            }
        }
    }

    public void HideShovel()
    {
        if (shovel != null)
        {
            Renderer[] _mRenders = shovel.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < _mRenders.Length; i++)
            {
                RemoverRenderer(_mRenders[i]);
                _mRenders[i].gameObject.layer = 0;
            }
            PoolCtrl.Revert(shovel);
            shovel = null;
        }
    }

    /// <summary>
    /// 下沉消失
    /// </summary>
    public void Sink(Action _complete)
    {
        if (skinnedMeshRenderer != null)
        {
            // Over 0.25 s, v goes from 0 to 1, moving the model from y 0 down to -hight and
            // driving _Range from 0 to 1. With hight 2, v 0.5 gives y -1.
            Curve.StartCurve(Ease.Type.Linear, 0, 1, 0.25f, delegate(float v)
            {
                Vector3 _mPos = actorFBX.transform.localPosition;
                _mPos.y = Mathf.Lerp(0, -hight, v);
                actorFBX.transform.localPosition = _mPos;
                skinnedMeshRenderer.sharedMaterial.SetFloat("_Range", v);
            }, _complete);
        }
        else
        {
            // Without a skinned mesh there is no effect, and _complete runs at once,
            // synchronously.
            if (_complete != null)
            {
                _complete();
            }
        }
    }

    /// <summary>
    /// 上升出现
    /// </summary>
    public void RiseUp(Action _complete)
    {
        if (skinnedMeshRenderer != null)
        {
            // The same motion as Sink with the curve reversed, so v goes from 1 to 0 and the model
            // climbs back to y 0.
            Curve.StartCurve(Ease.Type.Linear, 1, 0, 0.25f, delegate(float v)
            {
                Vector3 _mPos = actorFBX.transform.localPosition;
                _mPos.y = Mathf.Lerp(0, -hight, v);
                actorFBX.transform.localPosition = _mPos;
                skinnedMeshRenderer.sharedMaterial.SetFloat("_Range", v);
            }, _complete);
        }
        else
        {
            if (_complete != null)
            {
                _complete();
            }
        }
    }

    public void Stop()
    {
        if (actorAnimation != null)
        {
            // Stops every clip, but leaves curClipName and pending callbacks as they are; their
            // fallback timers still fire.
            actorAnimation.Stop();
        }
    }
}
