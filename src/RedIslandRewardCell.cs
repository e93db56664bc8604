/*
 * Shows one weekly steel island reward tier: a rank text chosen by reward type, plus the item name
 * with count and its icon for non-equipment items.
 */
using UnityEngine;
using UnityEngine.UI;
public class RedIslandRewardCell : MonoBehaviour 
{
	public Text rank;
	public Text title;
	public Image icon;

	public void OnVisible(SteelIslandWeekRewardElement element)
	{
		// Any nonzero Type uses the second translation string; in both cases Step is the first
		// format argument.
		if (element.Type == 0)//alone
			rank.text = string.Format(Translation.GetStr(4186), element.Step);
		else
			rank.text = string.Format(Translation.GetStr(2332), element.Step);

		// Only non-equipment items get title and icon; equipment clears the recycled cell's
		// previous contents.
		if (!EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[element.itemID].EquipId))
		{
			// Shows the translated item name followed by the count, so an itemCount of 3 gives
			// "Name x 3".
			title.text = string.Format("{0} x {1}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[element.itemID].ItemNameID), element.itemCount);
			icon.sprite = EpicTales.s_Instance.getItemIcon(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[element.itemID].ItemIcon);
		}
		else
		{
			title.text = string.Empty;
			icon.sprite = null;
		}
	}
}
