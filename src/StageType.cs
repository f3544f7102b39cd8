/// <summary>
/// Stages are numbered by declaration order, so default(StageType) is LaunchStage and None is 8.
/// </summary>
public enum StageType
{
    LaunchStage,
    CreateRoleStage,
    LoginStage,
    DungeonStage,
    TownStage,
    ChallengeStage,
    SecretAreaStage,
    ClimbingTowerStage,
    None,
}
