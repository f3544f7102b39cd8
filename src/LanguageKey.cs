/// <summary>
/// Text ids (GameLanguageData rows) of the property names that Utils.GetPropertyCnName shows.
/// </summary>
public enum LanguageKey
{
    playerlevel = 1154,
    Money = 1155,
    suonimi = 1156,
    experience = 1157,
    emptyhealthvalue = 1158,
    sceneblock = 1159,
    slaveworker = 1160,
    AbilityPoints = 1161,
    none = 1162,
}
