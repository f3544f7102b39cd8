using System;
using UnityEngine;
/// <summary>
/// 动图: a sprite cut into horizontalCount x verticalCount cells, shown one cell at a time every frameTime seconds.
/// </summary>
public class UIGif : UISprite
{
    public int horizontalCount = 1;     //水平切片数量
    public int verticalCount = 1;       //垂直切片数量
    public float frameTime = 0.2f;      //切换等待时间
    public WrapMode wrapMode = WrapMode.Loop;

    int mFrame;
    float mTime;
    bool mPlaying = true;
    Action mOnFinish;

    int frameCount { get { return horizontalCount * verticalCount; } }

    /// <summary>
    /// Starts again from the first cell; _onFinish runs once when the last cell has been shown.
    /// </summary>
    public void Play(Action _onFinish = null)
    {
        mFrame = 0;
        mTime = 0f;
        mPlaying = true;
        mOnFinish = _onFinish;
        MarkAsChanged();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!mPlaying || frameTime <= 0f)
        {
            return;
        }
        mTime += Time.deltaTime;
        while (mPlaying && mTime >= frameTime)
        {
            mTime -= frameTime;
            if (++mFrame >= frameCount)
            {
                // Loop starts over; other modes stop, Once on the first cell and the rest on the last.
                if (wrapMode == WrapMode.Loop)
                {
                    mFrame = 0;
                }
                else
                {
                    mFrame = wrapMode == WrapMode.Once ? 0 : frameCount - 1;
                    mPlaying = false;
                }
                Action finish = mOnFinish;
                mOnFinish = null;
                if (finish != null)
                {
                    finish();
                }
            }
            MarkAsChanged();
        }
    }

    /// <summary>
    /// One cell of the sheet at its pixel size.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        width = width / horizontalCount;
        height = height / verticalCount;
    }

    /// <summary>
    /// The sprite's UVs are narrowed to the current cell, counted left to right and top to bottom.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        int start = uvs.size;
        base.OnFill(verts, uvs, cols);
        if (uvs.size == start || frameCount <= 1)
        {
            return;
        }
        Vector2 min = uvs[start];
        Vector2 max = uvs[start];
        for (int i = start + 1; i < uvs.size; i++)
        {
            min = Vector2.Min(min, uvs[i]);
            max = Vector2.Max(max, uvs[i]);
        }
        Vector2 size = max - min;
        float cellW = size.x / horizontalCount;
        float cellH = size.y / verticalCount;
        int col = mFrame % horizontalCount;
        int row = mFrame / horizontalCount;
        for (int i = start; i < uvs.size; i++)
        {
            Vector2 uv = uvs[i];
            uv.x = min.x + (col + (uv.x - min.x) / size.x) * cellW;
            uv.y = max.y - (row + 1 - (uv.y - min.y) / size.y) * cellH;
            uvs[i] = uv;
        }
    }
}
