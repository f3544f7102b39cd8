/// <summary>
/// 格子坐标（寻路节点）
/// </summary>
public struct XyNode
{
    public int x;
    public int y;

    public XyNode(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    // 坐标的唯一键：x 占高 16 位，y 占低 16 位
    public int hashVal
    {
        get { return (x << 16) | (y & 0xffff); }
    }
}
