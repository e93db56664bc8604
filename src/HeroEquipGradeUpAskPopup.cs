/*
 * Confirmation popup for an equipment grade-up. SettingPopup fills the before and after icons from
 * proto data and shows the gold cost. ClickOk starts reinforcement on the hero equip menu, then
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroEquipGradeUpAskPopup : UIPopup
{
	public Image mi_BeforeEquip;
	public Image mi_NextEquip;

	public Text mt_GoldText;

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroEquipGardeUpAskPopup);
	}

	public void SettingPopup(int BeforeVnum, int NextVnum, int Gold)
	{
		EquipElement beforeEquip = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[BeforeVnum];
		mi_BeforeEquip.sprite = EpicTales.s_Instance.getEquipIcon(beforeEquip.EquipIcon);

		EquipElement nextEquip = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[NextVnum];
		mi_NextEquip.sprite = EpicTales.s_Instance.getEquipIcon(nextEquip.EquipIcon);

		// The "n0" format adds group separators and drops decimals, so 12500 becomes "12,500" in a
		// comma-grouping culture.
		mt_GoldText.text = Gold.ToString("n0");
	}

	public void ClickOk()
	{
		// If the equip menu is missing or inactive, no reinforcement runs, but the popup still
		// closes.
		if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
		{
			UIManager.s_Instance.m_HeroEquipMenu.ClickReinforce();
		}

		HidePopup();
	}
}
