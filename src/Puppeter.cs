using UnityEngine;

/// <summary>
/// 操作类
/// </summary>
public class Puppeter
{
    /// <summary> 角色 </summary>
    public Actor actor;

}
