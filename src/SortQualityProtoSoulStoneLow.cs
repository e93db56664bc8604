using System.Collections.Generic;

/// <summary>
/// Soul stone inventory order for picking stones to sell or use up: lowest quality first, then
/// grade and reinforcement, lowest first, then by slot key.
/// </summary>
public class SortQualityProtoSoulStoneLow : IComparer<ProtoSoulStone>
{
    public int Compare(ProtoSoulStone x, ProtoSoulStone y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x == null) return 1;
        if (y == null) return -1;

        int result = SortQualityProtoSoulStone.Quality(x).CompareTo(SortQualityProtoSoulStone.Quality(y));
        if (result != 0) return result;
        result = x.grade.CompareTo(y.grade);
        if (result != 0) return result;
        result = x.totalReinforce.CompareTo(y.totalReinforce);
        if (result != 0) return result;
        return x.slotKey.CompareTo(y.slotKey);
    }
}
