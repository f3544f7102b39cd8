/// <summary>
/// Plain data holding an instruction type, x and y position, scene object and item info.
/// </summary>
public class Instruct
{
    public InstructType type;
    public int xPos;
    public int yPos;
    public SceneObj curSceneObj;

    public ItemInfo itemInfo;
}
