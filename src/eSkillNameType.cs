/// <summary>
/// Skill slots of a hero, as indices into ProtoDataMgr.skillOpenLevel.
/// </summary>
public enum eSkillNameType
{
    SPECIALSKILL2 = 3,
}
