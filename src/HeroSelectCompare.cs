using System.Collections.Generic;

/// <summary>
/// Base of the hero list orders of the hero select screens (HeroSelectPower and its siblings):
/// owned heroes (grade above 0) come first, then the order of the subclass's key, then the vnum
/// so that the order never depends on the list's starting order.
/// </summary>
public abstract class HeroSelectCompare : IComparer<BaseObj>
{
    public int Compare(BaseObj x, BaseObj y)
    {
        if (ReferenceEquals(x, y)) return 0;
        if (x == null) return 1;
        if (y == null) return -1;

        bool xOwned = x.m_iGrade > 0;
        bool yOwned = y.m_iGrade > 0;
        if (xOwned != yOwned)
        {
            return xOwned ? -1 : 1;
        }

        int result = CompareKey(x, y);
        if (result != 0)
        {
            return result;
        }
        return x.m_iVnum.CompareTo(y.m_iVnum);
    }

    /// <summary>
    /// Order of two heroes by the key of this sort; negative puts x first.
    /// </summary>
    protected abstract int CompareKey(BaseObj x, BaseObj y);
}
