/*
 * Queues floating damage texts for one actor and shows them one at a time. AddText appends an
 * entry, and each Update call takes the oldest entry, shows it through a pooled HurtText at the
 * actor's head, and allows at most one text per 0.1 seconds. The count property lets the caller
 * drop this queue once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorHurt
{
    private List<HeadHpValue> headHpValue = new List<HeadHpValue>();
    private float time;

    public void Update(Actor _actor)
    {
        // The gap must be strictly over 0.1 s, so three texts added in one frame appear at t,
        // about t+0.1 and about t+0.2 rather than all together.
        if ((this.headHpValue.Count > 0) && ((Time.time - this.time) > 0.1f))
        {
            HurtText uIHead = UIHeadPool.Instance.GetUIHead<HurtText>("Prefabs/UIHead/HurtText");
            // A null parent puts the pooled text at the scene root, so it does not follow the
            // actor after it starts playing.
            Transform parent = null;
            Utils.SetTransParent(uIHead.gameObject, parent);
            uIHead.SetHighLayer(CanvasWeight.Weight0);
            uIHead.text.text = this.headHpValue[0].value;
            uIHead.text.color = this.headHpValue[0].color;
            uIHead.text.fontSize = this.headHpValue[0].size;
            uIHead.Play(_actor.position + new Vector3(0f, _actor.headPoint.y, 0f), this.headHpValue[0].moveType);
            this.time = Time.time;
            this.headHpValue.RemoveAt(0);
        }
    }

    public void AddText(string _value, Color _color, HurtText.MoveType _moveType, int _size = 30)
    {
        HeadHpValue item;
        item = new HeadHpValue {
            value = _value,
            color = _color,
            moveType = _moveType,
            size = _size
        };
        this.headHpValue.Add(item);
    }

    public int count
    {
        get
        {
            return this.headHpValue.Count;
        }
    }
}
