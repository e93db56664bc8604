/*
 * Serializable data for one make-item cell: index, level, spell element, alpha, target vnum and an
 * event flag.
 */
using UnityEngine;

[System.Serializable]
public class MakeItemCellInfo
{
	public int mi_Index;
	public int mi_Level;
	public ProductionSpellElement m_ProductionSpellElement;

	public float mf_Alpha;
	
	public int mi_MakeVnum;
	public bool mb_EventTrigger;
	public int mi_ItemSelectIndex; //0,1,2
}
