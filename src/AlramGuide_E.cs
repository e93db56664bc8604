/// <summary>
/// Kinds of main menu guide notices, in the order MainMenuBtnManager builds them. MaxCnt is the
/// number of kinds.
/// </summary>
public enum AlramGuide_E
{
    Day = 0,
    EquipReinforce = 1,
    SkillLevelUp = 2,
    LevelUp = 3,
    Training = 4,
    SoulStone = 5,
    Evolution = 6,
    WakeUp = 7,
    MaxCnt = 8,
}
