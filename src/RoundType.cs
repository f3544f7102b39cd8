/// <summary>
/// Two turn sides: OneselfRound = 0 is the default, and OppositeRound = 1.
/// </summary>
public enum RoundType
{
    OneselfRound,
    OppositeRound
}
