/*
 * A static toolbox for a Unity tile-map game. It holds Transform, GameObject and NGUI extension
 * helpers, parsers for delimited config strings, and conversions between world points, tile XY and
 * game coordinates through PlayerStage. It also has combat range and damage formulas, reward and
 * exploration rolls, and a small condition language for picking dialogs. Dialog selection runs
 * DialogParsing, then Parsing, then ConditionsParsing and ConditionParsing, which call
 * CalculateToken, CalculateExpression and CalculateValue and then Condition; CaculatAssignment
 * reads the chosen id. OpenDailog then shows that dialog, records it and hands out its results.
 * Most map helpers need PlayerStage.tileMapMng or PlayerStage.Instance to be set and fall back to
 * zero values when they are not.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;

/// <summary>
/// The class is static and not nested, so its extension methods on Transform, GameObject, UIWidget,
/// UIGrid and string are available wherever the class is visible.
/// </summary>
public static class Utils
{
    /// <summary>
    /// These separator arrays are passed straight to string.Split. They are public and mutable, so
    /// writing an element changes the separator for every caller, including the comma parsers
    /// below.
    /// </summary>
    public static char[] defineCommaSplitChar = { ',' };
    public static char[] defineSemicolonSplitChar = { ';' };//分号
    public static char[] defineAndSplitChar = { '&' };//与
    public static char[] defineStarSplitChar = { '*' };//万能符
    public static char[] defineMailSplitChar = { '@' };//@
    public static char[] defineColonSplitChar = { ':' };//冒号
    public static char[] defineColumnSplitChar = { '|' };//分竖
    public static char[] defineUnderLineSplitChar = { '_' };//下划线
    public static char[] defineSlashSplitChar = { '/' };//斜杠
    public static PropertyType[] mainProperty = { PropertyType.MaxHp, PropertyType.PhysicalAttack, PropertyType.PhysicalDefense };
    /// <summary>
    /// Returns the constant 0.6 on every read; there is no backing field that could change it.
    /// </summary>
    public static float GetTabAnimationTime
    {
        get { return 0.6f; }
    }

    /// <summary>
    /// Returns true only for a non-empty string that contains none of the characters , # &lt; &gt;
    /// &amp; %. Null or empty gives false, "abc" gives true and "a&lt;b" gives false.
    /// </summary>
    public static bool IsSpecialChat(string _name)
    {
        if (string.IsNullOrEmpty(_name))
            return false;
        if (_name.Contains(',')) return false;
        if (_name.Contains('#')) return false;
        if (_name.Contains('<')) return false;
        if (_name.Contains('>')) return false;
        if (_name.Contains('&')) return false;
        if (_name.Contains('%')) return false;
        return true;
    }
    /// <summary>
    /// Each channel is clamped to 0..1, scaled by 255, truncated and written as two lowercase hex
    /// digits. For example, (1, 0.5, 0) becomes 255, 127, 0, which gives "ff7f00". Alpha is
    /// dropped.
    /// </summary>
    public static string ColorToString(Color _color)
    {
        string r = ((int)(Mathf.Clamp(_color.r, 0, 1) * 255)).ToString("x2");
        string g = ((int)(Mathf.Clamp(_color.g, 0, 1) * 255)).ToString("x2");
        string b = ((int)(Mathf.Clamp(_color.b, 0, 1) * 255)).ToString("x2");
        return r + g + b;
    }

    /// <summary>
    /// Wraps the text in NGUI's colour markup, so red and "Hi" give "[ff0000]Hi[-]".
    /// </summary>
    public static string RichTextByColor(string _text, Color _color)
    {
        return "[" + ColorToString(_color) + "]" + _text + "[-]";
    }

    /// <summary>
    /// Returns a new list in random order and leaves the input untouched. Each pass takes a random
    /// index from the remaining copy and removes it, so every element appears exactly once.
    /// </summary>
    public static List<T> RandomSort<T>(List<T> _list)
    {
        List<T> source = new List<T>(_list);
        List<T> list = new List<T>();
        while (source.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, source.Count);
            list.Add(source[index]);
            source.RemoveAt(index);
        }
        return list;
    }

	/// <summary>
	/// 查找kit组件
	/// </summary>
	public static T GetUIWidget<T>(Transform _tr, string _path) where T : Component
	{
		// _path is resolved relative to _tr by Transform.Find. If no transform is found at that
		// path, the result is default(T), which is null for a component.
		Transform tr = _tr.Find(_path);
		if (tr != null)
		{
			return tr.GetComponent<T>();
		}
		return default(T);
	}

	/// <summary>
	/// Returns the existing component when there is one, so calling this repeatedly never stacks
	/// duplicate components.
	/// </summary>
	public static T GetOrAddComponent<T>(this GameObject _go) where T : Component
	{
		T rt = _go.GetComponent<T>();
		if (rt == null)
		{
			rt = _go.AddComponent<T>();
		}
		return rt;
	}

    /// <summary>
    /// 设置world坐标world位置
    /// </summary>
    public static void SetPositionX(this Transform _t, float _newX)
    {
        // Transform.position returns a copy of the struct, so one axis cannot be set in place.
        // Each setter rebuilds the vector from the other two current world axes and assigns it
        // back.
        _t.position = new Vector3(_newX, _t.position.y, _t.position.z);
    }

    public static void SetPositionY(this Transform _t, float _newY)
    {
        _t.position = new Vector3(_t.position.x, _newY, _t.position.z);
    }

    public static void SetPositionZ(this Transform _t, float _newZ)
    {
        _t.position = new Vector3(_t.position.x, _t.position.y, _newZ);
    }

    public static float GetPositionX(this Transform _t)
    {
        return _t.position.x;
    }

    public static float GetPositionY(this Transform _t)
    {
        return _t.position.y;
    }

    public static float GetPositionZ(this Transform _t)
    {
        return _t.position.z;
    }

    /// <summary>
    /// 设置local坐标local位置
    /// </summary>
    public static void SetLocalPositionX(this Transform _t, float _newX)
    {
        // These are the same as the world-space setters above, but they read and write
        // localPosition, which is relative to the parent.
        _t.localPosition = new Vector3(_newX, _t.localPosition.y, _t.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform _t, float _newY)
    {
        _t.localPosition = new Vector3(_t.localPosition.x, _newY, _t.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform _t, float _newZ)
    {
        _t.localPosition = new Vector3(_t.localPosition.x, _t.localPosition.y, _newZ);
    }

    public static float GetLocalPositionX(this Transform _t)
    {
        return _t.localPosition.x;
    }

    public static float GetLocalPositionY(this Transform _t)
    {
        return _t.localPosition.y;
    }

    public static float GetLocalPositionZ(this Transform _t)
    {
        return _t.localPosition.z;
    }

    /// <summary>
    /// Adds up localPosition values from _t up to, but not including, _target. Rotation and scale
    /// of the ancestors are ignored. If _target is not an ancestor, the sum runs to the root.
    /// </summary>
    public static Vector3 GetOffPosition(this Transform _t, Transform _target)
    {
        // The result starts from _t's own local offset and then adds each parent's offset. For
        // example, child (1,0,0) under parent (2,3,0) under _target gives (3,3,0).
        Vector3 pos = _t.localPosition;

        Transform curTrans = _t.parent;
        while (curTrans != null && curTrans != _target)
        {
            pos += curTrans.localPosition;
            curTrans = curTrans.parent;
        }
        return pos;
    }

    /// <summary>
    /// Unlike GetOffPosition, this includes _t's own offset from inside the loop. It stops at the
    /// first transform that carries a MyWindow component, and that window's own localPosition is
    /// not added.
    /// </summary>
    public static Vector3 GetOffGuiBasePosition(this Transform _t)
    {
        Vector3 pos = new Vector3();

        Transform curTrans = _t;
        // If no ancestor has MyWindow, the walk adds every offset up to the scene root.
        while (curTrans != null && curTrans.GetComponent<MyWindow>() == null)
        {
            pos += curTrans.localPosition;
            curTrans = curTrans.parent;
        }
        return pos;
    }

    /// <summary>
    /// 设置Active
    /// </summary>
    public static void SetActive(this Transform _t, bool _active)
    {
        // A null transform is ignored rather than throwing.
        if (_t != null)
        {
            _t.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// 切换Active
    /// </summary>
    public static void SwitchActive(this Transform _t)
    {
        // Flips the object's own active flag (activeSelf). An object hidden only because a parent
        // is inactive still flips its own flag.
        if (_t != null)
        {
            _t.gameObject.SetActive(!_t.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// 设置parent
    /// </summary>
    public static void SetTransParent(this GameObject _go, Transform _par)
    {
        if (_go != null)
        {
            // Assigning parent keeps the world pose, so the three resets that follow are what snap
            // the object onto the parent's origin with no rotation and unit scale.
            _go.transform.parent = _par;
            _go.transform.localPosition = Vector3.zero;
            _go.transform.localRotation = Quaternion.identity;
            _go.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 设置parent
    /// </summary>
    public static void SetTransParent(this GameObject _go, GameObject _pargo)
    {
        // When _pargo is null nothing happens, so this overload cannot be used to unparent an
        // object.
        if (_pargo != null)
        {
            SetTransParent(_go, _pargo.transform);
        }
    }

    /// <summary>
    /// Same as the GameObject overload but for a Transform. A null _par is allowed and detaches the
    /// object to the scene root with its local values reset.
    /// </summary>
    public static void SetTransParent(this Transform _tr, Transform _par)
    {
        if (_tr!=null)
        {
            _tr.parent = _par;
            _tr.localPosition = Vector3.zero;
            _tr.localRotation = Quaternion.identity;
            _tr.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 设置Active
    /// </summary>
    public static void SetActive(this UIWidget _widget, bool _active)
    {
        if (_widget != null)
        {
            _widget.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// 设置场景层级
    /// </summary>
    public static void SetLayer(GameObject _obj, int _layer)
    {
        // GetComponentsInChildren without an argument skips inactive children, so inactive
        // sub-objects keep their old layer. The root object itself is included.
        foreach (var item in _obj.GetComponentsInChildren<Transform>())
        {
            item.gameObject.layer = _layer;
        }
    }

    /// <summary>
    /// 设置是否显示
    /// </summary>
    public static void SetRender(GameObject _obj,bool _show)
    {
        if (_obj == null) return;
        // The true argument includes renderers on inactive children, so they take the new state
        // when they are later activated.
        var renders = _obj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer item in renders)
        {
            item.enabled = _show;
        }
    }

    /// <summary>
    /// Destroys each child that the grid reports with DestroyImmediate, so the children are gone
    /// before the next line of the caller runs.
    /// </summary>
    public static void ClearChildList(this UIGrid _gird)
    {
        if (_gird != null)
        {
            List<Transform> childs = _gird.GetChildList();
            foreach (var item in childs)
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
        }
    }

    /// <summary>
    /// A null transform returns at once.
    /// </summary>
    public static void DestroyAllChild(Transform _tr)
    {
        if (_tr == null) return;
        // The loop runs backwards because DestroyImmediate removes the child at once and shifts
        // the indices after it. Destroy defers removal to the end of the frame, so childCount does
        // not drop during play mode.
        for (int i = _tr.childCount-1; i >= 0; i--)
        {
            if (Application.isPlaying)
            {
                GameObject.Destroy(_tr.GetChild(i).gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(_tr.GetChild(i).gameObject);
            }
        }
    }


    /// <summary>
    /// Applies the SetGrey extension of each supported widget type to every active descendant,
    /// including components on the root. Inactive children are not reached because no
    /// includeInactive flag is passed.
    /// </summary>
    public static void SetGrey(this Transform transform,bool _grey)
    {
        var sprites = transform.GetComponentsInChildren<UISprite>();
        foreach (var item in sprites)
        {
            item.SetGrey(_grey);
        }
        var labels = transform.GetComponentsInChildren<UILabel>();
        foreach (var item in labels)
        {
            item.SetGrey(_grey);
        }
        var textures = transform.GetComponentsInChildren<UITexture>();
        foreach (var item in textures)
        {
            item.SetGrey(_grey);
        }
        var buttons = transform.GetComponentsInChildren<UIButton>();
        foreach (var item in buttons)
        {
            item.SetGrey(_grey);
        };
    }

    /// <summary>
    /// Sets alpha on every active UIWidget below and on the transform. A null transform is ignored.
    /// </summary>
    public static void SetAlpa(this Transform transform,float _al)
    {
        if (transform != null)
        {
            var widgets = transform.GetComponentsInChildren<UIWidget>();
            foreach (var item in widgets)
            {
                item.alpha = _al;
            }
        }
    }

    /// <summary>
    /// The true argument includes tweeners on inactive objects. Each one is rewound before
    /// PlayForward, so a tween that already finished plays again from its start.
    /// </summary>
    public static void RePlayForward(this Transform transform)
    {
        var tweeners = transform.GetComponentsInChildren<UITweener>(true);
        foreach (var item in tweeners)
        {
            item.ResetToBeginning();
            item.PlayForward();
        }
    }

    /// <summary>
    /// Null or empty input gives an empty list, never null.
    /// </summary>
    public static List<float> GetFloatListByComma(string _data)
    {
        List<float> list = new List<float>();

        if (!string.IsNullOrEmpty(_data))
        {
            // Empty entries are dropped, so "1,,2" gives two values. float.Parse throws on any
            // other malformed entry and reads the dot as the tables write it, in any culture.
            string[] sArray = _data.Split(defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in sArray)
            {
                list.Add(float.Parse(item, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        return list;
    }

    /// <summary>
    /// A null or empty list gives "". Otherwise item ToString values are joined with _splitchar, so
    /// [1,2,3] gives "1,2,3".
    /// </summary>
    public static string GetStringByList<T>(List<T> _list, char _splitchar = ',')
    {
        if (_list == null || _list.Count == 0)
        {
            return "";
        }

        string str = "";
        foreach (var item in _list)
        {
            // The separator is added only once the text is non-empty. A leading item whose
            // ToString is "" therefore adds no separator: ["", "a"] gives "a", whereas ToStr below
            // gives ",a".
            if (str != "")
            {
                str += _splitchar.ToString();
            }
            str += item.ToString();
        }

        return str;
    } 

    /// <summary>
    /// 键值对（例：1,255;2,123） _splitchar1 = ';' _splitchar2 = ',' 
    /// </summary>
    public static Dictionary<string, string> GetStringDic(string _data, char _splitchar1 = ';', char _splitchar2 = ',')
    {
        // For "1,255;2,123" the pairs are split on ';' and then ',', which gives
        // {"1":"255","2":"123"}. Empty pieces are dropped, pairs with fewer than two parts are
        // skipped, parts after the second are ignored, and a repeated key keeps its last value.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(_data))
        {
            string[] sArray = _data.Split(new char[1] { _splitchar1 }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in sArray)
            {
                string[] parts = item.Split(new char[1] { _splitchar2 }, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null)
                {
                    if (parts.Length >= 2)
                    {
                        dic[parts[0]] = parts[1];
                    }
                }
            }
        }

        return dic;
    }


    /// <summary>
    /// Reads "x,y,z". Fewer than three non-empty parts gives Vector3.zero, and parts after the
    /// third are ignored. A non-numeric part makes float.Parse throw.
    /// </summary>
    public static Vector3 GetPositonByString(string _str)
    {
        string[] sArray = _str.Split(defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        if (sArray.Length >= 3)
        {
            return new Vector3(float.Parse(sArray[0]), float.Parse(sArray[1]), float.Parse(sArray[2]));
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Appends in order without checking for duplicates. _des must be non-null and must not be the
    /// same list as _source.
    /// </summary>
    public static void AddItemToList<T>(List<T> _source, List<T> _des)
    {
        foreach (var item in _source)
        {
            _des.Add(item);
        }
    }

    /// <summary>
    /// Coordinates are taken as centred on the screen middle, with x growing right and y growing
    /// up. _pos is treated as a box's top-left corner of the given size. Only the right and bottom
    /// edges are clamped.
    /// </summary>
    public static Vector3 GetPositionInScreen(Vector3 _pos, float _width, float _height)
    {
        Vector3 newPos = _pos;

        // Screen.width / 2 is integer division. For a width of 1280 the border is 640, so a box at
        // x 600 with width 100 is moved to x 540.
        float _leftBorder = Screen.width / 2;
        float _bottomBorder = -Screen.height / 2;

        if (_pos.x + _width > _leftBorder)
        {
            newPos.x = _leftBorder - _width;
        }

        if (_pos.y - _height < _bottomBorder)
        {
            newPos.y = _bottomBorder + _height;
        }

        return newPos;
    }

    /// <summary>
    /// Searches the whole subtree, inactive objects included, in GetComponentsInChildren order, and
    /// returns the first transform whose name matches exactly. _tr itself can match. A null _tr or
    /// no match gives null.
    /// </summary>
    public static Transform FindTrans(Transform _tr, string _name)
    {
        if (_tr != null)
        {
            Transform[] allTrans = _tr.GetComponentsInChildren<Transform>(true);

            foreach (Transform child in allTrans)
            {
                if (child.name == _name)
                {
                    return child;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// 得到当前索引的位置偏移 2 0(-1) 3 0(-1) 1 1
    /// </summary>
    public static float GetPerLocation(float _len, int _idx, int _count)
    {
        // With no slot or one slot, the only position is the centre, 0.
        if (_count <= 1)
        {
            return 0;
        }
        // Spreads _count slots evenly across _len, centred on zero. For _len 2 and _count 3,
        // indices 0, 1 and 2 give -1, 0 and 1.
        return _len / (_count - 1) * _idx - _len / 2;
    }

    /// <summary>
    /// 路径上取点
    /// </summary>
    public static Vector3 GetPositionOnNavMeshPath(UnityEngine.AI.NavMeshPath _p, float _dis)
    {
        //终点
        for (int i = _p.corners.Length - 1; i > 0; i--)
        {
            //两点间距离
            float d = Vector3.Distance(_p.corners[i], _p.corners[i - 1]);
            // Measures backwards from the last path corner. Each segment shorter than the
            // remaining distance is used up, and the point is placed on the first segment long
            // enough to hold what is left.
            if (d >= _dis)
            {
                // For an end corner at (10,0,0), the previous corner at (0,0,0) and _dis 4, t is
                // 4/10 and the point is (6,0,0).
                return Vector3.Lerp(_p.corners[i], _p.corners[i - 1], _dis / d);
            }
            else
            {
                _dis -= d;
            }
        }
        // If _dis is longer than the whole path, or the path has fewer than two corners, the
        // result is Vector3.zero rather than the start of the path.
        return Vector3.zero;
    }

    /// <summary>
    /// 获取周围_dis距离所在范围能寻路的点
    /// </summary>
    public static Vector3 GetPositionOnNavMeshByDistance(Vector3 _pos, float _dis)
    {
        Vector3 targetPos = _pos;

        // Random.Range with int arguments returns an integer from 0 to 359. That integer is passed
        // to Sin and Cos as it is, so the offset always has length _dis in the XZ plane.
        float _r = UnityEngine.Random.Range(0, 360);
        targetPos.x += (_dis * Mathf.Sin(_r));
        targetPos.z += (_dis * Mathf.Cos(_r));

        UnityEngine.AI.NavMeshHit _nmh;
        // Searches up to 10 units from the offset point, with 255 as the area mask. If no NavMesh
        // point is found there, the original _pos is returned unchanged.
        if (UnityEngine.AI.NavMesh.SamplePosition(targetPos, out _nmh, 10, 255)) //取得最近点
        {
            return _nmh.position;
        }

        return _pos;
    }

    /// <summary>
    /// 获取NavMesh上的点
    /// </summary>
    public static Vector3 GetPositionOnNavMesh(Vector3 _pos)
    {
        UnityEngine.AI.NavMeshHit _nmh;
        // Same lookup as above, with no random offset and a search radius of 20. If it fails, the
        // input is returned unchanged.
        if (UnityEngine.AI.NavMesh.SamplePosition(_pos, out _nmh, 20, 255)) //取得最近点
        {

            return _nmh.position;
        }

        return _pos;
    }
    
    /// <summary>
    /// Zero and positive values get an explicit sign, so 0 gives "+0" and 5 gives "+5". Negative
    /// values keep their own minus sign, so -3 gives "-3".
    /// </summary>
    public static string GetNumberStr(int _val)
    {
        if (_val >= 0)
        {
            return "+" + _val;
        }

        return _val.ToString();
    }

    /// <summary>
    /// Draws with Gizmos, so the calls only appear when made from OnDrawGizmos or
    /// OnDrawGizmosSelected. The ellipse lies in the XY plane; z stays 0 whatever centre.z is.
    /// </summary>
    public static void DrawEllipse(Vector3 centre, float a, float b)
    {
        int sides = 30;//椭圆由正多边形构成，30边越多越圆

        Vector3[] vertexPositions = new Vector3[sides];//保存点的数组 vector3 类型
        // 360 / 30 is exact integer division, giving 12 degrees between vertices.
        float angle = 360 / vertexPositions.Length;//计算每个定点的角度  

        //依次计算每个顶点 保存到数组
        for (int i = 0; i < vertexPositions.Length; i++)
        {
            vertexPositions[i].x = centre.x + a * Mathf.Cos(i * angle * Mathf.Deg2Rad);
            vertexPositions[i].y = centre.y + b * Mathf.Sin(i * angle * Mathf.Deg2Rad);
        }
 
        for (int j = 0; j < vertexPositions.Length; j++)
        {
            // The last vertex links back to vertex 0, which closes the outline.
            int m = j == vertexPositions.Length - 1 ? 0 : j + 1;               //当j ==  length 下标移出界限判断
            Gizmos.DrawLine(vertexPositions[j], vertexPositions[m]);
        }
    }

    /// <summary>
    /// 判断是否与某个单位在同一个格子
    /// </summary>
    public static bool AtCoordinate(Vector3 position, out int x, out int y)
    {
        // Returns true only when the point lies within 0.1 units, measured in XY, of the centre of
        // the tile it falls in. It also outputs that tile's coordinates.
        if (PlayerStage.Instance != null)
        {
            PlayerStage.Instance.GetTileCoordinate(position, out x, out y);
            // z is zeroed so that depth differences between the point and the tile centre do not
            // affect the match.
            Vector3 pos = PlayerStage.Instance.CoordinateToPostion(x, y) - position;
            pos.z = 0;
            if (pos.sqrMagnitude <= 0.01f)
            {
                return true;
            }
        }
        // On a false result the outputs are reset to 0 even if a tile was found, so callers must
        // not use x and y after a false return.
        x = 0;
        y = 0;
        return false;
    }

    /// <summary>
    /// 判断一个点是否在目标的攻击范围内（十字）
    /// 仅供野怪攻击使用
    /// </summary>
    public static bool InTargetRange(Vector3 position, Vector3 targetPosition, int attackDistance)
    {
        // The target's tile comes from GetTileCoordinate. The position's tile comes from
        // AtCoordinate, so the check only passes when the position sits on a tile centre.
        if (PlayerStage.Instance != null)
        {
            int x; int y;
            PlayerStage.Instance.GetTileCoordinate(targetPosition, out x, out y);
            int px; int py;
            PlayerStage.Instance.GetTileCoordinate(position, out px, out py);
            if (AtCoordinate(position, out px, out py))
            {
                // A cross-shaped range: same column within attackDistance rows, or same row within
                // attackDistance columns. With distance 2, the tile two steps straight up counts
                // but a diagonal neighbour does not.
                if (x == px && Mathf.Abs(y - py) <= attackDistance)
                {
                    return true;
                }
                else if (y == py && Mathf.Abs(x - px) <= attackDistance)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A square range: both axis differences must be within attackDistance, so diagonal tiles count
    /// here. With distance 1, this covers the 3x3 block around the target.
    /// </summary>
    public static bool InRange(Vector3 position, Vector3 targetPosition, int attackDistance)
    {
        if (PlayerStage.Instance != null)
        {
            int x; int y;
            PlayerStage.Instance.GetTileCoordinate(targetPosition, out x, out y);
            int px; int py;
            PlayerStage.Instance.GetTileCoordinate(position, out px, out py);
            if (Mathf.Abs(px - x) <= attackDistance && Mathf.Abs(py - y) <= attackDistance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only for the Obscured and Floor scene object types.
    /// </summary>
    public static bool DontInteractionType(SceneObjType sceneObjType)
    {
        return sceneObjType == SceneObjType.Obscured || sceneObjType == SceneObjType.Floor;
    }
    
    /// <summary>
    /// True for Floor and the hazard-like types listed; every other type returns false.
    /// </summary>
    public static bool DontObscured(SceneObjType sceneObjType)
    {
        switch (sceneObjType)
        {
            case SceneObjType.Floor:
            case SceneObjType.Fracture:
            case SceneObjType.Magma:
            case SceneObjType.Water:
            case SceneObjType.Poison:
            case SceneObjType.Thunder:
            case SceneObjType.YuanSu:
                return true;
        }
        return false;
    }

    /// <summary>
    /// 通过物品的分类子类型得到物品的类型
    /// </summary>
    /// <param name="_itemSubType">_item sub type.</param>
    public static ItemType GetItemType(ItemSubType _itemSubType)
    {
        // Maps each sub-type to its parent category. Any sub-type not listed, including values
        // added to the enum later, falls to Material.
        switch (_itemSubType)
        {
            case ItemSubType.Floor:
            case ItemSubType.Blood:
            case ItemSubType.Bomb:
            case ItemSubType.Turret:
            case ItemSubType.Shovel:
            case ItemSubType.Sling:
            case ItemSubType.Torch:
            case ItemSubType.RandomTransfer:
            case ItemSubType.TimeStop:
            case ItemSubType.Compass:
            case ItemSubType.slaveTrap:
                return ItemType.Prop;
            case ItemSubType.Material:
            case ItemSubType.Building:
            case ItemSubType.Arrow:
            case ItemSubType.Stone:
            case ItemSubType.revive:
            case ItemSubType.ability:
            case ItemSubType.transfer:
            case ItemSubType.abilityexp:
            case ItemSubType.weaponProficiencyExp:
            case ItemSubType.suoLianShi:
            case ItemSubType.task:
            case ItemSubType.suitStone:
            case ItemSubType.fam:
            case ItemSubType.washStone:
            case ItemSubType.NewGift:
            case ItemSubType.RewardItem:
                return ItemType.Material;
            case ItemSubType.Sword:
            case ItemSubType.Sarmour:
            case ItemSubType.Helmet:
            case ItemSubType.Glove:
            case ItemSubType.Streasuer:
            case ItemSubType.Ring:
            case ItemSubType.SleftJewelry:
            case ItemSubType.SrightJewelry:
                return ItemType.Equip;
            case ItemSubType.Instruction:
                return ItemType.Instruction;
            default:
                return ItemType.Material;
        }
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <returns>奖励信息</returns>
    /// <param name="_rewardid">奖励ID.</param>
    public static RewardInfo HarvestReward(int _rewardid, int _count = 1, int _rate = 100)
    {
        // NewRewardInfo may return null for an unknown id. In that case nothing is granted and
        // null is returned. Otherwise the reward is scaled by _count and _rate, granted, and
        // returned.
        RewardInfo info = RewardInfo.NewRewardInfo(_rewardid);
        if (info != null)
        {
            info.CalculationReward(_count, _rate);
            info.GetReward();
        }
        return info;
    }

    /// <summary>
    /// 获取探险奖励
    /// </summary>
    /// <returns>The explore.</returns>
    /// <param name="_configid">Config.</param>
    public static HangUpSettlementItemInfo HarvestExplore(int _configid)
    {
        ExploreData data = LoaderManager.Instance.GetConfigData<ExploreData>(_configid);
        if (data == null)
        {
            Debuger.LogError("can not find the ExploreData = " + _configid);
            return null;
        }

        // One roll is checked against bands in order: gold, exp, then each item. The roll is
        // reduced by each band it misses, so the configured rates act as shares of
        // NumberConst.TENTHOUSAND.
        int randomInt = UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND);
        if (randomInt < data.goldRate)
        {
            // The upper bound is passed as max + 1 because the int form of Random.Range excludes
            // its maximum; this makes maxGold reachable.
            int tmpGold = UnityEngine.Random.Range(data.minGold, data.maxGold + 1);
            PlayerInfo.instance.gold += tmpGold;
            return new HangUpSettlementItemInfo(new PropertyIconInfo(PropertyName.Gold,tmpGold), tmpGold);
        }
        // For example, with goldRate 3000, expRate 2000 and one item at 1000: a roll of 5500
        // becomes 2500 and then 500, which lands on the item. A roll of 7000 matches nothing.
        randomInt -= data.goldRate;

        if (randomInt < data.expRate)
        {
            int tmpExp = UnityEngine.Random.Range(data.minExp, data.maxExp + 1);
            PlayerInfo.instance.exp += tmpExp;
            return new HangUpSettlementItemInfo(new PropertyIconInfo(PropertyName.Exp, tmpExp),tmpExp);
        }
        randomInt -= data.expRate;

        // Items are granted through BagManager.AddItem. Their probabilities count in the same
        // units as the gold and exp rates.
        for (int i = 0; i < data.itemIdList.Count; i++)
        {
            if (randomInt < data.itemIdList[i].probability)
            {
                return new HangUpSettlementItemInfo(BagManager.GetInst().AddItem((int)data.itemIdList[i].id, (int)data.itemIdList[i].count,true, data.itemIdList[i].quality),(int)data.itemIdList[i].count);
            }
            randomInt -= (int)data.itemIdList[i].probability;
        }

        // Rolls beyond the sum of all rates yield nothing and return null.
        return null;
    }

    /// <summary>
    /// Only Blood items are used by clicking; every other sub-type returns false.
    /// </summary>
    public static bool ClickUserItem(ItemSubType _subtype)
    {
        switch (_subtype)
        {
            case ItemSubType.Blood:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Only Floor items are used by dragging; every other sub-type returns false.
    /// </summary>
    public static bool DragUserItem(ItemSubType _subtype)
    {
        switch (_subtype)
        {
            case ItemSubType.Floor:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 获取属性值
    /// </summary>
    public static int GetPropertyValue(PropertyType _propertyType, int value)
    {
        // The config row is looked up by the enum's name. The divisor is kept at least 1 and the
        // division is integer, so 1500 with perRate 100 gives 15, and a missing row returns the
        // value unchanged.
        PropertyNameData data = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(_propertyType.ToString());
        if (data != null)
        {
            value = value / Mathf.Max(1, data.perRate);
        }
        return value;
    }

    /// <summary>
    /// Evaluates the parabola with its vertex at vertex that passes through point. With vertex
    /// (0,0) and point (2,4) the coefficient is 4/4 = 1, so x = 3 gives 9.
    /// </summary>
    public static float GetQuadraticY(Vector2 vertex, Vector2 point, float x)
    {
        return (point.y - vertex.y) / ((point.x - vertex.x) * (point.x - vertex.x)) * (x - vertex.x) * (x - vertex.x) + vertex.y;
    }

    /// <summary>
    /// Forward and Backward move along y, Right and Left move along x, by d steps. Any other
    /// direction leaves both outputs at 0, not at the current position.
    /// </summary>
    public static void GetNextPoint(MoveDirection _moveDir, int curXPox, int curYPos, out int xPox, out int yPos, int d = 1)
    {
        xPox = yPos = 0;
        switch (_moveDir)
        {
            case MoveDirection.Forward:
                xPox = curXPox;
                yPos = curYPos + d;
                break;

            case MoveDirection.Backward:
                xPox = curXPox;
                yPos = curYPos - d;
                break;

            case MoveDirection.Right:
                xPox = curXPox + d;
                yPos = curYPos;
                break;

            case MoveDirection.Left:
                xPox = curXPox - d;
                yPos = curYPos;

                break;
            default:
                break;
                
        }
    }

    public static void GetNextPoint(MoveDirection _moveDir, int curXPox, int curYPos, out Vector2 point, int d = 1)
    {
        int xPos=0;
        int yPos=0;
        GetNextPoint(_moveDir, curXPox, curYPos, out xPos, out yPos, d);

        // The neighbour's coordinate becomes a world point through CoordinationToPoint. Assigning
        // the Vector3 to a Vector2 drops z.
        point = CoordinationToPoint(xPos, yPos);
    }

    /// <summary>
    /// Each property maps to a fixed language key. Exp and MaxExp share one key, as do Hp and
    /// MaxHp, and anything unlisted uses the none key.
    /// </summary>
    public static string GetPropertyCnName(PropertyName type)
    {
        switch (type)
        {
            case PropertyName.Level:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.playerlevel);
            case PropertyName.Money:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.Money);
            case PropertyName.Gold:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.suonimi);
            case PropertyName.Exp:
            case PropertyName.MaxExp:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.experience);
            case PropertyName.Hp:
            case PropertyName.MaxHp:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.emptyhealthvalue);
            case PropertyName.OverlayCount:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.sceneblock);
            case PropertyName.WorkerCount:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.slaveworker);
            case PropertyName.SkillPoint:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.AbilityPoints);
            default:
                return LanguageManager.Instance.GetLanguage((int)LanguageKey.none);
        }
    }

    /// <summary>
    /// Looks up the display name by the enum's name. If there is no config row, the raw enum name
    /// is returned.
    /// </summary>
    public static string GetPropertyCnName(PropertyType type)
    {
        PropertyNameData data = LoaderManager.Instance.GetStringConfigData<PropertyNameData>(type.ToString());
        if (data != null)
        {
            return LanguageManager.Instance.GetLanguage(data.nameLid);
        }
        return type.ToString();  
    }

    /// <summary>
    /// 坐标转坐标
    /// </summary>
    public static void TileXYToCoordinate(int _x, int _y, out int _xPos, out int _yPos)
    {
        // The (_y-1) form for negative _y makes the halving of odd negative values round down. For
        // _x 2 and _y 3, half is 1, so _yPos is 4 and _xPos is 1.
        _yPos = _x + _y - (_y < 0 ? _y - 1 : _y) / 2;
        _xPos = _x - (_y < 0 ? _y - 1 : _y) / 2;
    }

    /// <summary>
    /// 坐标转坐标
    /// </summary>
    public static void CoordinationToTileXY(int _xPos, int _yPos, out int _x, out int _y)
    {
        // Reverses TileXYToCoordinate for the example above: (1,4) gives _y 3 and _x 1 + 3/2 = 2,
        // which is the tile (2,3) again.
        _y = _yPos - _xPos;
        _x = _xPos + (_yPos - _xPos) / 2;
    }

    /// <summary>
    /// 坐标转坐标
    /// </summary>
    public static Vector3 CoordinationToPoint(int _xPos, int _yPos)
    {
        // Without a loaded tile map manager this returns Vector3.zero, which cannot be told apart
        // from a real point at the origin.
        if (PlayerStage.tileMapMng != null)
        {
            return PlayerStage.tileMapMng.tileMap.CoordinateToPostion(_xPos, _yPos);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 坐标转坐标
    /// </summary>
    public static void PointToCoordination(Vector3 _point, out int _xPos, out int _yPos)
    {
        // Outputs start at 0 so that they are always assigned. They stay 0 when no tile map
        // manager exists.
        _xPos = _yPos = 0;

        if (PlayerStage.tileMapMng != null)
        {
            int _x, _y;
            // The world point becomes tile XY first and then game coordinates, so this is the
            // inverse of CoordinationToPoint.
            PlayerStage.tileMapMng.tileMap.GetTileAtPosition(_point, out _x, out _y);

            TileXYToCoordinate(_x, _y, out _xPos, out _yPos);
        }
    }

    /// <summary>
    /// 坐标转坐标
    /// </summary>
    public static void PointToTileXY(Vector3 _point, out int _xPos, out int _yPos)
    {
        // Stops at tile XY without converting to game coordinates.
        _xPos = _yPos = 0;

        if (PlayerStage.tileMapMng != null)
        {
            PlayerStage.tileMapMng.tileMap.GetTileAtPosition(_point, out _xPos, out _yPos);

        }
    }

    /// <summary>
    /// 获取朝向范围内的格子
    /// </summary>
    public static List<int> GetGridPoint(int _xPox, int _yPos, int xw, int yw, MoveDirection _dir)
    {
        List<int> idlist = new List<int>();

        // xw is the half-width to each side of the facing line and yw is the depth. The ids come
        // from DraviLix.GridMap.GetPoint in column-then-depth order. An unknown direction returns
        // an empty list.
        switch (_dir)
        {
            case MoveDirection.Forward:
                // Forward covers 2*xw+1 columns and yw rows starting at the current row, so xw 1
                // and yw 2 give 6 ids.
                for (int endX = _xPox - xw; endX < _xPox + xw + 1; endX++)
                {
                    for (int endY = _yPos; endY < _yPos + yw; endY++)
                    {
                        idlist.Add(DraviLix.GridMap.GetPoint(endX, endY));
                    }
                }
                break;

            case MoveDirection.Backward:
                // Backward counts down with an inclusive bound, so it covers yw+1 rows; xw 1 and
                // yw 2 give 9 ids.
                for (int endX = _xPox - xw; endX < _xPox + xw + 1; endX++)
                {
                    for (int endY = _yPos; endY >= _yPos - yw; endY--)
                    {
                        idlist.Add(DraviLix.GridMap.GetPoint(endX, endY));
                    }
                }
                break;

            case MoveDirection.Right:
                // Right and Left swap the axes: xw spreads along y and the depth runs along x.
                // Right has yw steps and Left has yw+1.
                for (int endY = _yPos - xw; endY < _yPos + xw + 1; endY++)
                {
                    for (int endX = _xPox; endX < _xPox + yw; endX++)
                    {
                        idlist.Add(DraviLix.GridMap.GetPoint(endX, endY));
                    }
                }

                break;

            case MoveDirection.Left:
                for (int endY = _yPos - xw; endY < _yPos + xw + 1; endY++)
                {
                    for (int endX = _xPox; endX >= _xPox - yw; endX--)
                    {
                        idlist.Add(DraviLix.GridMap.GetPoint(endX, endY));
                    }
                }

                break;
        }
        return idlist;
    }

    /// <summary>
    /// Covers x and y from p-count to p+count-1, a square 2*count cells wide that is not centred on
    /// the start. For example, count 1 gives the 4 cells at offsets -1 and 0.
    /// </summary>
    public static List<int> GetGridPoint(int _xPox, int _yPos, int count)
    {
        List<int> idlist = new List<int>();

        for (int endX = _xPox -count; endX < _xPox + count; endX++)
        {
            for (int endY = _yPos - count; endY < _yPos + count; endY++)
            {
                idlist.Add(DraviLix.GridMap.GetPoint(endX, endY));
            }
        }
        return idlist;
    }
    //获取多语言文本
    public static string GetLanguage(int id)
    {
        // Returns null, not an empty string, when the id has no language row.
        GameLanguageData gld = LoaderManager.Instance.GetConfigData<GameLanguageData>(id);
        if (gld != null)
        {
            return gld.data;
        }

        return null;
    }

    /// <summary>
    /// 获取地图层的渲染顺序
    /// </summary>
    public static int GetLayerSortingOrder(TileMapLayer _tileMaplayer)
    {
        // These three wrappers forward to the tile map and return 0 when no map manager is loaded,
        // so a 0 result can also mean "no map".
        if (PlayerStage.tileMapMng != null)
        {
            return PlayerStage.tileMapMng.tileMap.GetLayerSortingOrder(_tileMaplayer);
        }
        return 0;
    }

    public static int GetLayerSortingOrder(int _layerIndex)
    {
        if (PlayerStage.tileMapMng != null)
        {
            return PlayerStage.tileMapMng.tileMap.GetLayerSortingOrder(_layerIndex);
        }
        return 0;
    }

    public static int GetLayerIndex(TileMapLayer _tileMaplayer)
    {
        if (PlayerStage.tileMapMng != null)
        {
            return PlayerStage.tileMapMng.tileMap.GetLayerIndex(_tileMaplayer);
        }
        return 0;
    }

    /// <summary>
    /// 对话解析
    /// </summary>
    /// <returns>The parsing.</returns>
    /// <param name="_dialog">Dialog.</param>
    public static int DialogParsing(string _dialog, NPCInfo _npc = null)
    {
        // Clauses are separated by ';' and tried in order. The first clause whose id is valid and
        // for which DialogManager.HasDialog is false wins. For example, "id=40;id=41" gives 41
        // once 40 is recorded.
        string[] strs = _dialog.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strs.Length; i++)
        {
            int id = Parsing(strs[i], _npc);
            // Parsing returns -1 when a clause's condition fails or has no id, so those clauses
            // are skipped.
            if (id != -1 && !DialogManager.GetInst().HasDialog(id))
            {
                return id;
            }
        }

        // -1 means no clause produced an unrecorded dialog.
        return -1;
    }


    /// <summary>
    /// 敌人Sprite面朝的方向
    /// </summary>
    /// <returns>The sprite direction.</returns>
    /// <param name="_direction">Direction.</param>
    public static MoveDirection ToSpriteDirection(Vector3 _direction)
    {
        // Splits directions into quadrants by sign: x>=0 and y>0 gives Forward, x>=0 and y<=0
        // gives Right, x<0 and y>0 gives Left, and x<0 and y<=0 gives Backward.
        if (_direction.x >= 0)
        {
            if (_direction.y > 0)
            {
                return MoveDirection.Forward;
            }
            else if (_direction.y <= 0)
            {
                return MoveDirection.Right;
            }
        }
        else
        {
            if (_direction.y > 0)
            {
                return MoveDirection.Left;
            }
            else if (_direction.y <= 0)
            {
                return MoveDirection.Backward;
            }
        }
        // Reached only when a component is NaN, because every comparison above is then false.
        return MoveDirection.Forward;
    }

    /// <summary>
    /// 敌人Sprite面朝的方向
    /// </summary>
    /// <returns>The sprite direction.</returns>
    public static Vector3 ToSpriteDirection(int xPos, int yPos, MoveDirection  _moveDir)
    {
        // Uses the same one-step neighbour offsets as GetNextPoint and returns the world-space
        // unit vector between the two tile centres.
        Vector3 curPoint = Utils.CoordinationToPoint(xPos, yPos);

        int xPoint = xPos,yPoint =yPos;
        switch (_moveDir)
        {
            case MoveDirection.Forward:
                xPoint = xPos;
                yPoint = yPos+1;
                break;
            case MoveDirection.Backward:
                xPoint = xPos;
                yPoint = yPos-1;
                break;
            case MoveDirection.Right:
                xPoint = xPos+1;
                yPoint = yPos;
                break;
            case MoveDirection.Left:
                xPoint = xPos-1;
                yPoint = yPos;
                break;
        }
        Vector3 nextPoint = Utils.CoordinationToPoint(xPoint, yPoint);

        // An unknown direction leaves the neighbour equal to the current tile, and normalizing the
        // zero vector gives zero.
        return (nextPoint - curPoint).normalized;
    }


    /// <summary>
    /// The only words CalculateToken accepts. Any other letter run is logged as a syntax error and
    /// skipped.
    /// </summary>
    private static string[] tokens =
    {
        "id",
        "chooseability",
        "eventparam",
        "click",
        "evilgold",
        "level",
        "maxfloor",
        "evil",
        "good",
        "gamereason",
        "dialogueparam",
        "recharge",
        "atk",
        "dialog",
        "oneclick",
        "musicgame",
        "qiyuan",
        "shenyuantanxi",
        "huanjingzhiqian",
    };

    /// <summary>
    /// Scans a clause such as "(level==3&amp;&amp;dialog!=12)id=40". A '(' group sets the condition
    /// flag. Letters outside a group are read as an "id=N" assignment only while the flag is true.
    /// A clause with no group is treated as true.
    /// </summary>
    static int Parsing(string _parsing, NPCInfo _npc)
    {
        char[] chars = _parsing.ToCharArray();
        int index = 0;
        bool condition = true;
        for (; chars.Length > index; index++)
        {
            char c = chars[index];
            if (c == '(')
            {
                index++;
                // ConditionsParsing returns the index of the closing ')'. The loop increment then
                // steps past it, so the scan resumes after the group.
                index = ConditionsParsing(chars, index,out condition,_npc);
            }
            else if (c >= 'A' && c <= 'z')
            {
                // Note that 'A'..'z' also includes the six characters between 'Z' and 'a', such as
                // '_'. Those start token reads here and in the other parsers.
                if (condition)
                {
                    int _id = 0;
                    if (CaculatAssignment(chars, index, out _id, out index))
                    {
                        return _id;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Evaluates conditions left to right with no operator precedence, so "a||b&amp;&amp;c" is read
    /// as (a||b)&amp;&amp;c. The first condition seeds the result, and each later one is combined
    /// using the operator text seen just before it.
    /// </summary>
    static int ConditionsParsing(char[] _chars, int _index,out bool _condition, NPCInfo _npc)
    {
        _condition = false;
        int index = _index;
        string relation = "";
        bool? condition = null;
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c >= 'A' && c <= 'z')
            {
                bool _conditionOne;
                index = ConditionParsing(_chars, index, out _conditionOne,_npc);
                if (condition==null)
                {
                    condition = _conditionOne;
                }
                // The operator is built from repeated '&' or '|' characters and must be exactly
                // "&&" or "||" to combine. Any other run, such as a single '&', leaves the result
                // unchanged and the new condition is dropped.
                if (relation == "&&")
                {
                    condition = (bool)condition && _conditionOne;
                }
                else if (relation == "||")
                {
                    condition = (bool)condition || _conditionOne;
                }
                relation = "";
            }
            else if (c == '&')
            {
                relation += c;
            }
            else if (c == '|')
            {
                relation += c;
            }
            else if (c == ')')
            {
                // The index of ')' is returned so that the caller continues after the group.
                _condition = (bool)condition;
                return index;
            }

        }
        _condition = (bool)condition;
        return index;
    }

    /// <summary>
    /// Reads one "token op value" triple such as "level==3". If any part fails, scanning continues
    /// from the next character. When no full triple is found before the end, the result is false.
    /// </summary>
    static int ConditionParsing(char[] _chars, int _index, out bool _condition, NPCInfo _npc)
    {
        int index = _index;
        string token = "";
        string expression = "";
        _condition = false;
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c >= 'A' && c <= 'z')
            {
                if (!CalculateToken(_chars, index, out token, out index))
                {
                    continue;
                }
                // Each Calculate call returns the index of the last character it used, so the ++
                // moves onto the first character of the next part.
                index++;
                if (!CalculateExpression(_chars, index, out expression, out index))
                {
                    continue;
                }
                index++;
                int value;
                if (!CalculateValue(_chars, index, out value, out index))
                {
                    continue;
                }
                // The index returned points at the last digit of the value, which lets
                // ConditionsParsing's loop step to the following operator.
                _condition = Condition(token, expression, value, _npc);
                return index;
            }
        }
        return index;
    }

    /// <summary>
    /// Some tokens answer directly. All others load a number into val, which is then compared with
    /// value using the operator.
    /// </summary>
    static bool Condition(string token, string expression, int value, NPCInfo _npc)
    {
        int val = 0;
        switch (token)
        {
            case "level":
                // For "level==3" this checks HasPass("scene3"). Any operator other than "=="
                // negates the result, and the same rule holds for dialog and eventparam.
                bool hasPass = ScenePassManager.GetInst().HasPass("scene" + value);
                if (expression == "==")
                {
                    return hasPass;
                }
                else
                {
                    return !hasPass;
                }
            case "dialog":
                bool hasDialog = DialogManager.GetInst().HasDialog(value);
                if (expression == "==")
                {
                    return hasDialog;
                }
                else
                {
                    return !hasDialog;
                }
            case "click":
                if (_npc != null)
                {
                    int parameter = 1;
                    // Values of 10000 and above switch to counting in hundreds of dialogs. For
                    // example, 203 means dialogCount % 3 == 2, and 10203 means (dialogCount / 100)
                    // % 3 == 2. A seed of 0 always gives false.
                    if (value >= 10000)
                    {
                        value %= 10000;
                        parameter = 100;
                    }
                    int range = value / 100;
                    int seed = value % 100;
                    if (seed == 0)
                    {
                        return false;
                    }
                    return range == (_npc.dialogCount / parameter) % seed;
                }
                return false;
            case "qiyuan":
                // Shift binds tighter than &, so "qiyuan==3" tests bit 3 (mask 8) of anQiYuan. The
                // operator and its text are ignored.
                return ((int)PlayerInfo.instance.anQiYuan & 1 << value) > 0;
            case "eventparam":
                // A 64-bit mask, so values from 0 to 63 select one bit of eventParam.
                long eventParam = 1L << value;
                bool eventValue = (StoryManager.GetInst().eventParam & eventParam) > 0L;
                if (expression == "==")
                {
                    return eventValue;
                }
                else
                {
                    return !eventValue;
                }
            default:
                // Tokens that only set val fall through to the comparison below. A token that sets
                // nothing here, such as "id", compares against 0.
                if (token == "evil")
                {
                    val = StoryManager.GetInst().evilValue;
                }
                else if (token == "good")
                {
                    val = StoryManager.GetInst().goodValue;
                }
                else if (token == "gamereason")
                {
                    val = StoryManager.GetInst().gameReason;
                }
                else if (token == "dialogueparam")
                {
                    val = StoryManager.GetInst().dialogueParam;
                }
                else if (token == "evilgold")
                {
                    val = PlayerInfo.instance.gold < StoryManager.GetInst().evilGold ? 0 : 1;
                }
                else if (token == "chooseability")
                {
                    val = PlayerInfo.instance.hasChooseInitAbility ? 1 : 0;
                }
                else if (token == "atk")
                {
                    val = PlayerInfo.instance.GetProperty(PropertyType.PhysicalAttack, PropertyPart.all);
                }
                else if (token == "maxfloor")
                {
                    val = PlayerInfo.instance.highestFloor;
                }
                else if (token == "oneclick")
                {
                    if (_npc == null)
                    {
                        return false;
                    }
                    // val is still 0 here, so "oneclick" is true only when the NPC's dialogCount
                    // is 0; the operator and value are not used.
                    return val == _npc.dialogCount;
                }
                else if (token == "recharge")
                {
                    val = IapManager.GetInst().rechargeCount;
                }
                else if (token == "musicgame")
                {
                    val = (int)PlayerInfo.instance.musicGame;
                }
                else if (token == "shenyuantanxi")
                {
                    val = PlayerInfo.instance.GetAnQiYuanCount();
                }
                else if (token == "huanjingzhiqian")
                {
                    val = (int)PlayerInfo.instance.huanJingZhiQiang;
                }
                break;
        }

        // Only these six operators compare. A bare "=" or "!" from CalculateExpression matches
        // none of them and gives false.
        switch (expression)
        {
            case ">":
                return val > value;
            case ">=":
                 return val >= value;
            case "<":
                 return val < value;
            case "<=":
                 return val <= value;
            case "==":
                 return val == value;
            case "!=":
                 return val != value;
        }
        return false;
    }

    /// <summary>
    /// Collects consecutive characters in 'A'..'z' and checks them against tokens. On success,
    /// nextIndex is the last letter read; on failure, it is the character after it, so callers
    /// resume past the bad word.
    /// </summary>
    public static bool CalculateToken(char[] _chars, int _index, out string _token, out int nextIndex)
    {
        _token = "";
        int index = _index;
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c >= 'A' && c <= 'z')
            {
                _token += c;
            }
            else
            {
                // The step back keeps the index on the last letter, because every caller's loop or
                // ++ advances it again.
                index--;
                break;
            }
        }

        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i] == _token)
            {
                nextIndex = index;
                return true;
            }

        }
        UnityEngine.Debug.LogError("Syntax error");
        nextIndex = index + 1;
        return false;
    }

    /// <summary>
    /// Looks only at the first character. If it is one of &gt; &lt; = !, an immediately following
    /// '=' is taken as well, so the results can be "&gt;", "&gt;=", "==", "!=", "=" or "!".
    /// Anything else is a syntax error.
    /// </summary>
    public static bool CalculateExpression(char[] _chars, int _index, out string _expression, out int nextIndex)
    {
        _expression = "";
        int index = _index;
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c == '>' ||
            c == '<' ||
            c == '=' ||
            c == '!')
            {
                _expression += c;
                index++;
                if (_chars.Length > index)
                {
                    if (_chars[index] == '=')
                    {
                        _expression += _chars[index];
                        nextIndex = index;
                        return true;
                    }
                }
                // For a one-character operator, nextIndex goes back to that character so that the
                // caller's ++ lands on the value.
                nextIndex = index - 1;
                return true;
            }
            UnityEngine.Debug.LogError("Syntax error");
            nextIndex = index;
            return false;
        }
        UnityEngine.Debug.LogError("Syntax error");
        nextIndex = index;
        return false;
    }

    /// <summary>
    /// Accepts unsigned decimal digits only, so a minus sign ends the number. An empty digit run or
    /// a number too large for int fails TryParse and is logged as a syntax error.
    /// </summary>
    public static bool CalculateValue(char[] _chars, int _index, out int value, out int nextIndex)
    {
        int index = _index;
        string str = "";
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c >= '0' && c <= '9')
            {
                str += c;
            }
            else
            {
                // As in CalculateToken, stepping back leaves nextIndex on the last digit.
                index--;
                break;
            }
        }

        // TryParse still assigns value (0) on failure, which satisfies the out parameter on both
        // paths.
        if (int.TryParse(str, out value))
        {
            nextIndex = index;
            return true;
        }
        UnityEngine.Debug.LogError("Syntax error");
        nextIndex = index;
        return false;
    }

    /// <summary>
    /// Searches forward for the token "id" followed directly by '=' and digits, and returns that
    /// number. Other valid tokens are passed over, and no match returns false with value 0.
    /// </summary>
    public static bool CaculatAssignment(char[] _chars, int _index, out int value, out int nextIndex)
    {
        int index = _index;
        string token = "";
        for (; _chars.Length > index; index++)
        {
            char c = _chars[index];
            if (c >= 'A' && c <= 'z')
            {
                if (!CalculateToken(_chars, index, out token, out index))
                {
                    continue;
                }
                if (token == "id")
                {
                    index++;
                    if (_chars[index] == '=')
                    {
                        index++;
                        CalculateValue(_chars, index, out value, out index);
                        nextIndex = index;
                        return true;
                    }
                }
            }
        }
        value = 0;
        nextIndex = index;
        return false;
    }

    /// <summary>
    /// 打开对话
    /// </summary>
    /// <param name="_dailogId">对话ID.</param>
    /// <param name="_npc">触发对话的NPC.</param>
    /// <param name="_complete">对话结束回调.</param>
    public static void OpenDailog(int _dailogId, NPC _npc = null, Action _complete = null)
    {
        // Nothing opens when the id has no DialogInfo or is already recorded; only the completion
        // callback runs in that case.
        DialogInfo info = DialogInfo.NewDialogInfo(_dailogId);
        // The NPC talk event fires before the window opens, and only when an NPC is given.
        if (info != null && !DialogManager.GetInst().HasDialog(_dailogId))
        {
            if (_npc != null)
                EventGenerator.FireEvent(GeneratorType.NpcTalkTriggle, _npc.npcInfo);

            // Called by the window with the dialog entries shown and the choices taken. It applies
            // their results, chains the next dialog, and then counts the talk on the NPC.
            Action<List<DialogInfo>, List<DialogChoiceInfo>> openComplete = (List<DialogInfo> _infos, List<DialogChoiceInfo> _list) =>
            {
                int nextDialogId = 0;
                for (int i = 0; i < _list.Count; i++)
                {
                    _list[i].OnDoneEvent();
                }
                bool record = false;
                // Dialogs that do not need a recorded choice are always recorded. Otherwise they
                // are recorded only if a chosen option allows it, and the last such option sets
                // the next dialog id.
                if (!info.needRecordChoice)
                {
                    record = true;
                }
                else
                {
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (_list[i].canRecord)
                        {
                            record = true;
                            // This path reads _npc.npcInfo, so it expects a non-null _npc whenever
                            // a recordable choice exists.
                            nextDialogId = _list[i].GetRecordDialogID(_npc.npcInfo);
                        }
                    }
                }
                // Recording happens before rewards and story events are handed out, so later
                // HasDialog checks already see these entries.
                if (record)
                {
                    DialogManager.GetInst().RecordDialog(info);
                    for (int i = 0; i < _infos.Count; i++)
                    {
                        DialogManager.GetInst().RecordDialog(_infos[i]);
                    }
                }

                // Choice effects are applied in order: reward, then area, then story notification.
                // After that, each dialog entry's reward, area, special event and story are
                // applied.
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i].rewardID != 0)
                    {
                        HarvestReward(_list[i].rewardID);
                    }
                    if (!string.IsNullOrEmpty(_list[i].areaID))
                    {
                        PlayerStage.tileMapMng.TileArea(_list[i].areaID);
                    }
                    StoryManager.GetInst().OnFinishDialog(_list[i]);
                }

                for (int i = 0; i < _infos.Count; i++)
                {
                    if (_infos[i].rewardID != 0)
                    {
                        HarvestReward(_infos[i].rewardID);
                    }
                    if (!string.IsNullOrEmpty(_infos[i].areaID))
                    {
                        PlayerStage.tileMapMng.TileArea(_infos[i].areaID);
                    }
                    if (!string.IsNullOrEmpty(_infos[i].specEvent))
                    {
                        StoryManager.GetInst().ShowStory(_infos[i].specEvent, _infos[i].specParam);
                    }
                    if (_infos[i].storyID != 0)
                    {
                        StoryManager.GetInst().AddStory(_infos[i].storyID);
                    }
                }


                // A chained dialog receives the same _complete callback, so completion runs once,
                // at the end of the chain. An id that points back to this dialog ends the chain
                // instead.
                if (nextDialogId > 0 && _dailogId != nextDialogId)
                {
                    OpenDailog(nextDialogId, _npc, _complete);
                }
                else if (_complete != null)
                {
                    _complete();
                }

                // The NPC's talk count goes up after chaining is started; click and oneclick
                // conditions read this count.
                if (_npc != null)
                {
                    _npc.npcInfo.dialogCount++;
                }
            };

            switch (info.dialogMode)
            { 
                // dialog mode uses DialogWindow. Every other mode goes to VoiceoverWindow with the
                // info and the callback as a parameter list.
                case DialogMode.dialog:
                    UIManager.Instance.OpenWindow<DialogWindow>(false).SetDailogTab(info, _npc, openComplete);
                    break;
                default:
                    UIManager.Instance.OpenWindowByParamList<VoiceoverWindow>(new List<object>(){info,openComplete}, false);
                    break;
            }
        }
        else
        {
            if (_complete != null)
            {
                _complete();
            }
        }
    }

    /// <summary>
    /// Returns "" when no SlaveProfitData row exists for the id.
    /// </summary>
    public static string GetCNNameBySlaveProfitType(int id)
    {
        SlaveProfitData sdata = LoaderManager.Instance.GetConfigData<SlaveProfitData>(id);
        if(sdata != null)
        {
            return sdata.name;
        }
        return "";
    }

    /// <summary>
    /// Splits on commas and makes one ItemInfo with count 1 per id. A non-numeric entry makes
    /// int.Parse throw, and null input throws on Split.
    /// </summary>
    public static List<ItemInfo> GetItemInfosByIDs(string id)
    {
        List<ItemInfo> items = new List<ItemInfo>();
        string[] sArray = id.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sArray)
        {
            ItemInfo info = ItemInfo.NewItemInfo(int.Parse(str), 1);
            items.Add(info);
        }
        return items;
    }

    /// <summary>
    /// '0' gives false and '1' to '9' give true. A non-digit character makes int.Parse throw a
    /// FormatException.
    /// </summary>
    public static bool TransferCharToBool(char c)
    {
        if (int.Parse(c.ToString()) > 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// 获取动画名字
    /// </summary>
    /// <returns>动画名字 .</returns>
    /// <param name="_spriteName">Sprite名字.</param>
    public static string GetAnimationName(string _spriteName)
    {
        // Looks the sprite up by name in the tile map's tk2d collection and returns the animation
        // name stored on its definition.
        tk2dSpriteCollectionData scd = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst;
        int id = scd.GetSpriteIdByName(_spriteName);
        return scd.spriteDefinitions[id].animationName;
    }

    /// <summary>
    /// None gives an empty name, and any unlisted quality reuses White's frame sprite.
    /// </summary>
    public static string GetSpriteNameOfFrameByItemType(ItemQualityType type)
    {
        switch (type)
        {
            case ItemQualityType.None:
                return "";
            case ItemQualityType.White:
                return "dk0001";
            case ItemQualityType.Green:
                return "dk0002";
            case ItemQualityType.Blue:
                return "dk0003";
            case ItemQualityType.Purple:
                return "dk0004";
            case ItemQualityType.Orange:
                return "dk0005";
            default:
                return "dk0001";
        }
    }

    /// <summary>
    /// Unlisted tab types fall back to the "ganTanHao" sprite.
    /// </summary>
    public static string GetSpriteNameOfPlayerTabBtn(TabType type)
    {
        switch (type)
        {
            case TabType.Player:
                return "juese1";
            case TabType.Skill:
                return "jineng1";
            case TabType.Slave:
                return "tianfu1";
            case TabType.Forge:
                return "zhizao1";
            case TabType.Story:
                return "tujian1";
            default:
                return "ganTanHao";
        }
    }

    /// <summary>
    /// The enum's integer value indexes GameUtils.qualityColor. Any value outside that array gives
    /// white.
    /// </summary>
    public static Color GetQualityColor(ItemQualityType type)
    {
        int index = (int)type;
        if (index < GameUtils.qualityColor.Length && index >= 0)
        {
            return GameUtils.qualityColor[index];
        }
        else
        {
            return Color.white;
        }
    }

    /// <summary>
    /// Thresholds are tested from high to low: 0.9 and above, 0.75 and above, 0.5 and above. Rates
    /// below 0.5 end at white.
    /// </summary>
    public static Color GetQualityColor(float _rate)
    {
        if (_rate >= 0.9f)
        {
            return new Color(255f / 255f, 181f / 255f, 69f / 255f);
        }
        else if (_rate >= 0.75f)
        {
            return new Color(113f / 255f, 47f / 255f, 226f / 255f);
        }
        else if (_rate >= 0.5f)
        {
            return new Color(53f / 255f, 138f / 255f, 1f);
        }
        else if (_rate >= 0.7f)
        {
            return Color.green;
        }
        else
        {
            return Color.white;
        }
    }

    /// <summary>
    /// Uses the same cross shape as InTargetRange, but on the actors' stored grid positions: same
    /// column within range rows, or same row within range columns.
    /// </summary>
    public static bool AttackRange(Actor oneslef, Actor _attack, int range)
    {
        if ((_attack.xPos == oneslef.xPos && Mathf.Abs(oneslef.yPos - _attack.yPos) <= range) || (_attack.yPos == oneslef.yPos && Mathf.Abs(oneslef.xPos - _attack.xPos) <= range))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Shows the text for languageID in the floating reminder window with the "remindIcon" sprite.
    /// </summary>
    public static void CreateBlackStyleReminder(int languageID)
    {
        string str = Utils.GetLanguage(languageID);
        UIManager.Instance.OpenWindow<FloatReminderWindow>(false).ShowBlackReminder(str, "remindIcon");
    }


    #region 伤害计算

    /// <summary>
    /// 伤害计算
    /// </summary>
    /// <param name="_attack">攻击者</param>
    /// <param name="_defense">敌人</param>
    /// <param name="_critical">是否暴击</param>
    /// <param name="_ratio">攻击倍率 1闪避 0.9减伤10% 1.2加伤20%（主要针对技能附带伤害）</param>
    public static DamageValue DamageCalculate(Actor _attack, Actor _defense, bool _critical, float _ratio)
    {
        // Forwards to the TallyBook overload using each actor's tallyBook.
        return DamageCalculate(_attack.tallyBook, _defense.tallyBook, _critical, _ratio);
    }

    /// <summary>
    /// Rates are in units of 1/10000. Physical damage is attack minus reduced defense, then
    /// critical, a floor of 1, the damage rate and a fixed bonus. Each element is then computed
    /// separately. _ratio only goes to the DamageValue constructor; none of the arithmetic here
    /// uses it.
    /// </summary>
    public static DamageValue DamageCalculate(TallyBook _attackBook, TallyBook _defenseBook, bool _critical, float _ratio)
    {
        DamageValue _damageValue = new DamageValue(_ratio);
        _damageValue.critical = _critical;

        int _attack = _attackBook.GetProperty(PropertyType.PhysicalAttack);
        // Disrupting lowers defense by a share and DisruptingValue subtracts a flat amount.
        // Defense 50 with Disrupting 2000 gives (int)(50*0.8) - 0 = 40, so attack 100 deals 60
        // before critical.
        int _defense = (int)(_defenseBook.GetProperty(PropertyType.PhysicalDefense) * (1f - _attackBook.GetProperty(PropertyType.Disrupting) / 10000f)) - _attackBook.GetProperty(PropertyType.DisruptingValue);

        _damageValue.physicalDamage = _attack - _defense;

        if (_critical)
        {
            // The critical multiplier is never below 1x. With CriticalDamage 5000 and no reduction
            // the rate is 15000, so 60 becomes 90.
            int criticalRate = 10000 + _attackBook.GetProperty(PropertyType.CriticalDamage) - _defenseBook.GetProperty(PropertyType.CriticalDamageSub);
            if (criticalRate < 10000)
            {
                criticalRate = 10000;
            }
            _damageValue.physicalDamage = _damageValue.physicalDamage * criticalRate / 10000;
        }

        // The floor of 1 is applied before the damage rate and the fixed bonus, which still adjust
        // the result afterwards.
        if (_damageValue.physicalDamage < 1)
        {
            _damageValue.physicalDamage = 1;
        }

        // Attack bonus minus defense reduction, around a base of 10000. With +2000 and -1000 the
        // rate is 11000, so 90 becomes 99, and then PhysicalFixDamage is added.
        int damageRate = 10000 + _attackBook.GetProperty(PropertyType.PhysicalDamageRate) - _defenseBook.GetProperty(PropertyType.PhysicalSubDamageRate);

        _damageValue.physicalDamage = _damageValue.physicalDamage * damageRate / 10000 + _attackBook.GetProperty(PropertyType.PhysicalFixDamage);

        int fireAttack = _attackBook.GetProperty(PropertyType.FireAttack);
        // Defense is reduced by the attacker's penetration rate and the result is kept between 0
        // and the attack. Fire 100 against defense 60 with 5000 penetration gives 100 - 30 = 70.
        _damageValue.fireDamage = Mathf.Clamp(fireAttack - _defenseBook.GetProperty(PropertyType.FireDefense) * (10000 - _attackBook.GetProperty(PropertyType.FireDefenseSubRate)) / 10000, 0, fireAttack);
        int fireCritical = _attackBook.GetProperty(PropertyType.FireCritical);
        // Elemental criticals roll separately against their own rate out of
        // NumberConst.TENTHOUSAND. They add CriticalDamage/10000 of the value, so 70 with 5000
        // becomes 105.
        if (fireCritical > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < fireCritical)
            {
                _damageValue.fireDamage += _damageValue.fireDamage * _attackBook.GetProperty(PropertyType.CriticalDamage) / 10000;
            }
        }
        // The defender's reduction comes last; 2000 turns 105 into 84. Thunder, poison and ice
        // below repeat the fire steps with their own properties.
        int fireRate = 10000 - _defenseBook.GetProperty(PropertyType.FireSubDamageRate);
        _damageValue.fireDamage = _damageValue.fireDamage * fireRate / 10000;


        int thunderAttack = _attackBook.GetProperty(PropertyType.ThunderAttack);
        _damageValue.thunderDamage = Mathf.Clamp(thunderAttack - _defenseBook.GetProperty(PropertyType.ThunderDefense) * (10000 - _attackBook.GetProperty(PropertyType.ThunderDefenseSubRate)) / 10000, 0, thunderAttack);
        int thunderCritical = _attackBook.GetProperty(PropertyType.ThunderCritical);
        if (thunderCritical > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < thunderCritical)
            {
                _damageValue.thunderDamage += _damageValue.thunderDamage * _attackBook.GetProperty(PropertyType.CriticalDamage) / 10000;
            }
        }
        int thunderRate = 10000 - _defenseBook.GetProperty(PropertyType.ThunderSubDamageRate);
        _damageValue.thunderDamage = _damageValue.thunderDamage * thunderRate / 10000;


        int poisonAttack = _attackBook.GetProperty(PropertyType.PoisonAttack);
        _damageValue.poisonDamage = Mathf.Clamp(poisonAttack - _defenseBook.GetProperty(PropertyType.PoisonDefense) * (10000 - _attackBook.GetProperty(PropertyType.PoisonDefenseSubRate)) / 10000, 0, poisonAttack);
        int poisonCritical = _attackBook.GetProperty(PropertyType.PoisonCritical);
        if (poisonCritical > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < poisonCritical)
            {
                _damageValue.poisonDamage += _damageValue.poisonDamage * _attackBook.GetProperty(PropertyType.CriticalDamage) / 10000;
            }
        }
        int poisonRate = 10000 - _defenseBook.GetProperty(PropertyType.PoisonSubDamageRate);
        _damageValue.poisonDamage = _damageValue.poisonDamage * poisonRate / 10000;


        int iceAttack = _attackBook.GetProperty(PropertyType.IceAttack);
        _damageValue.iceDamage = Mathf.Clamp(iceAttack - _defenseBook.GetProperty(PropertyType.IceDefense) * (10000 - _attackBook.GetProperty(PropertyType.IceDefenseSubRate)) / 10000, 0, iceAttack);
        int iceCritical = _attackBook.GetProperty(PropertyType.IceCritical);
        if (iceCritical > 0)
        {
            if (UnityEngine.Random.Range(0, NumberConst.TENTHOUSAND) < iceCritical)
            {
                _damageValue.iceDamage += _damageValue.iceDamage * _attackBook.GetProperty(PropertyType.CriticalDamage) / 10000;
            }
        }
        int iceRate = 10000 - _defenseBook.GetProperty(PropertyType.IceSubDamageRate);
        _damageValue.iceDamage = _damageValue.iceDamage * iceRate / 10000;

        // Fixed damage is copied unchanged from the attacker and ignores every defense.
        _damageValue.fixedDamage = _attackBook.GetProperty(PropertyType.FixedDamage);

        return _damageValue;
    }

    #endregion


    /// <summary>
    /// Places _curWidget below lastWidget so that the gap between their NGUI bounds is _space. Both
    /// transforms must share a parent for their localPositions to be comparable.
    /// </summary>
    public static void SortWidget(Transform lastWidget,Transform _curWidget,float _space  =10)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(lastWidget);
        Bounds bounds1 = NGUIMath.CalculateRelativeWidgetBounds(_curWidget);

        // offY is where the current widget's bounds centre must sit: half of both heights below
        // the last widget's bounds centre.
        var offY = lastWidget.localPosition.y + bounds.center.y - (bounds.size.y + bounds1.size.y) / 2;

         var _pos = _curWidget.localPosition;
        // For a last widget at y 0 with height 40 and a current widget with height 20, both with
        // centred bounds, offY is -30 and the current y becomes -40, leaving 10 between them.
        _pos.y = offY - bounds1.center.y-_space;
        _curWidget.localPosition = _pos;
    }

    /// <summary>
    /// Maps a direction to its unit grid step, with Forward as +y and Right as +x. Any other value
    /// gives zero.
    /// </summary>
    public static Vector2 Direction(MoveDirection _mobdirection)
    {
        switch (_mobdirection)
        {
            case MoveDirection.Forward:
                return new Vector2(0, 1);
            case MoveDirection.Backward:
                return new Vector2(0, -1);
            case MoveDirection.Left:
                return new Vector2(-1, 0);
            case MoveDirection.Right:
                return new Vector2(1, 0);
        }
        return Vector2.zero;
    }

    //方向判断
    public static Vector2[] dirPoint = new Vector2[] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
    /// <summary>
    /// Diagonal steps in clockwise order from (1,1). dirPoint above lists the straight steps
    /// clockwise from (0,1).
    /// </summary>
    public static Vector2[] obliquePoint = new Vector2[] { new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 1) };

    /// <summary>
    /// The same straight steps as dirPoint, split into separate x and y tables with matching
    /// indices.
    /// </summary>
    public static int[] dirPointX = new int[] { 0, 1, 0, -1 };
    public static int[] dirPointY = new int[] { 1, 0, -1, 0 };

 
    /// <summary>
    /// propertyID holds "id:rate" entries separated by commas. Each entry adds one Property pack
    /// per attribute of that PropertyData, and skillPointValue "value:rate" adds a SkillPoint pack
    /// when its value is above 0.
    /// </summary>
    public static List<LotteryRewardPack> GetLotteryRewardPacks(LotteryData data)
    {
        List<LotteryRewardPack> _rewards = new List<LotteryRewardPack>();
        LotteryRewardPack rp = new LotteryRewardPack();
        if (data.propertyID != "")
        {
            string[] array = data.propertyID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in array)
            {
                // Each entry must have both parts; a missing rate makes _parts[1] throw.
                string[] _parts = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                int _id = int.Parse(_parts[0]);
                PropertyData pd = LoaderManager.Instance.GetConfigData<PropertyData>(_id);
                if (pd != null)
                {
                    foreach (var at in pd.attributeSet)
                    {
                        rp = new LotteryRewardPack();
                        rp.rewardType = LotteryRewardType.Property;
                        rp.propertyType = (PropertyType)at.Key;
                        // The pack's value is parsed from the same first part that was used for
                        // the config lookup.
                        rp.value = int.Parse(_parts[0]);
                        rp.rate = int.Parse(_parts[1]);
                        _rewards.Add(rp);
                    }
                }
            }
        }

        // skillPointValue must hold at least two numbers, or the indexing below throws.
        string[] strarr = data.skillPointValue.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        if (int.Parse(strarr[0]) > 0)
        {
            rp = new LotteryRewardPack();
            rp.rewardType = LotteryRewardType.SkillPoint;
            rp.value = int.Parse(strarr[0]);
            rp.rate = int.Parse(strarr[1]);
            _rewards.Add(rp);
        }
        return _rewards;
    }

    /// <summary>
    /// A null array is skipped, but every element must be non-null.
    /// </summary>
    public static void SetWidgesAlpa(UIWidget[] _ws, float _a)
    {
        if (_ws != null)
        {
            for (int i = _ws.Length - 1; i >= 0; i--)
            {
                UIWidget temp = _ws[i];
                temp.alpha = _a;
            }
        }
    }

    /// <summary>
    /// Walks the '/'-separated path one level at a time. Under a BetterScrollView, a segment ending
    /// in a digit is read as an item index instead of a child name. Any missing step returns null.
    /// </summary>
    public static Transform FindChildTrans(this Transform _t, string _path)
    {
        if (_t != null)
        {
            string[] paths = _path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Transform temp = _t;
            for (int i = 0; i < paths.Length; i++)
            {
                var wget = temp.GetComponent<BetterScrollView>();
                // Only the last one or two characters are read as the index. For example, "item12"
                // selects index 12, or index 2 at path position 0 or 1, where only one digit is
                // used.
                if (wget && paths[i].Length > 0 && char.IsDigit(paths[i][paths[i].Length - 1]))
                {
                    if (i > 1 && paths[i].Length > 1 && char.IsDigit(paths[i][paths[i].Length - 2]))
                    {
                        temp = wget.GetTransByIndex(int.Parse(paths[i].Substring(paths[i].Length - 2, 2)));
                    }
                    else
                    {
                        temp = wget.GetTransByIndex(int.Parse(paths[i][paths[i].Length - 1].ToString()));
                    }
                }
                else
                {
                    temp = temp.Find(paths[i]);
                }
                if (temp == null)
                {
                    return null;
                }
            }
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Unlike the float and long parsers, bad entries are skipped instead of throwing, so "1,x,3"
    /// gives [1,3].
    /// </summary>
    public static List<int> GetIntListByComma(this string _data)
    {
        List<int> list = new List<int>();

        if (!string.IsNullOrEmpty(_data))
        {
            string[] sArray = _data.Split(defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in sArray)
            {
                int temp;
                if (int.TryParse(item, out temp))
                {
                    list.Add(temp);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Keeps the raw text of each non-empty piece, so "a,,b" gives ["a","b"] and surrounding spaces
    /// are kept.
    /// </summary>
    public static List<string> GetStringListByComma(this string _data)
    {
        List<string> list = new List<string>();

        if (!string.IsNullOrEmpty(_data))
        {
            string[] sArray = _data.Split(defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in sArray)
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// The separator goes before every item after the first, so empty items keep their places: ["",
    /// "a"] gives ",a". A null list gives "".
    /// </summary>
    public static string ToStr<T>(List<T> _list, char _c = ',')
    {
        string tempstr = "";
        if (_list != null)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (i != 0)
                {
                    tempstr += _c;
                }
                tempstr += _list[i].ToString();
            }
        }
        return tempstr;
    }

    /// <summary>
    /// Any entry that is not a valid long makes long.Parse throw; there is no skipping.
    /// </summary>
    public static List<long> GetLongListByComma(string _data)
    {
        List<long> list = new List<long>();

        if (!string.IsNullOrEmpty(_data))
        {
            string[] sArray = _data.Split(defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in sArray)
            {
                list.Add(long.Parse(item));
            }
        }

        return list;
    }

    /// <summary>
    /// 键值对（例：1,255;2,123） _splitchar1 = ';' _splitchar2 = ',' 
    /// </summary>
    public static Dictionary<int, int> GetIntDic(this string _data, char _splitchar1 = ';', char _splitchar2 = ',')
    {
        // Same format as GetStringDic, "1,255;2,123" giving {1:255, 2:123}, but non-integer parts
        // throw and a repeated key keeps its last value.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        if (!string.IsNullOrEmpty(_data))
        {
            string[] sArray = _data.Split(new char[1] { _splitchar1 }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in sArray)
            {
                string[] parts = item.Split(new char[1] { _splitchar2 }, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null)
                {
                    if (parts.Length >= 2)
                    {
                        dic[int.Parse(parts[0])] = int.Parse(parts[1]);
                    }
                }
            }
        }

        return dic;
    }

    /// <summary>
    /// Right only when the attacker's x and y are both less than or equal to the target's; every
    /// other placement gives Left.
    /// </summary>
    public static HurtText.MoveType GetHeadDir(SceneObj attacker,SceneObj hurter)
    {
        if (attacker.xPos <= hurter.xPos && attacker.yPos <= hurter.yPos)
        {
            return HurtText.MoveType.Right;
        }
        return HurtText.MoveType.Left;
    }

    /// <summary>
    /// Pads single digits, so 5 gives "05"; values of 10 and over are unchanged.
    /// </summary>
    public static string ToDoubleZeroString(int _val)
    {
        if (_val < 10)
        {
            return "0" + _val.ToString();
        }
        return _val.ToString();
    }

    /// <summary>
    /// Formats seconds as minutes:seconds without a cap on minutes, so 125 gives "02:05" and 3725
    /// gives "62:05".
    /// </summary>
    public static string GetNormalCDString(int _cd)
    {
        return ToDoubleZeroString((_cd / 60)) + ":" + ToDoubleZeroString((_cd % 60));
    }

    /// <summary>
    /// Compares squared distances to avoid a square root. For centre (0,0) and radius 1.5, the cell
    /// (1,1) at distance squared 2 is inside the limit of 2.25.
    /// </summary>
    public static bool InCircle(int xPos, int yPos, int x, int y, float radius)
    {
        return (x - xPos) * (x - xPos) + (y - yPos) * (y - yPos) <= radius * radius;
    }

    /// <summary>
    /// 得到相反的朝向
    /// </summary>
    public static MoveDirection GetOppositeDir(MoveDirection _dir)
    {
        // Swaps Forward with Backward and Left with Right. Any other value is returned as is.
        switch (_dir)
        {
            case MoveDirection.Backward:
                return MoveDirection.Forward;
            case MoveDirection.Forward:
                return MoveDirection.Backward;
            case MoveDirection.Left:
                return MoveDirection.Right;
            case MoveDirection.Right:
                return MoveDirection.Left;
        }
        return _dir;
    }

    /// <returns>The direction euler.</returns>
    /// <param name="_direction">Move direction.</param>
    public static Vector3 MoveDirectionEuler(MoveDirection _direction)
    {
        // Yaw steps by 90 degrees from 45, with pitch -22.5 or 22.5. Left, and any unlisted value,
        // take the final 315 yaw.
        switch (_direction)
        {
            case MoveDirection.Forward:
                return new Vector3(-22.5f, 45f, 0);
            case MoveDirection.Right:
                return new Vector3(22.5f, 135f, 0);
            case MoveDirection.Backward:
                return new Vector3(22.5f, 225f, 0);
        }

        return new Vector3(-22.5f, 315f, 0);
    }

    /// <summary>
    /// Manhattan distance. Note the argument order: both x values come first, then both y values.
    /// (0,3,0,4) gives 7.
    /// </summary>
    public static int GetCoordinateDistance(int _x1, int _x2, int _y1, int _y2)
    {
        int x = _x1 - _x2;
        if (x < 0)
        {
            x = -x;
        }
        int y = _y1 - _y2;
        if (y < 0)
        {
            y = -y;
        }
        return x + y;
    }

    /// <summary>
    /// Returns the smaller of the two axis gaps, so (0,3,0,4) gives 3.
    /// </summary>
    public static int GetRangeDistance(int _x1, int _x2, int _y1, int _y2)
    {
        int x = _x1 - _x2;
        if (x < 0)
        {
            x = -x;
        }
        int y = _y1 - _y2;
        if (y < 0)
        {
            y = -y;
        }
        return Mathf.Min(x, y);
    }

    /// <summary>
    /// Packs x into the bits above 16 and adds y, so (3,5) gives 3*65536 + 5 = 196613.
    /// </summary>
    public static int GetCoordinateXY(int _x, int _y)
    {
        return (_x << 16) + _y;
    }

    /// <summary>
    /// Always returns false; no device check is made.
    /// </summary>
    public static bool IsLowDevice()
    {
        return false;
    }
}
