/*
 * Fills one hero entry of a scrolling hero list from a ProductionHeroCellInfo and routes that
 * entry's clicks. OnVisible hands the info to SettingCell, which stores the index and hero, then
 * sets the icons, the level, the grade or seed marker and the selection highlight. SettingCell and
 * Click both branch on whether UIManager's nine-unit select popup exists and is active. In that
 * popup a Golden Islands stage gets a race advantage icon and clicks toggle the supporter
 * selection. Otherwise heroes already on a rewarded town production are flagged, and clicks go to
 * the town hero selector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Data for one cell: mi_Index is the list position reported back on click, and mb_Select drives
/// the selection highlight.
/// </summary>
public class ProductionHeroCellInfo
{
	public int mi_Index;
	public BaseObj m_BaseObj;
	public bool mb_Select;
}

public class ProductionHeroCell : MonoBehaviour
{
	public Image mi_HeroIcon;
	public Image mi_Frame;
	public Image mi_BattleType;
	public Image mi_RaceIcon;
	public Image mi_RaceCheckIcon;
	public Image mi_RankIcon;
	public UIImageFont mt_Level;
	public Text mt_Grade;
	public GameObject mg_Seed;
	public GameObject mg_Dispatch;
	public GameObject mg_Select;
	
	/// <summary>
	/// Kept from the last SettingCell call so Click can report which entry was pressed.
	/// </summary>
	int mi_Index;
	
	BaseObj m_BaseObj;
	
	public void OnVisible (ProductionHeroCellInfo info)
	{	
		SettingCell(info);
	}
	
	void SettingCell (ProductionHeroCellInfo info)
	{
		mi_Index = info.mi_Index;
		
		m_BaseObj = info.m_BaseObj;
		
		mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
		mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);
		mi_BattleType.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);
		
		mt_Level.SetText(m_BaseObj.m_iHeroLevel.ToString());
		// The grade panel starts hidden. It is shown again below only when m_iGrade is above zero;
		// otherwise the seed marker is shown in its place.
		mt_Grade.transform.parent.gameObject.SetActive(false);
		
		mi_RankIcon.sprite = BundleResources.Load<Sprite>(string.Format("Texture/UI/CommonUI/HeroRank_{0}", (int)info.m_BaseObj.m_eHeroRank));
		
		mg_Seed.SetActive(false);
		if(m_BaseObj.m_iGrade > 0)
		{
			mt_Grade.transform.parent.gameObject.SetActive(true);
			mt_Grade.text = m_BaseObj.m_iGrade.ToString();
		}
		else
		{
			mg_Seed.SetActive(true);
		}
		
		mg_Select.SetActive(info.mb_Select);
		
		mg_Dispatch.SetActive(false);
		
		// Every cell shows its race icon in both modes; only the extra check icon and the dispatch
		// marker depend on the mode.
		mi_RaceIcon.gameObject.SetActive(true);
		mi_RaceIcon.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(info.m_BaseObj.m_eHeroRace);
		
		if(UIManager.s_Instance.m_NineUnitSelectPopup != null && UIManager.s_Instance.m_NineUnitSelectPopup.gameObject.activeSelf)
		{
			if(EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
			{
				// The check icon starts hidden and is turned on only for a Superiority or
				// Inferiority result, each with its own sprite from the popup.
				mi_RaceCheckIcon.gameObject.SetActive(false);
				eSuperiorityType _eSuperiorityType = UIManager.s_Instance.GetSuperiorityType(EpicTales.s_Instance.m_goldenIslandSoloRaceType, m_BaseObj.m_eHeroRace);
				if(_eSuperiorityType == eSuperiorityType.Superiority)
				{
					mi_RaceCheckIcon.gameObject.SetActive(true);
					mi_RaceCheckIcon.sprite = UIManager.s_Instance.m_NineUnitSelectPopup.superioritySprite;
				}
				else if(_eSuperiorityType == eSuperiorityType.Inferiority)
				{
					mi_RaceCheckIcon.gameObject.SetActive(true);
					mi_RaceCheckIcon.sprite = UIManager.s_Instance.m_NineUnitSelectPopup.inferioritySprite;
				}
			}
		}
		else
		{
			mi_RaceCheckIcon.gameObject.SetActive(false);
			// The keys are copied to a list so the dictionary can be walked by position. The loop
			// stops at the first production whose HeroID equals this hero's m_iVnum and whose
			// Reward is set, and shows the dispatch marker.
			List<int> _townProductionDicKeys = new List<int>(EpicTales.s_Instance.townProductionDic.Keys);
			for (int i = 0; i < _townProductionDicKeys.Count; i++)
			{
				if (EpicTales.s_Instance.townProductionDic[_townProductionDicKeys[i]].HeroID == m_BaseObj.m_iVnum)
				{
					if (EpicTales.s_Instance.townProductionDic[_townProductionDicKeys[i]].Reward)
					{
						mg_Dispatch.SetActive(true);
						break;
					}
				}
			}
		}
	}
	
	public void Click ()
	{
		if(UIManager.s_Instance.m_NineUnitSelectPopup != null && UIManager.s_Instance.m_NineUnitSelectPopup.gameObject.activeSelf)
		{
			// Clicking the entry that is already current passes -1, which clears the selection;
			// any other index selects that entry.
			if(UIManager.s_Instance.m_NineUnitSelectPopup.supporterSelectPopup.currentClickHeroIdx == mi_Index)
			{
				UIManager.s_Instance.m_NineUnitSelectPopup.supporterSelectPopup.SetCurrentClickTabIdx(-1);
			}
			else
			{
				UIManager.s_Instance.m_NineUnitSelectPopup.supporterSelectPopup.SetCurrentClickTabIdx(mi_Index);
			}
		}
		else
		{
			UIManager.s_Instance.m_TownPopup.m_HeroSelect.HeroSelect(mi_Index);
		}
	}
}
