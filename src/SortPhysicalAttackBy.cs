/*
 * Orders entries by ascending BuffIndex; the non-generic overload casts both arguments, so other
 * types throw.
 */
using System.Collections;
using System.Collections.Generic;

public class SortPhysicalAttackBy : IComparer, IComparer<iPhysicalAttackedBy>
{
	public int Compare(iPhysicalAttackedBy x, iPhysicalAttackedBy y)
	{
		return x.BuffIndex.CompareTo(y.BuffIndex);
	}

	public int Compare(object x, object y)
	{
		return Compare((iPhysicalAttackedBy)x, (iPhysicalAttackedBy)y);
	}
}
