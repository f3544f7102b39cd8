/*
 * One slot-machine reel. SetItemsData builds a sprite per reward, stacked upward from initPosY,
 * reusing pooled sprites. While Running, Update moves every sprite down and sends any below -150
 * to the top of the stack. After beginToStop, stopOffset runs out and speed falls to freezeSpeed.
 * Then the target is marked on its next wrap and wrapping stops. The reel slows until the target
 * reaches y 0, snaps there and calls mActionCallNext with this reel's idx. ProudOfItself then
 * pulses the target's scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UISpriteWithID {

    public int idx;
    public UISprite sprit;
    public Transform spritTransform;
}

public class LotterySlotItemUI : MonoBehaviour {

    [SerializeField] private Transform panel;
    [SerializeField] private UIAtlas atlas;
    [SerializeField] private GameObject mSlotObj;
    public int idx;
    public Action<int> mActionCallNext;
    private List<LotteryRewardPack> allItems = new List<LotteryRewardPack>();
    private List<UISpriteWithID> allUISprites = new List<UISpriteWithID>();
    /// <summary>
    /// The first sprite sits at y 80, and the next ones at 180, 280 and so on, spaced by perHeight.
    /// </summary>
    int initPosY = 80;
    public float rollSpeed = 200;
    public float stopSpeed = 400;
    int perHeight = 100;
    public bool allowToChangePos = true;
    /// <summary>
    /// Once rollSpeed is at or below this, the stop moves from slowing down to catching the target.
    /// </summary>
    public int freezeSpeed = 400;
    /// <summary>
    /// Hidden sprites kept for reuse by GetSpriteItem.
    /// </summary>
    private List<UISpriteWithID> spritePool = new List<UISpriteWithID>();
    /// <summary>
    /// Curve id for this reel, so ResetAll can remove its running curve.
    /// </summary>
    long curveID;

    /// <summary>
    /// targetItemIdx is a reward index, matched against each sprite's idx; targetIdx is the
    /// position of that sprite in allUISprites, recomputed at each wrap.
    /// </summary>
    private int targetItemIdx;
    private int targetIdx;
    private UISpriteWithID targetTransform;

    public bool beginToStop;
    /// <summary>
    /// Seconds to keep full speed after beginToStop before slowing.
    /// </summary>
    public float stopOffset;
    public bool beginToFreezeTarget = false;
    public float shakeSpeed = 0.05f;
    public float distance = 1.2f;

    /// <summary>
    /// Lets ProudOfItself repeat exactly once per reset.
    /// </summary>
    bool calledSecondTime = false;


    void Awake()
    {
        curveID = Curve.GenerInstanceID();
    }

    /// <summary>
    /// info 物品个数
    /// </summary>
    /// <param name="info"></param>
    public void SetItemsData(List<LotteryRewardPack> info)
    {
        allItems.Clear();
        // Old sprites go back to the pool before the new rewards are built.
        ReplaceSpriteItem();
        allItems.AddRange(info);
        CreateImages();
    }

    public LotteryRewardPack GetResult()
    {
        return allItems[targetItemIdx];
    }

    private void CreateImages(){

        UISpriteWithID uISpritewithID = new UISpriteWithID();
        for (int i = 0; i < allItems.Count; i++)
        {
            uISpritewithID = GetSpriteItem();
            if(allItems[i].rewardType == LotteryRewardType.Property){
                uISpritewithID.sprit.spriteName = allItems[i].propertyType.ToString();
            }else if(allItems[i].rewardType == LotteryRewardType.SkillPoint){
                uISpritewithID.sprit.spriteName = "kejidian";
            }else{
                Debug.LogError("Not found LotteryRewardType");
            }

            uISpritewithID.spritTransform.SetParent(panel);
            uISpritewithID.spritTransform.localScale = Vector3.one;
            uISpritewithID.sprit.MakePixelPerfect();
            uISpritewithID.sprit.width = 80;
            uISpritewithID.sprit.height = 80;
            uISpritewithID.spritTransform.localPosition = new Vector3(0, initPosY + i * perHeight);
            // idx keeps the reward index while wrapping changes the list order.
            uISpritewithID.idx = i;
            allUISprites.Add(uISpritewithID);
        }
    }

    /// <summary>
    /// 转盘停止idx
    /// </summary>
    public int TargetItemIdx
    {
        get { return targetItemIdx; }
        set { 
            targetItemIdx = value;
            // Looks up the sprite by its position in allUISprites. That position matches the
            // reward index only while the list keeps its built order, as right after SetItemsData.
            targetTransform = allUISprites[targetItemIdx];
        }
    }

    private bool running;
    public bool Running
    {
        get { return running; }
        set { 
            running = value;
        }
    }
    void Update()
    {
        if (Running)
        {
            for (int i = 0; i < allUISprites.Count; i++)
            {
                if (allUISprites[i].spritTransform.localPosition.y < -150)
                {
                    UISpriteWithID t = allUISprites[i];
                    if (allowToChangePos)
                    {
                        // After the target is marked, the next wrap is the last one; after that,
                        // sprites only move down.
                        if (beginToFreezeTarget)
                        {
                            allowToChangePos = false;
                        }

                        targetIdx = allUISprites.FindIndex(s => s.idx == targetItemIdx);
                        if (targetItemIdx == allUISprites[i].idx && beginToStop)
                        {
                            if (rollSpeed <= freezeSpeed)
                            {
                                beginToFreezeTarget = true;
                            }
                        }
                        // Placed one perHeight above the current last sprite before the reorder,
                        // while the last element is still the old top sprite.
                        Utils.SetLocalPositionY(allUISprites[i].spritTransform, allUISprites[allUISprites.Count - 1].spritTransform.localPosition.y + perHeight);
                        allUISprites.Remove(t);
                        allUISprites.Add(t);
                    }
                }
                // After a reorder, index i holds the next sprite, and the wrapped one is moved
                // when the loop reaches the end, so each sprite moves once per frame.
                Utils.SetLocalPositionY(allUISprites[i].spritTransform, allUISprites[i].spritTransform.localPosition.y - rollSpeed * Time.deltaTime);
            }
        }

        if(beginToStop){
            // First phase: wait out stopOffset, then slow by stopSpeed per second; from 800 with
            // stopSpeed 400, speed reaches a freezeSpeed of 400 after one second.
            if(rollSpeed > freezeSpeed){
                stopOffset -= Time.deltaTime;
                if(stopOffset <= 0){
                    rollSpeed -= Time.deltaTime * stopSpeed;
                }
            }else{
                // Second phase: once wrapping has stopped and the target is at or below y 50, slow
                // by 20 per second until it reaches 0.
                if(targetTransform.spritTransform.localPosition.y <= 50 && !allowToChangePos){
                    rollSpeed -= Time.deltaTime * 20;

                    if (targetTransform.spritTransform.localPosition.y <= 0)
                    {
                        Utils.SetLocalPositionY(targetTransform.spritTransform, 0);
                        rollSpeed = 0;
                        beginToStop = false;

                        Running = false;
                        if (mActionCallNext != null)
                        {
                            mActionCallNext(idx);
                        }

                        // Sprites other than the target and list positions 2 and Count-2 are
                        // parked at y 10000. The sprites at targetIdx-2 and targetIdx are then set
                        // to -100 and 100.
                        for (int i = 0; i < allUISprites.Count; i++)
                        {
                            if (allUISprites[i] != targetTransform && i != 2 && i != allUISprites.Count - 2)
                            {
                                Utils.SetLocalPositionY(allUISprites[i].spritTransform, 10000);
                            }
                        }

                        Utils.SetLocalPositionY(allUISprites[targetIdx - 2].spritTransform, -100);
                        Utils.SetLocalPositionY(allUISprites[targetIdx].spritTransform, 100);
                    }
                }
            }
        }
    }

    public void ResetAll(){
        running = false;
        beginToStop = false;
        // A reset restarts at speed 800, not the field's initial 200.
        rollSpeed = 800;
        stopOffset = 0;
        stopSpeed = 400;
        beginToFreezeTarget = false;
        allowToChangePos = true;
        targetIdx = -1;
        Curve.RemoverCurve(curveID);
        calledSecondTime = false;
    }

    UISpriteWithID GetSpriteItem()
    {
        UISpriteWithID uISpritewithID = new UISpriteWithID();
        // Reuses the first pooled sprite if any; otherwise clones mSlotObj and takes its child
        // "icon" sprite.
        if (spritePool.Count > 0)
        {
            uISpritewithID = spritePool[0];
            Utils.SetActive(uISpritewithID.spritTransform, true);
            spritePool.RemoveAt(0);
        }
        else
        {
            GameObject tempObj = Instantiate(mSlotObj);
            tempObj.SetActive(true);
            uISpritewithID.sprit = Utils.GetUIWidget<UISprite>(tempObj.transform, "icon");
            uISpritewithID.spritTransform = tempObj.transform;
        }
        return uISpritewithID;
    }

    void ReplaceSpriteItem(){
        for (int i = 0; i < allUISprites.Count; i++)
        {
            UISpriteWithID t = allUISprites[i];
            Utils.SetActive(t.spritTransform, false);
            spritePool.Add(t);
        }
        allUISprites.Clear();
    }

    public void ProudOfItself()
    {
        // Two chained curves take the target's scale from 1 to distance and back. The second
        // curve's end starts one more pulse, and calledSecondTime stops further repeats until
        // ResetAll.
        Curve.StartCurve(gameObject, curveID, Ease.Type.Smooth, 1, distance, shakeSpeed, (float v) =>
        {
            targetTransform.sprit.transform.localScale = new Vector3(v, v, v);
        }, () =>
        {
            Curve.StartCurve(gameObject, curveID, Ease.Type.Smooth, distance, 1, shakeSpeed, (float v) =>
            {
                targetTransform.sprit.transform.localScale = new Vector3(v, v, v);
            }, () =>
            {
                if (calledSecondTime == false)
                {
                    calledSecondTime = true;
                    ProudOfItself();
                }            
            }, 0);
        }, 0);
    }
}
