/*
 * Data item for one guild mark cell; the picker sets markNum to a 1-based mark number.
 */
using UnityEngine;

public class GuildMarkCellInfo
{
	public int markNum;
}
