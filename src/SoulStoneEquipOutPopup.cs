/*
 * Shows which soul stone is about to leave a slot: its icon, frame, quality, reinforce level, gold
 * amount and slot icon. On confirm, the removal is handed to the hero place menu's solidarity view
 * and the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulStoneEquipOutPopup : UIPopup {

	public Image mi_Icon;
	public Image mi_Frame;
	public Image mi_Quality;

	public Text mt_Reinforce;
	public Text mt_NeedGoodsCount;
	public Image mi_SlotAmuletIcon;

	bool mb_SendEquipOut = false;

	BaseObj m_MonsterBaseObj;

	BaseObj m_BaseObj;

	HeroElement m_MonsterElement;
	int mi_SelectSlotIndex;

	ProtoSoulStone m_ProtoSoulStone;
	SoulStoneElement m_SoulStoneElement;


	public void HidePopup() {
		UIManager.s_Instance.HidePopup(POPUPNAME_E.SoulStoneEquipOutPopup);
	}

	public void SettingPopup(BaseObj bo, int SelectSlotIndex, ProtoSoulStone soulstone) {
		m_BaseObj = bo;
		m_ProtoSoulStone = soulstone;
		mi_SelectSlotIndex = SelectSlotIndex;

		mi_Icon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneIcon);
		mi_Frame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);
		mi_Quality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);

		//초기화
		mt_Reinforce.gameObject.SetActive(false);
		// The reinforce label stays hidden unless the total is above zero, so a previous stone's
		// value never lingers.
		if (m_ProtoSoulStone.totalReinforce > 0) {
			mt_Reinforce.gameObject.SetActive(true);
			mt_Reinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
		}

		// The amount is found by the stone's quality, then indexed by its grade. Both lookups
		// throw if the tables lack those entries.
		mt_NeedGoodsCount.text = EpicTales.s_Instance.m_protoDataMgr.soulStoneClearGoldElementDic[m_ProtoSoulStone.soulStoneElement.Quality].GoldList[m_ProtoSoulStone.grade].ToString();

		m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];

		mi_SlotAmuletIcon.sprite = EpicTales.s_Instance.getAmuletIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneSlot);

	}


	public void ClickCancel() {
		HidePopup ();
	}
	

	public void ClickSoulStoneEquipOut() {

		// The removal itself happens in the solidarity view. This popup only shows the stone and
		// confirms.
		UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().ClickSoulStoneEquipOut();
		HidePopup();
	}
}
