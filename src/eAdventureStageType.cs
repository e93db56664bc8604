/// <summary>
/// Adventure stage kinds by StageInfo.iBattleType, seen from the reward side: from SESTORY (the
/// hero adventure stages) on, a stage has no retry and shows its items as non-scenario rewards.
/// </summary>
public enum eAdventureStageType
{
    SESTORY = 2,
}
