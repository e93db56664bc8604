/// <summary>
/// Tabs of the alliance (guild) menu; the value is the index of the tab button in
/// AllianceMenu.menuButtonList. The tabs from AllianceInfo on need a guild.
/// </summary>
public enum AllianceMenuKind_E
{
    AllianceList = 0,
    CreateAlliance = 1,
    AllianceInfo = 2,
    Board = 3,
    Admin = 4,
}
