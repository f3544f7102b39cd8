// Stand-in for 2D Toolkit (tk2d): tk2dSpriteDefinition, one sprite of a collection, with the scene fields the game added to it.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name = "";
    // [0] centre, [1] size, in sprite space.
    public Vector3[] boundsData = new Vector3[2];
    public Vector3[] untrimmedBoundsData = new Vector3[2];
    public Vector3[] positions = new Vector3[0];
    public Vector3[] normals = new Vector3[0];
    public Vector2[] uvs = new Vector2[0];
    public Vector2[] normalizedUvs = new Vector2[0];
    public int[] indices = new int[0];
    public Material material;
    public Vector3 scale = Vector3.one;
    // Where things put on this sprite sit (a rider, an effect), in sprite space.
    public Vector3 putPoint;

    // Game data kept on each sprite.
    public SceneObjType sceneObjType;
    public bool canWalkable = true;
    public List<int> dontcanwalkable = new List<int>();
    public bool canbreak;
    public BreakType breakType;
    public EntranceDirection entranceDirenction;
    public string effectPath = "";
    public string fbxGUIID = "";
    public tk2dSpriteAnimation animation;
    public int clipId;
    public string animationName = "";
    public tk2dSpriteCollectionData replaceSpriteCollection;
    public int replaceSpriteId;
    public string replaceSpriteCollectionName = "";
    public List<ReplaceSprite> replaceSprites = new List<ReplaceSprite>();
    public List<tk2dAttchSprite> frontSprite = new List<tk2dAttchSprite>();
    public bool metafile;

    public ReplaceSprite GetReplaceSprite(TileBehaviorType type)
    {
        return replaceSprites.Find(r => r.tileBehaviorType == type);
    }

    public Bounds GetBounds()
    {
        return new Bounds(boundsData[0], boundsData[1]);
    }

    public Bounds GetUntrimmedBounds()
    {
        return new Bounds(untrimmedBoundsData[0], untrimmedBoundsData[1]);
    }
}
