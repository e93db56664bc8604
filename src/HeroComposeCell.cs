/*
 * Draws one hero slot in the hero compose list and decides whether tapping it may select that
 * hero. Click runs a chain of checks, and the first one that matches shows a notice and stops. A
 * hero in a stage party asks for confirmation first; only after that is the hero passed to the
 * compose popup's SelectHero.
 */
using UnityEngine;


public class HeroComposeCell : MonoBehaviour
{
	public int mi_Index;
	public HeroSlotInfo m_HeroSlotInfo;
	public GameObject mg_Select;			// 선택되었을 때 보여지는 테두리 표시

	private BaseObj m_BaseObj;
	private bool mb_IsSelect;

	public void OnVisible(HeroComposeCellInfo info)
	{
		mi_Index 		= info.mi_Index;
		m_BaseObj 		= info.m_BaseObj;
		mb_IsSelect 	= info.mb_Select;

		SettingCell();
	}

	void SettingCell()
	{
		mg_Select.SetActive(mb_IsSelect);

		m_HeroSlotInfo.SettingHero(m_BaseObj);
	}

	public void Click()
	{
		// A cell that is already selected ignores taps.
		if(mg_Select.activeSelf)
			return;

		// The hero used as the lord icon cannot be chosen.
		if(EpicTales.s_Instance.m_iLordIcon == m_BaseObj.m_iVnum)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(574));
			return;
		}
		
		// The keys are copied to a list so the dictionary can be walked by index; a hero working
		// in town production is refused.
		var ticksList = new System.Collections.Generic.List<int>(EpicTales.s_Instance.townProductionDic.Keys);
		for(int i=0; i<ticksList.Count; i++ )
		{
			if(EpicTales.s_Instance.townProductionDic[ticksList[i]].HeroID == m_BaseObj.m_iVnum)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(579));
				return;
			}
		}

		// Training slots are read by index from 0 to Count-1, and empty slots are skipped; a hero
		// in training is refused.
		for(int i = 0; i < EpicTales.s_Instance.trainingProductionDic.Count; i++)
		{
			ProductionTraining training = EpicTales.s_Instance.trainingProductionDic[i];
			if(training == null)
				continue;

			if(training.HeroID == m_BaseObj.m_iVnum)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(580));
				return;
			}
		}

		
		eStageType result = EpicTales.s_Instance.FindStageParty(m_BaseObj.m_iVnum);
		if(result != eStageType.None)
		{
			UIManager.s_Instance.m_HeroComposePopup.ShowChoosePopup();
			UIManager.s_Instance.m_HeroComposePopup.choosePopup.SettingPopup(true, Translation.GetStr(573), Translation.GetStr(4393), Translation.GetStr(10125), (bool bOk) => 
			{
				// Cancel does nothing; the hero is selected only after OK.
				if(bOk)
				{
					UIManager.s_Instance.m_HeroComposePopup.choosePopup.HidePopup();
					SetHeroComposeSetting();
				}
			});
		}
		else
		{
			SetHeroComposeSetting();
		}

	}

	private void SetHeroComposeSetting()
	{
		UIManager.s_Instance.m_HeroComposePopup.SelectHero(m_BaseObj);
	}
}
public class HeroComposeCellInfo
{
	public int 			mi_Index;
	public BaseObj		m_BaseObj;
	public bool			mb_Select;
}
