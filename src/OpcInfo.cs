using UnityEngine;

//定义个OPC类，存储OPC名称，ID和所在格子
public class OpcInfo{
    // OPC ID
    public long id;
    // OPC 名称
    public string name;
    //所在位置(grid)
    public int grid;
}
