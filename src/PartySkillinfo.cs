using System.Collections.Generic;

/// <summary>
/// Input for UIManager.GetCharPartySkillInfo: one hero's number, level and the level of each of
/// its skill slots, in slot order.
/// </summary>
public class PartySkillinfo
{
    public int vNum;
    public int heroLevel;
    public List<int> skillLevelList = new List<int>();
}
