/// <summary>
/// Scroller row for one player in a boss raid's challenge history.
/// </summary>
public class RaidJoinUserInfoCellInfo
{
    public int idx;
    public int rank;
    public string name;
    public int level;
    public int joinNum;
    public int damage;
    /// <summary>
    /// Lord icon: a key of heroElementDic.
    /// </summary>
    public int icon;
}
