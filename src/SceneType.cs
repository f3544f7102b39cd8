/// <summary>
/// Scene kinds numbered implicitly, from Town = 0 through ClimbingTower = 4.
/// </summary>
public enum SceneType
{
    Town,
    Combat,
    Challenge,
    SecretArea,
    ClimbingTower,
}
