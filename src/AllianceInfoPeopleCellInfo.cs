using GuildSystem;

/// <summary>
/// Scroller row for one player in a guild's member or applicant list; idx is the row's position
/// in the server's answer.
/// </summary>
public class AllianceInfoPeopleCellInfo
{
    public GuildUserInfo userInfo;
    public int idx;
}
