/*
 * Orders ProtoServerList entries ascending by ServerOrder for both generic and non-generic sorts.
 */
using System.Collections;

using System.Collections.Generic;

public class SortServerOrder : IComparer, IComparer<ProtoServerList>
{
    public SortServerOrder()
    {
    }

    public int Compare(ProtoServerList x, ProtoServerList y)
    {
        return x.ServerOrder.CompareTo(y.ServerOrder);
    }

    public int Compare(object x, object y)
    {
        // Any object that is not a ProtoServerList throws InvalidCastException.
        return Compare((ProtoServerList)x, (ProtoServerList)y);
    }
}
