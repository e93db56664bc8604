using System.Collections.Generic;

/// <summary>
/// Inventory order of item stacks: highest item grade first, then by vnum.
/// </summary>
public class SortGradeProtoItem : IComparer<ProtoItem>
{
    public int Compare(ProtoItem x, ProtoItem y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x == null) return 1;
        if (y == null) return -1;

        int xGrade = x.itemElement == null ? 0 : x.itemElement.ItemGrade;
        int yGrade = y.itemElement == null ? 0 : y.itemElement.ItemGrade;
        int result = yGrade.CompareTo(xGrade);
        if (result != 0) return result;
        return x.Vnum.CompareTo(y.Vnum);
    }
}
