/*
 * ElectricityPath links two scene objects with no direction, so Equals counts two paths as equal
 * when their endpoints match in either order.
 */
using UnityEngine;

public struct ElectricityPath
{
    public SceneObj start;
    public SceneObj end;

    public override bool Equals(object obj)
    {
        ElectricityPath other = (ElectricityPath)obj;
        if(start == other.start && end == other.end)
        {
            return true;
        }

        if (end == other.start && start == other.end)
        {
            return true;
        }

        return false;
    }
}
