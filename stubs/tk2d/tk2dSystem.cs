// Stand-in for 2D Toolkit (tk2d): tk2dSystem, which loads tk2d resources by name (from Resources/tk2d/<name>).
using UnityEngine;

public class tk2dSystem
{
    public static T LoadResourceByName<T>(string name) where T : Object
    {
        return Resources.Load<T>("tk2d/" + name);
    }
}
