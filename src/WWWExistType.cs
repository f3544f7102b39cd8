/// <summary>
/// Three modes numbered in order: NotExist = 0, AlwaysExist = 1, ExistTime = 2.
/// </summary>
public enum WWWExistType
{
    NotExist,
    AlwaysExist,
    ExistTime,
}
