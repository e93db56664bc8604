/// <summary>
/// Scroller row: one party skill description line of the hero vNum.
/// </summary>
public class PartySkillInfoCellInfo
{
    public int vNum;
    public string partySkillInfo;
}
