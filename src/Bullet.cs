/*
 * Flies a projectile made from a pooled sprite canvas, a pooled particle or a given canvas. Each
 * bullet owns one curve ID. Send and SendParabola animate the canvas along that curve, update its
 * obstacle layer by tile and strike a particle canvas on arrival. Disappear stops the curve, and
 * Recycle also returns the canvas to its pool.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using System;

public class Bullet
{
    private CanvasRender canvas;

    private long curveId;

    private string explosionPath;

    public void SetData(string spriteId, tk2dSpriteCollectionData _collectionData)
    {
        curveId = Curve.GenerInstanceID();

        SpriteCanvas spriteCanvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", spriteId);
        canvas = spriteCanvas;
    }

    public void SetData(string path, string _expath)
    {
        curveId = Curve.GenerInstanceID();
        explosionPath = _expath;

        // The particle is switched on and detached from its parent, so it moves in world space.
        ParticleCtrl particle = ParticlePool.Instance.GetObject(path);
        particle.TurnOn = true;
        canvas = particle;
        canvas.transform.parent = null;
    }

    public void SetData(CanvasRender _canvas)
    {
        curveId = Curve.GenerInstanceID();
        canvas = _canvas;

        canvas.transform.parent = null;
    }

    public static Bullet NewBullet(string spriteId, tk2dSpriteCollectionData _collectionData)
    {
        Bullet bullet = new Bullet();
        bullet.SetData(spriteId, _collectionData);
        return bullet;
    }

    public static Bullet NewBullet(string path, string _expath)
    {
        Bullet bullet = new Bullet();
        bullet.SetData(path, _expath);
        return bullet;
    }

    public static Bullet NewBullet(CanvasRender _canvas)
    {
        Bullet bullet = new Bullet();
        bullet.SetData(_canvas);
        return bullet;
    }


    /// <summary>
    /// Moves in a straight line at constant speed, taking distance divided by speed: 10 units at
    /// speed 5 take 2 seconds. The canvas rides _height above the path, and path is called only
    /// when the bullet enters a different tile.
    /// </summary>
    public void Send(Vector3 _start, Vector3 _end, float _height, float speed, Action<int, int> path, Action _complete)
    {
        Vector3 startVec = _start;
        Vector3 endVec = _end;
        Vector3 v = endVec - startVec;
        float moveTime = v.magnitude / speed;

        int startX, startY;
        Utils.PointToCoordination(_start, out startX, out startY);

        canvas.transform.position = _start + new Vector3(0, _height, 0);

        Curve.StartCurve(curveId, Ease.Type.Linear, startVec, endVec, moveTime, delegate (Vector3 vec)
        {
            int xIndex, yIndex;
            Utils.PointToCoordination(vec, out xIndex, out yIndex);
            Vector3 vV = vec;
            vV.y += _height;
            canvas.transform.position = vV;
            if (canvas.xPos != xIndex || canvas.yPos != yIndex)
            {
                canvas.SetObstacleLayer(xIndex, yIndex, CanvasWeight.Weight1);
                if (path != null)
                {
                    path(xIndex, yIndex);
                }
            }
        }, delegate
        {
            ParticleCtrl particle = canvas as ParticleCtrl;
            if (particle != null)
            {
                particle.Strike();
            }
            if (_complete != null)
            {
                _complete();
            }
        }, 0f);
    }

    /// <summary>
    /// Stops the flight without running the completion callback and without returning the canvas;
    /// Recycle does that.
    /// </summary>
    public void Disappear()
    {
        ParticleCtrl particle = canvas as ParticleCtrl;
        if (particle != null)
        {
            particle.Strike();
        }
        Curve.RemoverCurve(curveId);
    }

    /// <summary>
    /// Arcs from _sendPoint to the centre of the _end tile through a point _height above the
    /// midpoint of the _start and _end tiles. x runs linearly over the horizontal distance divided
    /// by speed, and y follows the fitted parabola. The tile used for ordering comes from the
    /// ground line under the arc. _sendPoint and the end must differ in x.
    /// </summary>
    public void SendParabola(Vector3 _sendPoint, Vector2 _start, Vector2 _end, float _height, float speed, Action complete)
    {
        Vector3 startVec = Utils.CoordinationToPoint((int)_start.x, (int)_start.y);
        Vector3 endVec = Utils.CoordinationToPoint((int)_end.x, (int)_end.y);

        Vector3 moveStart = (startVec + endVec) / 2f;
        moveStart.y += _height;
        Vector3[] v =
        {
                _sendPoint,
                moveStart,
                endVec
        };
        float a;
        float b;
        float c;
        GetParabola(v[0], v[1], v[2], out a, out b, out c);
        float moveTime = Mathf.Abs(_sendPoint.x - endVec.x) / speed;
        canvas.transform.position = _sendPoint;
        Curve.StartCurve(curveId, Ease.Type.Linear, _sendPoint.x, endVec.x, moveTime, delegate (float x)
        {
            float y = a * x * x + b * x + c;
            Vector3 groundPos = new Vector3(x, y);
            canvas.transform.position = groundPos;

            int xIndex;
            int yIndex;
            Utils.PointToCoordination(GetGroundVec(startVec, endVec, canvas.transform.position), out xIndex, out yIndex);
            canvas.SetObstacleLayer(xIndex, yIndex, CanvasWeight.Weight1);
        }, delegate
        {
            ParticleCtrl particle = canvas as ParticleCtrl;
            if (particle != null)
            {
                particle.Strike();
            }
            if (complete != null)
            {
                complete();
            }
        }, 0f);
    }

    /// <summary>
    /// Projects the current x onto the straight line from startVec to endVec, giving the ground
    /// point under the arc.
    /// </summary>
    private Vector2 GetGroundVec(Vector3 startVec, Vector3 endVec, Vector3 _curVec)
    {
        Vector3 v = endVec - startVec;
        float rate = v.y / v.x;
        float y = rate * (_curVec.x - startVec.x) + startVec.y;

        return new Vector2(_curVec.x, y);
    }

    /// <summary>
    /// Determinant of the 3x3 matrix with rows (a11,a12,a13), (a21,a22,a23), (a31,a32,a33), by the
    /// rule of Sarrus.
    /// </summary>
    private float JShls(float a11, float a12, float a13, float a21, float a22, float a23, float a31, float a32, float a33)
    {
        return a11 * a22 * a33 + a31 * a12 * a23 + a21 * a32 * a13 - a12 * a21 * a33 - a11 * a32 * a23 - a31 * a22 * a13;
    }

    /// <summary>
    /// Fits y = ax² + bx + c through three points with Cramer's rule. a21, a32 and a43 hold the y
    /// values, and base_ is the determinant of the rows (x², x, 1). Each judge swaps one column for
    /// the y values. For (0,0), (1,1), (2,0), base_ is -2 and judgeA is 2, giving a -1, b 2, c 0.
    /// Equal x values make base_ zero.
    /// </summary>
    private void GetParabola(Vector3 v1, Vector3 v2, Vector3 v3, out float a, out float b, out float c)
    {
        float a11 = v1.x * v1.x;
        float a12 = v1.x;
        float a13 = 1;
        float a21 = v1.y;
        float a22 = v2.x * v2.x;
        float a23 = v2.x;
        float a31 = 1;
        float a32 = v2.y;
        float a33 = v3.x * v3.x;
        float a41 = v3.x;
        float a42 = 1;
        float a43 = v3.y;

        float base_ = JShls(a11, a12, a13, a22, a23, a31, a33, a41, a42);
        float judgeA = JShls(a21, a12, a13, a32, a23, a31, a43, a41, a42);
        float judgeB = JShls(a11, a21, a13, a22, a32, a31, a33, a43, a42);
        float judgeC = JShls(a11, a12, a21, a22, a23, a32, a33, a41, a43);

        a = judgeA / base_;
        b = judgeB / base_;
        c = judgeC / base_;
    }

    /// <summary>
    /// Returns 1 for mobs, players and slaves. Other types get -1 when the start-to-end direction
    /// is Backward or Right, and 1 otherwise.
    /// </summary>
    private int GetPosWeight(Vector2 _startVec, Vector2 _endVec, SceneObjType _sceneType)
    {
        MoveDirection moveDirection = Utils.ToSpriteDirection(_endVec - _startVec);
        if (_sceneType == SceneObjType.Mob || _sceneType == SceneObjType.Player || _sceneType == SceneObjType.Slave)
        {
            return 1;
        }
        if (_sceneType != SceneObjType.Mob || _sceneType != SceneObjType.Player || _sceneType != SceneObjType.Slave)
        {
            if (moveDirection == MoveDirection.Backward || moveDirection == MoveDirection.Right)
            {
                return -1;
            }
        }
        return 1;
    }

    public void Recycle()
    {
        PoolCtrl.Revert(canvas);
        Curve.RemoverCurve(curveId);
    }
}
