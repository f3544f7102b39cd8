/// <summary> 回合检查类 </summary>
public class RoundCheck
{
    /// <summary> 角色 </summary>
    protected Player player;

    /// <summary> 设置数据 </summary>
    /// <param name="_player">角色</param>
    public void SetData(Player _player)
    {
        // Must be called before Check, since subclasses read player.
        player = _player;
    }

    /// <summary> 检查 </summary>
    /// <returns>可进入回合</returns>
    public virtual bool Check()
    {
        // The base check always lets the turn go ahead.
        return true;
    }
}
