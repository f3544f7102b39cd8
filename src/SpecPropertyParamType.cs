/// <summary>
/// Parameter kinds numbered implicitly, from intParam = 0 through roundParam = 4.
/// </summary>
public enum SpecPropertyParamType
{
    intParam,
    probability,
    countParam,
    rateParam,
    roundParam,
}
