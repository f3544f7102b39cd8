// Stand-in for 2D Toolkit (tk2d): tk2dSpriteCollection, the editor-side collection that the game's collection records point at, and tk2dSpriteCollectionDefinition's settings enums.
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
}

public class tk2dSpriteCollectionDefinition
{
    public enum Anchor { MiddleCenter }
    public enum Pad { Default }
    public enum ColliderType { UserDefined }
}
