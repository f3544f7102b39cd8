/// <summary>
/// 值变化量配对的数据结构
/// </summary>
public struct ValueDeltaPair<TValue, TDelta>
{
    TValue value;
    TDelta delta;
    /// <summary>
    /// Stores both values as given; Delta is not derived from Value, so callers pass a consistent
    /// pair, e.g. (10, 3).
    /// </summary>
    public ValueDeltaPair(TValue _value, TDelta _delta)
    {
        value = _value;
        delta = _delta;
    }
    public TValue Value
    {
        get { return this.value; }
    }
    public TDelta Delta
    {
        get { return this.delta; }
    }
}
