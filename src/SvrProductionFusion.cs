/*
 * Holds one Id's list of integer points, reached by position through Point0..Point5. Reads on a
 * null list or past its end give 0, and writes create the list or zero-pad it. Equality and
 * hashing use Id alone.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

public class SvrProductionFusion : BaseDBInfo
{
    /// <summary>
    /// Each numbered setter appends in turn, so the list ends with six zeros: Point0 on the empty
    /// list adds index 0, Point1 adds index 1, and so on up to index 5.
    /// </summary>
    public SvrProductionFusion()
    {
        Point = new List<int>();
        Point0 = 0;
        Point1 = 0;
        Point2 = 0;
        Point3 = 0;
        Point4 = 0;
        Point5 = 0;
    }

    /// <summary>
    /// Chains to the parameterless constructor, so the six-entry list exists before Id is set.
    /// </summary>
    public SvrProductionFusion(long id) : this()
    {
        this.Id = id;
    }

    public virtual long Id
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<int> Point { get; set; }

    public virtual int Point0 { get { return GetPointData(0); } set { SetPointData(0, value); } }
    public virtual int Point1 { get { return GetPointData(1); } set { SetPointData(1, value); } }
    public virtual int Point2 { get { return GetPointData(2); } set { SetPointData(2, value); } }
    public virtual int Point3 { get { return GetPointData(3); } set { SetPointData(3, value); } }
    public virtual int Point4 { get { return GetPointData(4); } set { SetPointData(4, value); } }
    public virtual int Point5 { get { return GetPointData(5); } set { SetPointData(5, value); } }

    /// <summary>
    /// Returns 0 when Point is null or shorter than idx + 1.
    /// </summary>
    private int GetPointData(int idx)
    {
        if (Point != null && Point.Count > idx)
            return Point[idx];
        return 0;
    }

    /// <summary>
    /// When idx is at or past Count, zeros fill the gap up to idx-1 and val is appended; otherwise
    /// the element at idx is overwritten.
    /// </summary>
    private void SetPointData(int idx, int val)
    {
        if (Point == null)
            Point = new List<int>();
        if (Point.Count <= idx)
        {
            for (int i = Point.Count; i <= idx - 1; ++i)
                Point.Add(0);
            Point.Add(val);
        }
        else
            Point[idx] = val;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrProductionFusion data = (SvrProductionFusion)obj;
        if (data == null) { return false; }

        // Compares Id only, consistent with GetHashCode.
        if (Id == data.Id)
            return true;
        return false;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
