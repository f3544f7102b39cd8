/*
 * Holds integer grid coordinates or a direction in two mutable fields; zero builds a new instance
 * on every read.
 */
namespace DraviLix
{
    /// <summary>
    /// 格子坐标/方向向量
    /// </summary>
    public class Point
    {
        public int x;
        public int y;

        public static Point zero
        {
            get { return new Point(0, 0); }
        }

        public Point(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
    }
}
