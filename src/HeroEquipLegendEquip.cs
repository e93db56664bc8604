/*
 * Shows one legendary equipment item. Setting stores the ProtoEquip and fills in its icon, name
 * and grade colour. It also shows the upgrade count out of 15 and the experience against what the
 * current grade and upgrade level require. AbilitySetting then writes the main and sub stat lines.
 * The click handlers open the reinforce popup or the legendary equipment inventory popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroEquipLegendEquip : MonoBehaviour
{
	public Text mt_GradeText;
	public Text mt_EquipName;
	public Image mi_EquipImage;
	public Text[] mt_MainStat;
	public Text mt_SubStat;

	public Text mt_Reinforce;
	public Text mt_Exp;
	public UIProgressBar m_ExpBar;

	private ProtoEquip m_ProtoEquip;

	public void Setting(ProtoEquip pe)
	{
		m_ProtoEquip = pe;
		mi_EquipImage.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);
		mt_EquipName.text = Translation.GetStr(m_ProtoEquip.equipElement.EquipNameID);
		mt_GradeText.text = EpicTales.s_Instance.getGradeText(m_ProtoEquip.equipElement.EquipGrade);
		mt_GradeText.color = EpicTales.s_Instance.getGradeColor(m_ProtoEquip.equipElement.EquipGrade);

		mt_Reinforce.text = string.Format("강화등급 {0}/{1}", m_ProtoEquip.totalUpgrade, 15);

		// The requirement table is keyed by grade and indexed by totalUpgrade. The list therefore
		// needs an entry for every upgrade level the item can reach.
		int exp = EpicTales.s_Instance.m_protoDataMgr.legendEquipUpgradeExpElementDic[m_ProtoEquip.equipElement.EquipGrade].legendEquipUpgradeExpList[m_ProtoEquip.totalUpgrade];
		mt_Exp.text = string.Format("{0}/{1}", m_ProtoEquip.equipExp, exp);
		// The bar fraction is current over required, so 30 out of 120 gives 0.25.
		m_ExpBar.Value = (float)m_ProtoEquip.equipExp / (float)exp;

		AbilitySetting();
	}

	private void AbilitySetting()
	{
		// Clears every line first, so lines beyond the filled count stay blank.
		for (int i = 0; i < mt_MainStat.Length; i++)
		{
			mt_MainStat[i].text = string.Empty;
		}

		int count = 0;
		for (int i = 0; i < m_ProtoEquip.equipElement.equipMainOption.Length; i++)
		{
			if (m_ProtoEquip.equipElement.equipMainOption[i].abilityType == Ability.NONE)
				continue;
		
			// The initial value is rounded to the nearest integer, and only the main stats wrap it
			// in red.
			mt_MainStat[count].text = string.Format("{0} <color=red>+{1}</color>",
				EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipMainOption[i].abilityType),
				Mathf.RoundToInt(m_ProtoEquip.equipElement.equipMainOption[i].abilityInitValue));

			count++;
		}

		if (m_ProtoEquip.equipElement.equipSubOption.abilityType != Ability.NONE)
		{
			mt_SubStat.text = string.Format("{0} +{1}",
				EpicTales.s_Instance.getAbility(m_ProtoEquip.equipElement.equipSubOption.abilityType),
				Mathf.RoundToInt(m_ProtoEquip.equipElement.equipSubOption.abilityInitValue));
		}
		else
		{
			mt_SubStat.text = string.Empty;
		}
	}

	public void ClickReinforce()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.LegendEquipReinforcePopup, false);
	}

	public void ClickChangeEquip()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.LegendEquipInvenPopup, false);
		// The inventory popup is set up with the vnum of the object currently selected in the hero
		// place menu.
		UIManager.s_Instance.m_LegendEquipInvenPopup.SettingPopup(UIManager.s_Instance.m_HeroPlaceMenu.GetSelectBaseObj().m_iVnum, false);
	}
}
