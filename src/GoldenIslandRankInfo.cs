/// <summary>
/// One ranking row's data; the constructor sets only rank, so the other fields keep their defaults.
/// </summary>
public class GoldenIslandRankInfo {

    public int rank;
    public int type;
    public string name;
    public int level;
    public long score;
    public int iconNum;

    public GoldenIslandRankInfo(int _rank)
    {
        rank = _rank;
    }
}
