/*
 * Shows details for the soul stone currently selected in the hero place menu's solidarity panel.
 * The panel reads that selection each time it is enabled: name with its reinforce level, icons,
 * grade, set affiliations, main option, and the non-zero sub-options. Because OnEnable reads the
 * selection, it must be set before this object is activated. The buttons either open the reinforce
 * popup or the unequip popup for the same stone, or close the panel. Reinforcing is refused with a
 * notice while an adventure stage check fails or once the stone reaches reinforce level 15.
 */
using UnityEngine;

using UnityEngine.UI;
public class EquipSoulStonePopup : MonoBehaviour
{
	//스프라이트
	public Image			mi_SoulStoneIcon;	
	public Image			mi_SoulStoneFrame;	
	public Image    		mi_Amulet;			
	public Text				mt_SellCount;		
	public Image			mi_Quality;			
	public Text				mt_Reinforce;		
	public Text 			mt_SoulStoneName;	
	public Text				mt_GradeText;		
	public Image[]			mi_SetIcon;			

	public Text[]			mt_SetName;         
	public Text             mt_MainOption;		
	public GameObject[] 	mt_SubOptionObj;    	
	public Text[] 			mt_SubOption;       	
	public GameObject		mg_ReinforceBtnLock;	

	/// <summary>
	/// Stone being shown, kept from OnEnable so the button handlers act on the same stone.
	/// </summary>
	ProtoSoulStone				m_ProtoSoulStone;	
	/// <summary>
	/// Proto table element for the stone's vnum, used only to choose the set icons.
	/// </summary>
	SoulStoneElement			m_SoulStoneElement;	

	void OnEnable()
	{
		// The lock overlay shows while this stage check returns false, and ClickReinforce repeats
		// the same check.
		mg_ReinforceBtnLock.SetActive(EpicTales.s_Instance.GetNormalAdventureClear(1001, 100109) == false);

		m_ProtoSoulStone = UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_SelectEquipSoulStone;
		if(m_ProtoSoulStone.totalReinforce > 0)
		{
			// A reinforced stone shows its level after the name in gold, for example "Name +3". An
			// unreinforced stone shows only the name.
			mt_SoulStoneName.text = string.Format("{0} <color=#FFC600>+{1}</color>",Translation.GetStr(m_ProtoSoulStone.soulStoneElement.SoulStoneNameID),m_ProtoSoulStone.totalReinforce);
		}
		else
		{
			mt_SoulStoneName.text = Translation.GetStr(m_ProtoSoulStone.soulStoneElement.SoulStoneNameID);
		}

		mi_SoulStoneIcon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneIcon);
		mi_SoulStoneFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);
		mi_Quality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);
		mt_SellCount.text = m_ProtoSoulStone.soulStoneElement.Sell.ToString();
		mi_Amulet.sprite = EpicTales.s_Instance.getAmuletIcon (m_ProtoSoulStone.soulStoneElement.SoulStoneSlot);
		
		mt_Reinforce.gameObject.SetActive(false);
		if(m_ProtoSoulStone.totalReinforce > 0)
		{
			mt_Reinforce.gameObject.SetActive(true);
			mt_Reinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
		}

		mt_GradeText.text = EpicTales.s_Instance.getGradeText(m_ProtoSoulStone.grade);	

		// Both set name rows are hidden first, so a row left visible by a stone shown earlier does
		// not remain for a stone without that affiliation.
		mt_SetName[0].transform.parent.gameObject.SetActive(false);	
		mt_SetName[1].transform.parent.gameObject.SetActive(false);
		if(m_ProtoSoulStone.soulStoneElement.Affiliation1 > 0)
		{
			mt_SetName[0].transform.parent.gameObject.SetActive(true);	
			mt_SetName[0].text = EpicTales.s_Instance.getAffiliation(m_ProtoSoulStone.soulStoneElement.Affiliation1);
		}
		
		if(m_ProtoSoulStone.soulStoneElement.Affiliation2 > 0)
		{
			mt_SetName[1].transform.parent.gameObject.SetActive(true);	
			mt_SetName[1].text = EpicTales.s_Instance.getAffiliation(m_ProtoSoulStone.soulStoneElement.Affiliation2);
		}

		mt_MainOption.text = m_ProtoSoulStone.GetMainOptionText();
		// The loop runs over the stone's sub-option count, so mt_SubOptionObj and mt_SubOption
		// need at least that many entries. A value of 0 hides its row instead of showing "+0".
		for(int i=0;i<m_ProtoSoulStone.subOption.Length;i++)
		{
			if(m_ProtoSoulStone.subOption[i].Value==0)
			{
				mt_SubOptionObj[i].SetActive(false);
				continue;
			}
			mt_SubOptionObj[i].SetActive(true);

			mt_SubOption[i].text = string.Format("{0} +{1}",EpicTales.s_Instance.getAbility(m_ProtoSoulStone.subOption[i].abilityType),m_ProtoSoulStone.subOption[i].Value);
		}

		// The set icons read affiliations from the table entry for the vnum, while the set names
		// above read them from the stone's own element.
		m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];
		if(m_SoulStoneElement.Affiliation1 > 0)
		{
			mi_SetIcon[0].gameObject.SetActive(true);
			mi_SetIcon[0].sprite = EpicTales.s_Instance.getSoulStoneAffiliationIcon(m_SoulStoneElement.Affiliation1);
		}
		else
		{
			mi_SetIcon[0].gameObject.SetActive(false);
		}

		if(m_SoulStoneElement.Affiliation2 > 0)
		{
			mi_SetIcon[1].gameObject.SetActive(true);
			mi_SetIcon[1].sprite = EpicTales.s_Instance.getSoulStoneAffiliationIcon(m_SoulStoneElement.Affiliation2);
		}
		else
		{
			mi_SetIcon[1].gameObject.SetActive(false);
		}
	}

	public void ClickCancel()
	{
		gameObject.SetActive(false);
	}

	public void ClickReinforce()
	{
		// Shows a notice filled with the numbers 1 and 9 and stops before the reinforce cap check.
		if (EpicTales.s_Instance.GetNormalAdventureClear(1001, 100109) == false)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);

			UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 9));
			return;
		}

		// Level 15 is the cap: at 15 or above a notice is shown and the reinforce popup does not
		// open.
		if(m_ProtoSoulStone.totalReinforce >= 15)  
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup,false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(212));
			return;
		}

		// The reinforce popup is shown before it is filled in, and this panel closes only after
		// the hand-off.
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.SoulStoneReinforcePopup,false);
		UIManager.s_Instance.m_SoulStoneReinforcePopup.SettingPopup(m_ProtoSoulStone);
		gameObject.SetActive(false);
	}

	public void ClickEquipOut()
	{
		// This panel stays open. The unequip popup receives the hero from the solidarity panel,
		// the stone's slot, and the stone itself.
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.SoulStoneEquipOutPopup, false);
		UIManager.s_Instance.m_SoulStoneEquipOutPopup.SettingPopup (
			UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_BaseObj
			, m_ProtoSoulStone.soulStoneElement.SoulStoneSlot
			, m_ProtoSoulStone);
	}

	public void ClickSell()
	{
	}
}
