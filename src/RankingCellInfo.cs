/// <summary>
/// Scroller row for one ranker of a ranking event.
/// </summary>
public class RankingCellInfo
{
    public int rank;
    /// <summary>
    /// Lord icon: a key of heroElementDic.
    /// </summary>
    public int iconId;
    public string name;
    public int level;
    public long point;
    public string guildName;
}
