/// <summary>
/// Item type whose initialisation does only what the base ItemInfo does.
/// </summary>
public class InstructionItemInfo : ItemInfo
{
    protected override void OnInit(int? _quality)
    {
        base.OnInit(_quality);
    }
}
