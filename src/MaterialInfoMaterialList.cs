/*
 * Fills mi_MaterialIcon with the icons of the materials for an equipment's next upgrade step,
 * chosen from EquipUpgradeInfoList by the current totalUpgrade. ClickMaterial rebuilds the same
 * icons from the stored ProtoEquip, so Setting must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class MaterialInfoMaterialList : MonoBehaviour
{
	public Image[] mi_MaterialIcon;
	public Text[] mt_MaterialCount;

	BaseObj m_BaseObj;
	HeroElement m_HeroElement;
	ProtoEquip m_ProtoEquip;

	ItemElement m_ItemElement;

	public void Setting(ProtoEquip pe)
	{
		m_ProtoEquip = pe;
		ListSetting();
	}

	void ListSetting()
	{
		int TotalUpgrade = m_ProtoEquip.totalUpgrade;

		// At or past the last listed step there is no next upgrade, so the icons are left as they
		// were.
		if (TotalUpgrade >= m_ProtoEquip.equipElement.EquipUpgradeInfoList.Count)
		{
			return;
		}

		EquipUpgradeMaterial Info =
			m_ProtoEquip.equipElement.EquipUpgradeInfoList[TotalUpgrade];

		//1선행 재료를 태이블에서 찾자
		m_ItemElement = new ItemElement();

		for (int i = 0; i < Info.EquipUpgradeMaterialList.Count; i++)
		{
			ItemMakeInfo imi = Info.EquipUpgradeMaterialList[i];

			ItemElement ie = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[imi.materialID];

			mi_MaterialIcon[i].sprite = EpicTales.s_Instance.getItemIcon(ie.ItemIcon);
		}
	}

	public void ClickMaterial(int Index)
	{
		ListSetting();
	}
}
