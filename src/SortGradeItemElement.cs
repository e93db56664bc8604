using System.Collections.Generic;

/// <summary>
/// Order of item rows: highest item grade first, then by item id.
/// </summary>
public class SortGradeItemElement : IComparer<ItemElement>
{
    public int Compare(ItemElement x, ItemElement y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x == null) return 1;
        if (y == null) return -1;

        int result = y.ItemGrade.CompareTo(x.ItemGrade);
        if (result != 0) return result;
        return x.ItemId.CompareTo(y.ItemId);
    }
}
