/// <summary>
/// Skill slots of a hero; Max is the number of slots (BaseObj.skillSlot).
/// </summary>
public enum eHeroSkillType
{
    Max = 5,
}
