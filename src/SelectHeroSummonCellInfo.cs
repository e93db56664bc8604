/*
 * Per-row data: the hero vNum, its start grade, and its position in the sorted list, which serves
 * as the selection index.
 */
using UnityEngine;

public class SelectHeroSummonCellInfo
{
	public int vNum;
	public int grade;
	public int idx;
}
