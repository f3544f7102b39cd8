/*
 * Animates a dropped reward icon that first rises and grows, then homes in on a target and credits
 * the reward on arrival. A Play overload looks up the icon for either a bag item or a slave profit
 * and starts the rise curve. When that curve completes it sets flyToPlayer, and from then on
 * Update steers the icon, starts a shrink near the target, and on contact calls Complete and hands
 * the reward to BagManager or ProfitManager.
 */
using UnityEngine;

public class DropIcon : UIHeadBase
{
    public UISprite icon;
    private Transform trans;
    private Transform target;
    /// <summary>
    /// Becomes true only from the rise curve's completion callback, and gates all of the homing
    /// logic in Update.
    /// </summary>
    private bool flyToPlayer;
    /// <summary>
    /// Only one of itemCount or profitCount is set per Play call, and Update clears it after
    /// granting so that it is credited once.
    /// </summary>
    private ItemCount itemCount;
    private SlaveProfitCount profitCount;
    private long mItemCurveID;
    /// <summary>
    /// Each overload has its own curve id, generated once in Awake and reused on every replay of
    /// that overload.
    /// </summary>
    private long mProfitCurveID;
    private bool startScale;

    protected override void Awake()
    {
        base.Awake();
        this.trans = base.transform;
        this.flyToPlayer = false;
        this.mItemCurveID = Curve.GenerInstanceID();
        this.mProfitCurveID = Curve.GenerInstanceID();
    }

    public void Play(Vector3 _startVec, Transform _target, ItemCount _itemCount)
    {
        this.itemCount = _itemCount;
        this.startScale = false;
        // If there is no config entry for the id, the method logs an error and starts no curve, so
        // the icon never flies and nothing is granted.
        BagItemData configData = LoaderManager.Instance.GetConfigData<BagItemData>((int)this.itemCount.id);
        if (configData != null)
        {
            this.icon.spriteName = configData.icon;
            this.target = _target;
            this.trans.position = _startVec;
            Vector3 endValue = _startVec;
            endValue.y += 2f;
            this.flyToPlayer = false;
            // Over a curve from 0 to 1, the icon moves from the start point to 2 units above it
            // and scales from 0.2 to full size.
            Curve.StartCurve(base.gameObject, this.mItemCurveID, "Curver1", 0f, 1f, 0.8f, delegate (float v)
            {
                this.trans.position = Vector3.Lerp(_startVec, endValue, v);
                this.trans.localScale = Vector3.Lerp(Vector3.one * 0.2f, Vector3.one, v);
            }, delegate ()
            {
                this.flyToPlayer = true;
            }, 0f);
        }
        else
        {
            Debuger.LogError("Can not find the itemdata id = " + this.itemCount.id, 0);
        }
    }

    /// <summary>
    /// Does the same as the bag-item overload but looks up SlaveProfitData, and the profit id is
    /// passed without a cast.
    /// </summary>
    public void Play(Vector3 _startVec, Transform _target, SlaveProfitCount _itemCount)
    {
        this.profitCount = _itemCount;
        this.startScale = false;
        SlaveProfitData configData = LoaderManager.Instance.GetConfigData<SlaveProfitData>(this.profitCount.id);
        if (configData != null)
        {
            this.icon.spriteName = configData.icon;
            this.target = _target;
            this.trans.position = _startVec;
            Vector3 endValue = _startVec;
            endValue.y += 2f;
            this.flyToPlayer = false;
            Curve.StartCurve(base.gameObject, this.mProfitCurveID, "Curver1", 0f, 1f, 0.8f, delegate (float v)
            {
                this.trans.position = Vector3.Lerp(_startVec, endValue, v);
                this.trans.localScale = Vector3.Lerp(Vector3.one * 0.2f, Vector3.one, v);
            }, delegate ()
            {
                this.flyToPlayer = true;
            }, 0f);
        }
        else
        {
            Debuger.LogError("Can not find the SlaveProfit id = " + this.profitCount.id, 0);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (this.flyToPlayer)
        {
            // The aim point is 1.5 units above the target's pivot, and the target is read again
            // every frame, so a moving target is followed.
            Vector3 position = this.target.position;
            position.y += 1.5f;
            Vector3 normalized = (position - this.trans.position).normalized;
            // The icon moves at a constant 20 units per second, so it covers a gap of 10 units in
            // about half a second.
            this.trans.position += (normalized * Time.deltaTime) * 20f;
            // The squared distance 4 means within 2 units. The shrink curve from full size to zero
            // starts only once because startScale is latched.
            if (((position - this.trans.position).sqrMagnitude <= 4f) && !this.startScale)
            {
                this.startScale = true;
                Curve.StartCurve(base.gameObject, "Curver1", Vector3.one, Vector3.zero, 0.2f, delegate (Vector3 scale)
                {
                    this.trans.localScale = scale;
                }, null, 0f);
            }
            // 0.64000005 is about 0.8 squared, so the icon counts as arrived within about 0.8
            // units.
            if ((position - this.trans.position).sqrMagnitude <= 0.64000005f)
            {
                this.Complete();
                if (this.itemCount != null)
                {
                    BagManager.GetInst().AddItem((int)this.itemCount.id, (int)this.itemCount.count, true, this.itemCount.quality);
                    // flyToPlayer stays true after arrival, so nulling the count keeps later
                    // frames that still pass the distance test from granting the reward again.
                    this.itemCount = null;
                }
                if (this.profitCount != null)
                {
                    ProfitManager.GetInst().AddProfit(this.profitCount.id, (int)this.profitCount.count, false);
                    this.profitCount = null;
                }
            }
        }
    }
}
