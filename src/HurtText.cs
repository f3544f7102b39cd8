/*
 * Plays one floating damage number. Play places the label at a start point and runs two curves on
 * fixed per-instance ids: one moves the label sideways along a value that Utils.GetQuadraticY
 * turns into height, and one grows the label from scale 1 to 1.2. Left and Right throw the text 2
 * to 4 units to that side. Middle throws it only 0.1 units to a random side, but higher and for
 * longer.
 */
using UnityEngine;

public class HurtText : UIHeadBase
{
    public UILabel text;
    private Transform trans;
    private long curveId1;
    private long curveId2;
    /// <summary>
    /// The Left and Right values are -1 and +1, so a cast to int gives the sign of the sideways
    /// motion.
    /// </summary>
    public enum MoveType
    {
        Middle = 0,
        Left = -1,
        Right = 1
    }

    protected override void Awake()
    {
        base.Awake();
        this.trans = base.transform;
        this.curveId1 = Curve.GenerInstanceID();
        this.curveId2 = Curve.GenerInstanceID();
    }

    public void Play(Vector3 _start, MoveType moveType)
    {
        this.trans.position = _start;
        Vector3 vector = _start;
        if ((moveType == MoveType.Left) || (moveType == MoveType.Right))
        {
            float yvalue = 2f;
            int v = (int)moveType;
            float xvalue = UnityEngine.Random.Range(2f, 4f);
            // The curve runs x from 0 to v times xvalue. Each step asks for the height at x of the
            // arc through the origin whose vertex is at half that distance and at height 2, and
            // adds it to the start.
            Curve.StartCurve(base.gameObject, this.curveId1, Ease.Type.Spring, 0f, v * xvalue, this.duration + 0.6f, delegate (float x)
            {
                float quadraticY = Utils.GetQuadraticY(new Vector2((v * xvalue) / 2f, yvalue), new Vector2(0f, 0f), x);
                this.trans.position = vector + new Vector3(x, quadraticY, 0f);
            }, null, 0f);
            Curve.StartCurve(base.gameObject, this.curveId2, Ease.Type.Linear, Vector3.one, Vector3.one * 1.2f, this.duration, delegate (Vector3 x)
            {
                this.trans.localScale = x;
            }, null, 0f);
        }
        else
        {
            float yvalue = 2.5f;
            int v = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
            // Both range bounds are 0.1, so xvalue is always 0.1. Only the sign v is random, with
            // 2.5 as the arc height and duration + 1 as the length.
            float xvalue = UnityEngine.Random.Range(0.1f, 0.1f);
            Curve.StartCurve(base.gameObject, this.curveId1, Ease.Type.Spring, 0f, v * xvalue, this.duration + 1f, delegate (float x)
            {
                float quadraticY = Utils.GetQuadraticY(new Vector2((v * xvalue) / 2f, yvalue), new Vector2(0f, 0f), x);
                this.trans.position = vector + new Vector3(x, quadraticY, 0f);
            }, null, 0f);
            Curve.StartCurve(base.gameObject, this.curveId2, Ease.Type.Linear, Vector3.one, Vector3.one * 1.2f, this.duration, delegate (Vector3 x)
            {
                this.trans.localScale = x;
            }, null, 0f);
        }
        base.Play();
    }
}
