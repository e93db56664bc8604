using System.Collections.Generic;

/// <summary>
/// Soul stone inventory order: highest quality first, then grade and reinforcement, highest
/// first, then by slot key.
/// </summary>
public class SortQualityProtoSoulStone : IComparer<ProtoSoulStone>
{
    public int Compare(ProtoSoulStone x, ProtoSoulStone y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x == null) return 1;
        if (y == null) return -1;

        int result = Quality(y).CompareTo(Quality(x));
        if (result != 0) return result;
        result = y.grade.CompareTo(x.grade);
        if (result != 0) return result;
        result = y.totalReinforce.CompareTo(x.totalReinforce);
        if (result != 0) return result;
        return x.slotKey.CompareTo(y.slotKey);
    }

    /// <summary>
    /// Quality of a stone's table row; 0 when it has none.
    /// </summary>
    public static int Quality(ProtoSoulStone stone)
    {
        return stone.soulStoneElement == null ? 0 : stone.soulStoneElement.Quality;
    }
}
