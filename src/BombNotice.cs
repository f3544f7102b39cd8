/*
 * A head-attached label that shows a round count, white while the count is above zero and red at
 * zero or below, and that can be placed at any world position.
 */
using UnityEngine;

public class BombNotice : UIHeadBase
{
    private Transform trans;
    public UILabel roundLab;

    protected override void Awake()
    {
        base.Awake();
        this.trans = base.transform;
    }

    public void SetRound(int _round)
    {
        this.roundLab.text = _round.ToString();
        this.roundLab.color = (_round > 0) ? Color.white : Color.red;
    }

    public void SetValue(Vector3 _start)
    {
        base.transform.position = _start;
    }
}
