/*
 * Packs grid cells into ints and answers walk and visibility checks against an int[x,y] grid. Each
 * packed int holds a 4-bit layer, a signed 14-bit x and a signed 14-bit y. Each grid cell value
 * combines two flag bits. BuildMap turns a row-major byte layer, such as Map.navMeshLayer loaded
 * by ReadXML, into that grid. The packed-point overloads decode x and y and then call the
 * coordinate overloads. Map also reads and edits its own byte layer directly, creating it on first
 * use, while the direction helpers turn the eight compass indices into degrees, opposite indices
 * and unit steps.
 */
namespace DraviLix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using UnityEngine;

    public class GridMap
    {
        /// <summary>
        /// Compass directions are numbered clockwise from North, so adding 4 modulo 8 gives the
        /// opposite direction and each step is 45 degrees in DirectionToDegrees.
        /// </summary>
        public static int North = 0;
        public static int NorthEast = 1;
        public static int East = 2;
        public static int SouthEast = 3;
        public static int South = 4;
        public static int SouthWest = 5;
        public static int West = 6;
        public static int NorthWest = 7;

        /// <summary>
        /// Flag bits tested on a cell value: bit 0 means visible and bit 1 means walkable.
        /// </summary>
        public static byte CHECK_VISIBLE = 0x01;
        public static byte CHECK_WALK = 0x02;

        /// <summary>
        /// The four cell states are the four combinations of the two flags. WALK_VISIBLE has both
        /// bits set and is the only value the exact-match checks accept.
        /// </summary>
        public static byte UNWALK_INVISIBLE = 0b00;
        public static byte UNWALK_VISIBLE = 0b01;
        public static byte WALK_VISIBLE = 0b11;
        public static byte WALK_INVISIBLE = 0b10;


        /// <summary>
        /// 获取格子中的坐标Y，取低14位
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static short GetY(int p)
        {
            // y lives in bits 0-13. If bit 13, the field's sign bit, is set, the high bits are
            // filled with ones so the 14-bit value reads back as negative, giving a range of -8192
            // to 8191.
            int i = p & 0x3fff;
            if ((i & 0x2000) != 0)
            {
                // Example: a stored field of 0x3fff becomes -1.
                i |= unchecked((int)0xffffc000);
            }
            return (short)i;
        }

        /// <summary>
        /// 获取格子中的坐标X，取28到14位
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static short GetX(int p)
        {
            // x lives in bits 14-27; it is shifted down and then sign-extended from bit 13 as in
            // GetY. E.g. GetPoint(0, -1, 5) stores 0x3fff in this field, and GetX returns -1.
            int i = (p & (0x3fff << 14)) >> 14;
            if ((i & 0x2000) != 0)
            {
                i |= unchecked((int)0xffffc000);
            }
            return (short)i;
        }

        /// <summary>
        /// 获取格子中的layer数据
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static short GetLayer(int p)
        {
            // The layer sits in the top four bits, 28-31.
            return (short)((p & (0xf << 28)) >> 28);
        }

        /// <summary>
        /// 通过x，y获取point数据
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int GetPoint(int layer, int x, int y)
        {
            // Only the low four bits of layer survive the shift, and x and y are masked to 14 bits
            // each, so values outside -8192..8191 wrap into that range.
            int layerPos = (layer << 28);
            int xPos = (x << 14) & (0x3fff << 14);
            int yPos = (y) & 0x3fff;
            return layerPos | xPos | yPos;
        }

        /// <summary>
        /// 获取point
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int GetPoint(int x, int y)
        {
            // Layer 0 leaves the top four bits clear.
            return GetPoint(0, x, y);
        }

        /// <summary>
        /// 获取打印二进制串
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        public static string GetBinary(int _value)
        {
            // For non-negative values Convert.ToString in base 2 gives only the needed digits, so
            // the string is padded with leading zeros up to 32.
            string _b = Convert.ToString(_value, 2);
            int _length = _b.Length;
            for (int i = 0; i < 32 - _length; i++)
            {
                _b = '0' + _b;
            }
            string r = "";
            for (int i = 0; i < 32; i++)
            {
                // A comma goes before every fourth digit except the first, so 5 prints as eight
                // groups ending in ",0101".
                r += i != 0 ? ((i % 4 == 0 ? "," : "") + _b[i]) : _b[i].ToString();
            }
            return r;
        }

        /// <summary>
        /// 获取方向的角度
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static int DirectionToDegrees(int direction)
        {
            // Each direction maps to its clockwise bearing; any value outside 0-7 falls through to
            // 0, the same result as North.
            if (direction == North) return 0;
            if (direction == NorthEast) return 45;
            if (direction == East) return 90;
            if (direction == SouthEast) return 135;
            if (direction == South) return 180;
            if (direction == SouthWest) return 225;
            if (direction == West) return 270;
            if (direction == NorthWest) return 315;
            return 0;
        }

        /// <summary>
        /// 获取反方向
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int Opposite(int s)
        {

            // Example: NorthEast (1) gives 5, SouthWest, and West (6) gives 10 % 8 = 2, East.
            return (s + 4) % 8;
        }

        /// <summary>
        /// 获取方向的向量
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static Point DirectionToVector(int direction)
        {
            // North is +y and East is +x, and diagonals move one step on both axes. Directions
            // outside 0-7 return Point.zero.
            if (direction == North) return new Point(0, 1);
            if (direction == NorthEast) return new Point(1, 1);
            if (direction == East) return new Point(1, 0);
            if (direction == SouthEast) return new Point(1, -1);
            if (direction == South) return new Point(0, -1);
            if (direction == SouthWest) return new Point(-1, -1);
            if (direction == West) return new Point(-1, 0);
            if (direction == NorthWest) return new Point(-1, 1);
            return Point.zero;
        }

        /// <summary>
        /// 增量判断
        /// </summary>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static Point Offset(Point location, int direction)
        {
            // A new Point is built so the caller's location is left unchanged, and then the
            // direction's unit step is added to it.
            Point p = new Point(location.x, location.y);
            Point d = DirectionToVector(direction);
            p.x += d.x;
            p.y += d.y;
            return p;
        }

        /// <summary>
        /// 通过坐标点判断是否可见可走
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_position"></param>
        /// <returns></returns>
        public static bool WalkableAndVisibleAt(int[,] _map, int _position) { return WalkableAndVisibleAt(_map, GetX(_position), GetY(_position)); }

        /// <summary>
        /// 通过坐标判断是否可见可走
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <returns></returns>
        public static bool WalkableAndVisibleAt(int[,] _map, int _x, int _y)
        {
            // A null map or coordinates outside the array give false instead of throwing.
            if (_map == null ||
                _x < 0 || _x >= _map.GetLength(0) ||
                _y < 0 || _y >= _map.GetLength(1))
                return false;
            // Exact match: a cell passes only when its whole value equals WALK_VISIBLE, so any
            // extra bits make it fail, unlike the single-bit test in WalkableAt.
            if(_map[_x, _y] == WALK_VISIBLE)
                return true;
            return false;
        }

        /// <summary>
        /// 通过坐标点判断是否可走
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_position"></param>
        /// <returns></returns>
        public static bool WalkableAt(int[,] _map, int _position) { return WalkableAt(_map, GetX(_position), GetY(_position)); }

        /// <summary>
        /// 通过坐标判断是否可走
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <returns></returns>
        public static bool WalkableAt(int[,] _map, int _x, int _y)
        {
            // Same null and bounds guard as WalkableAndVisibleAt.
            if (_map == null ||
                _x < 0 || _x >= _map.GetLength(0) ||
                _y < 0 || _y >= _map.GetLength(1))
                return false;
            //判断是否是可走的
            return (_map[_x, _y] & CHECK_WALK) != 0;
        }

        /// <summary>
        /// 通过坐标点判断是否可见
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_position"></param>
        /// <returns></returns>
        public static bool VisibleAt(int[,] _map, int _position) { return VisibleAt(_map, GetX(_position), GetY(_position)); }

        /// <summary>
        /// 通过坐标判断是否可见
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <returns></returns>
        public static bool VisibleAt(int[,] _map, int _x, int _y)
        {
            //判断是否是可见的
            if ((_map[_x, _y] & CHECK_VISIBLE) != 0)
                return true;
            // Reached when the visible bit is clear. This overload has no null or bounds check, so
            // callers must pass a non-null map and in-range coordinates or the array access
            // throws.
            return false;
        }

        /// <summary>
        /// 构造寻路map
        /// </summary>
        /// <param name="_map"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <returns></returns>
        public static int[,] BuildMap(byte[] _map, int _width, int _height)
        {
            // The byte layer is row-major (index y * width + x) while the result is indexed [x,
            // y]. E.g. with width 4, cell (1, 2) reads _map[9]. _map must hold at least width *
            // height bytes.
            var _route_map = new int[_width, _height];
            for (int y = 0; y < _height; ++y)
            {
                for (int x = 0; x < _width; ++x)
                {
                    _route_map[x, y] = _map[y * _width + x];
                }
            }
            return _route_map;
        }

        /// <summary>
        /// 读取xml地图
        /// </summary>
        /// <param name="_filePath"></param>
        public static Map ReadXML(string _filePath)
        {
            // XmlSerializer fills the public fields of Map, including the furniture list, from the
            // file.
            XmlSerializer _xml_serializer = new XmlSerializer(typeof(Map));
            object _object = null;
            // A missing file returns null, and read or format errors from Deserialize pass up to
            // the caller.
            if (File.Exists(_filePath))
            {
                using (StreamReader _sw = new StreamReader(_filePath))
                {
                    _object = (Map)_xml_serializer.Deserialize(_sw);
                }
                return _object as Map;
            }
            return null;
        }

    }

    /// <summary>
    /// Map settings loaded by ReadXML. navMeshLayer is the row-major byte layer that BuildMap
    /// expands and that CanWalk and SetWalk read and edit in place.
    /// </summary>
    public class Map
    {
        //地图唯一id
        public int configID;

        //地图宽度
        public int width;

        //地图高度
        public int heigth;

        //水平格子数量
        public int tileWidth;

        //垂直格子数量
        public int tileHeight;

        //开始点
        public int startPosition;

        //场景名字
        public string terrainName;

        //寻路层
        public byte[] navMeshLayer;

        //家具集合
        public List<FurnitureObj> furnitureObjs = new List<FurnitureObj>();

        /// <summary>
        /// 判断一个位置能不能走
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <returns></returns>
        public bool CanWalk(int _x, int _y)
        {
            // The cell index is row-major over width; e.g. width 10 and (3, 2) give 23.
            int _index = _y * width + _x;
            if (navMeshLayer != null && _index >= 0 && navMeshLayer.Length > _index)
            {
                // Only the exact WALK_VISIBLE byte counts as walkable.
                return navMeshLayer[_index] == GridMap.WALK_VISIBLE;
            }
            // With no layer yet, this creates width * heigth zero bytes, which makes every cell
            // UNWALK_INVISIBLE, and reports the cell as not walkable. A non-null layer with an
            // out-of-range index also returns false.
            if (navMeshLayer == null)
                navMeshLayer = new byte[width*heigth];
            return false;
        }

        /// <summary>
        /// 设置地图的寻路数据
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <param name="_walk"></param>
        public void SetWalk(int _x, int _y, bool _walk)
        {
            int _index = _y * width + _x;
            if (navMeshLayer != null && _index >= 0 && navMeshLayer.Length > _index)
            {
                // Walkable cells are stored as WALK_VISIBLE and blocked ones as UNWALK_INVISIBLE,
                // so only these two states are ever written.
                navMeshLayer[_index] = (_walk ? GridMap.WALK_VISIBLE : GridMap.UNWALK_INVISIBLE);
                return;
            }
            // Creates the layer on first use, then writes only if the index fits; otherwise the
            // call has no effect.
            if (navMeshLayer == null)
                navMeshLayer = new byte[width * heigth];
            if (_index >= 0 && navMeshLayer.Length > _index)
                navMeshLayer[_index] = (_walk ? GridMap.WALK_VISIBLE : GridMap.UNWALK_INVISIBLE);
        }
    }

    /// <summary>
    /// A furniture entry held in Map.furnitureObjs and saved and loaded together with the map
    /// through XML serialization.
    /// </summary>
    [System.Serializable]
    public class FurnitureObj
    {
        public int id;
        public int x;
        public int y;
        public int mapID;
        public string objName;
        public bool interactive;
        public FurnitureType furnitureType;
        public List<int> dontwalk = new List<int>();
        public List<FurnitureEvent> furnitureEvents = new List<FurnitureEvent>();
    }

    public class FurnitureEvent
    {

    }
}
