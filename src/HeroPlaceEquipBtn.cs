/*
 * Drives one equipment slot button of a hero. SettingEquip decides the lock state, icon and
 * reinforcement badge from the hero's grade and the equipment, and Click opens, refreshes or
 * closes the shared hero equip menu for this slot. Slot enum values become menu indices by
 * subtracting one, and both methods handle the None slot separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPlaceEquipBtn : MonoBehaviour
{
	public eEquipSlot m_EquipSlot;
	public HeroPlaceHeroInfo m_HeroPlaceHeroInfo;
	public GameObject mg_Select;
	public GameObject mg_Lock;

	public Image mi_Icon;
	public UIImageFont mt_Reinforce;
	ProtoEquip m_ProtoEquip = null;
	BaseObj m_BaseObj = null;

	void Awake()
	{
	}

	public void SettingEquip(ProtoEquip pe, BaseObj bo)
	{
		m_ProtoEquip = pe;
		m_BaseObj = bo;
		// A grade above zero unlocks the slot. Interactable is set back to true each time because
		// an earlier call may have disabled it.
		if (bo.m_iGrade > 0)
		{
			GetComponent<ButtonSound>().interactable = true;
			this.mg_Lock.SetActive(false);

			this.mi_Icon.gameObject.SetActive(false);
			// For an empty slot the icon stays hidden and the button is disabled, except for the
			// None slot, which stays clickable.
			if (m_ProtoEquip.Vnum == 0)
			{
				if (m_EquipSlot != eEquipSlot.None)
				{
					GetComponent<ButtonSound>().interactable = false;
				}
				return;
			}

			this.mi_Icon.gameObject.SetActive(true);

			this.mi_Icon.sprite = EpicTales.s_Instance.getEquipIcon(m_ProtoEquip.equipElement.EquipIcon);

			if (this.mt_Reinforce)
				this.mt_Reinforce.gameObject.SetActive(false);

			// The badge appears only for a positive upgrade total, and every access checks that
			// mt_Reinforce is assigned.
			if (m_ProtoEquip.totalUpgrade > 0)
			{
				if (this.mt_Reinforce)
					this.mt_Reinforce.gameObject.SetActive(true);

				if (this.mt_Reinforce)
					this.mt_Reinforce.SetText(m_ProtoEquip.totalUpgrade.ToString());
			}
		}
		else
		{
			if (m_EquipSlot != eEquipSlot.None)
			{
				GetComponent<ButtonSound>().interactable = false;
			}
			this.mg_Lock.SetActive(true);

			// When the hero is locked, an equip menu left open is closed.
			if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf == true)
			{
				UIManager.s_Instance.m_HeroEquipMenu.gameObject.SetActive(false);
			}
		}
	}

	public void Click()
	{
        if (m_EquipSlot == eEquipSlot.None)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        // Clicking the slot whose menu is already open acts as a toggle and hides it; for example,
        // slot enum value 3 matches menu index 2.
        if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf == true
            && UIManager.s_Instance.m_HeroEquipMenu.getSelectEquipSlotIndex() == (int)m_EquipSlot - 1)
        {
            UIManager.s_Instance.m_HeroEquipMenu.HideMenu();
            return;
        }

		UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
		UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(m_BaseObj, (int)m_EquipSlot - 1);
	}

	public void setSelect(bool st)
	{
		mg_Select.SetActive(st);
	}
}
