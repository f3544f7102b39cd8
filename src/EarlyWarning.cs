/*
 * Shows warning markers on grid cells as pooled, alpha-pulsing sprites, grouped under a string id.
 * A hidden persistent singleton object is created the first time a warning is shown. Every Show
 * call first returns the id's previous sprites to the pool, so a new warning replaces the old one
 * with the same id. Each overload lays out a different shape of cells, and HideWarning clears an
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarlyWarning : CanvasBase
{
    /// <summary>
    /// Maps each warning id to the sprites currently shown for it; lists are emptied but not
    /// removed when a warning is hidden.
    /// </summary>
    private Dictionary<string, List<SpriteCanvas>> spriteCanvas = new Dictionary<string, List<SpriteCanvas>>();

    private static EarlyWarning instance;
    /// <summary>
    /// Stored so that sprites created after a RenderOrder call get the same order.
    /// </summary>
    private int sortOrder;

    private static void CreateEarlyWarning()
    {
        // Runs once; the object survives scene loads, so warnings and the dictionary persist
        // across scenes.
        if(instance == null)
        {
            GameObject _warning = new GameObject();
            _warning.name = "EarlyWarning";
            GameObject.DontDestroyOnLoad(_warning);
            instance = _warning.AddComponent<EarlyWarning>();
            instance.SetLowLayer(CanvasWeight.Weight3);
        }
    }

    public override void RenderOrder(int _order)
    {
        sortOrder = _order;
        foreach (var item in spriteCanvas)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].RenderOrder(_order);
            }
        }
    }

    /// <summary>
    /// 显示预警
    /// </summary>
    public static void ShowWarning(string _id, Vector2 _startPos, Vector2 _dir, int _range)
    {
        CreateEarlyWarning();
        AllReplace(_id);
        // Covers _range + 1 cells starting at _startPos. With _range 2 and _dir (1,0) from (3,4),
        // the cells are (3,4), (4,4) and (5,4); coordinates are truncated to int and walkability
        // is not checked.
        for (int i = 0; i < (_range + 1); i++)
        {
            Vector2 _pos = _startPos + (_dir * i);
            GreateSprite(_id, (int)_pos.x, (int)_pos.y);
        }
    }

    /// <summary>
    /// 六个方向预警
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_startPos"></param>
    /// <param name="_range"></param>
    public static void ShowWarning(string _id, Vector2 _startPos, int _range)
    {
        CreateEarlyWarning();
        AllReplace(_id);
        Vector2[] _dirPoint = Utils.dirPoint;
        // Walks _range + 1 steps from the start along each vector in Utils.dirPoint, and only
        // walkable cells get a sprite.
        for (int j = 0; j < _dirPoint.Length; j++)
        {
            for (int i = 0; i < (_range + 1); i++)
            {
                Vector2 _pos = _startPos + (_dirPoint[j] * i);
                if (PlayerStage.Instance.GetWalkable((int)_pos.x, (int)_pos.y))
                {
                    GreateSprite(_id, (int)_pos.x, (int)_pos.y);
                }
            }
        }
    }

    /// <summary>
    /// 通用预警
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_originX"></param>
    /// <param name="_originY"></param>
    /// <param name="_range"></param>
    public static void ShowWarning(string _id, int _originX, int _originY, int _range)
    {
        CreateEarlyWarning();
        AllReplace(_id);
        for (int i = (_originX - _range); i <= (_originX + _range); i++)
        {
            for (int j = (_originY - _range); j <= (_originY + _range); j++)
            {
                int x_abs = Mathf.Abs(i - _originX);                    // x轴差距
                int y_abs = Mathf.Abs(j - _originY);                    // y轴差距
                // Keeps cells whose Manhattan distance from the origin is at most _range - 1.
                // _range 2 gives the origin and its four neighbours, five cells; _range 1 gives
                // only the origin; 0 or less gives nothing.
                if (x_abs + y_abs <= (_range - 1))
                {
                    GreateSprite(_id, i, j);
                }
            }
        }
    }

    /// <summary>
    /// 范围预警
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_originX"></param>
    /// <param name="_originY"></param>
    /// <param name="_range"></param>
    public static void ShowWarningRange(string _id, int _originX, int _originY, int _range)
    {
        CreateEarlyWarning();
        AllReplace(_id);
        // Fills the whole square of side 2 * _range + 1, so _range 1 marks 9 cells, with no
        // walkability check.
        for (int i = (_originX - _range); i <= (_originX + _range); i++)
        {
            for (int j = (_originY - _range); j <= (_originY + _range); j++)
            {
                GreateSprite(_id, i, j);
            }
        }
    }

    /// <summary>
    /// 隐藏预警
    /// </summary>
    public static void HideWarning(string _id)
    {
        // Returns immediately if no warning has ever been shown, because AllReplace checks for the
        // missing instance.
        AllReplace(_id);
    }

    //创建预警
    private static void GreateSprite(string id, int _x, int _y)
    {
        List<SpriteCanvas> _canvasList = null;
        // Relies on instance already existing, which every public Show method ensures by calling
        // CreateEarlyWarning first.
        if(!instance.spriteCanvas.TryGetValue(id, out _canvasList))
        {
            _canvasList = new List<SpriteCanvas>();
            instance.spriteCanvas[id] = _canvasList;
        }

        SpriteCanvas _canvas = SpriteCanvasPool.Instance.GetSpriteCanvasAlpha("newsence", "Warning");
        _canvas.GetComponent<tk2dTweenSpriteAlpha>();
        // The sprite starts invisible and the tween pulses its alpha between 0 and 1 every 0.5
        // seconds.
        _canvas.Alpha(0);
        tk2dTweenSpriteAlpha tween = tk2dTweenSpriteAlpha.Begin(_canvas.gameObject, 0.5f, (float)1);
        tween.from = 0;
        tween.style = UITweener.Style.PingPong;
        _canvasList.Add(_canvas);
        // Parenting under the singleton keeps the sprite with the persistent object, and the id
        // list lets RenderOrder and AllReplace reach it.
        _canvas.transform.parent = instance.gameObject.transform;
        _canvas.transform.position = PlayerStage.Instance.CoordinateToPostion(_x, _y);
        _canvas.RenderOrder(instance.sortOrder);
    }

    //全部替换
    private static void AllReplace(string _id)
    {
        if(instance == null)
        {
            return;
        }
        List<SpriteCanvas> _canvasList = null;
        if(instance.spriteCanvas.TryGetValue(_id, out _canvasList))
        {
            for (int i = 0; i < _canvasList.Count; i++)
            {
                // Sprites go back to the pool instead of being destroyed, and the list is cleared
                // so the id can be reused.
                PoolCtrl.Revert(_canvasList[i]);
            }
            _canvasList.Clear();
        }
    }
}
