/// <summary>
/// Saved parties by the stage type they are kept under; the guild party is the boss raid party.
/// </summary>
public enum ePartyKind
{
    Guild = (int)eStageType.BossRaid,
}
