/*
 * One cell of the Soul Tower hero grid, filled from a SoulTowerCellInfo each time the scroller
 * shows it. OnVisible uses the cell style to show either a hero card or a header tab. Have, Avatar
 * and NotHave cards are filled by SettingCell, which stores the BaseObj and then calls
 * GetHeroCheck. GetHeroCheck sets mb_isHave from the hero's grade and soul stones. Click reads
 * that flag: a hero that counts as owned goes to the hero select canvas, any other hero opens the
 * summon popup with the stored BaseObj.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoulTowerHeroCell : MonoBehaviour 
{
	public int mi_ListIndex;
	public Text mt_Title;
	public Text mt_HeroName;
	public Text mt_HeroTitle;
    public GameObject mg_HeroLevel;
    public UIImageFont mt_HeroLevel;
	public Image mi_Race;

	public Image mi_Grade;
    public Image mi_Rank;
    public GameObject mg_LeaderIcon;
    public GameObject mg_PartyState;
    public GameObject mg_Seed;
    public Text mt_SeedCount;
    public Image mi_BattleType;
    public Image mi_HeroIcon;
	public Image mi_Frame;

	public Transform mt_Info;
	public GameObject mg_NotifyIcon;

    public GameObject mg_NotHaveTab;
	public GameObject mg_BaseInfo;

	private bool mb_isHave;
	private BaseObj m_BaseObj;
    

    /// <summary>
    /// Both panels are switched off first, so a reused cell shows only the panel that matches its
    /// current style.
    /// </summary>
    public void OnVisible(SoulTowerCellInfo info)
    {
		mi_ListIndex = info.mi_Index;
        mg_NotHaveTab.SetActive(false);
        mg_BaseInfo.SetActive(false);
        Vector3 noHave_pos = mg_NotHaveTab.transform.localPosition;
        int row = 1;
        if (info.mi_Index + 1 > 5)
        {
            row += (info.mi_Index / 5);
        }
        float row_up = 15.5f * ((float)EpicTales.s_Instance.mlst_BaseObj.Count / (float)info.mi_MaxIndex);
        row_up += row_up / 5f;
        switch (info.m_CellStyle)
        {
            case HeroPlaceHeroSelectCell_E.Have:
                mg_BaseInfo.SetActive(true);
                // SettingCell runs before the first-select check because GetHeroCheck, called
                // inside it, sets the mb_isHave value that check reads.
                SettingCell(info);
                SelectCell(info.mb_isSelect);
                // The first cell of a freshly filtered list clicks itself when it counts as owned,
                // so a hero is selected without user input. SelectHero in the menu clears the flag
                // again.
                if (info.mb_FirstSelect)
                {
                    if (mb_isHave)
                    {
                        Click();
                    }
                }
                break;
            case HeroPlaceHeroSelectCell_E.Avatar:
                mg_BaseInfo.SetActive(true);
                SelectCell(info.mb_isSelect);
                SettingCell(info);
                break;
            case HeroPlaceHeroSelectCell_E.NotHave:
                mg_BaseInfo.SetActive(true);
                SelectCell(info.mb_isSelect);
                SettingCell(info);
                break;
            // Tab rows are headers only: mb_isHave is cleared and a click does nothing, and
            // m_BaseObj keeps whatever an earlier use left.
            case HeroPlaceHeroSelectCell_E.NoHaveTab:
                mg_NotHaveTab.SetActive(true);
                mb_isHave = false;
                mt_Title.text = EpicTale.Translation.GetStr(188);
                break;
            case HeroPlaceHeroSelectCell_E.NoWakeUpTab:
                mg_NotHaveTab.SetActive(true);
                mb_isHave = false;
                mt_Title.text = EpicTale.Translation.GetStr(189);
                break;
            case HeroPlaceHeroSelectCell_E.WakeUpTab:
                mg_NotHaveTab.SetActive(true);
                mb_isHave = false;
                mt_Title.text = EpicTale.Translation.GetStr(190);
                break;

            // Hide shows neither panel. Because mg_BaseInfo stays off, Click ignores this cell.
            case HeroPlaceHeroSelectCell_E.Hide:
                mb_isHave = false;
                break;
        }

    }

    /// <summary>
    /// Needs info.m_BaseObj to be non-null, since its hero element and fields are read straight
    /// away.
    /// </summary>
    public void SettingCell(SoulTowerCellInfo info)
    {
		m_BaseObj = info.m_BaseObj;

        mt_HeroName.text = EpicTale.Translation.GetStr(m_BaseObj.heroElement.heroNameID);
        mt_HeroTitle.text = EpicTale.Translation.GetStr(m_BaseObj.heroElement.heroTitleID);

        // The leader icon appears only when this hero's vnum equals the player's lord icon value.
        if (EpicTales.s_Instance.m_iLordIcon == m_BaseObj.m_iVnum)
            mg_LeaderIcon.SetActive(true);
        else
            mg_LeaderIcon.SetActive(false);

        mg_HeroLevel.SetActive(true);
		mi_Frame.sprite = EpicTales.s_Instance.getHeroCardFrameBG(m_BaseObj.m_eHeroRank);
        mt_HeroLevel.SetText(info.m_BaseObj.m_iHeroLevel.ToString());
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.heroElement.heroRace);
        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
        mi_BattleType.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.heroElement.heroClass);
        mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);
        mg_PartyState.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyJoinCheck(m_BaseObj.m_iVnum));
		// Grade and ownership are set after the common fields, and before the style switch below.
		GetHeroCheck();


		switch (info.m_CellStyle)
		{
			case HeroPlaceHeroSelectCell_E.Have:
				mg_NotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroAllNotify(m_BaseObj.m_iVnum));
			
				List<bool> equipupgrade = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(m_BaseObj.m_iVnum).getState(NotifyType_e.EquipUpgrade);
                break;
			case HeroPlaceHeroSelectCell_E.Avatar:
				mg_NotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroAllNotify(m_BaseObj.m_iVnum));

                // The avatar card shows soul-stone progress toward the hero's start grade instead
                // of its level. For example, 3 stones against a seed cost of 10 reads "3/10".
                HeroElement protoHeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];
                IntRankEvolutionElementDic evolutionData = EpicTales.s_Instance.GetRankEvolutionDic(protoHeroElement.heroRank);
                int NowSeed = m_BaseObj.m_iSoulStone;
                int NextSeed = evolutionData[protoHeroElement.startGrade].Seed;  

                mg_HeroLevel.SetActive(false);
                mt_SeedCount.text = string.Format("{0}/{1}", NowSeed, NextSeed);
				break;
			case HeroPlaceHeroSelectCell_E.NotHave:
				mg_NotifyIcon.SetActive(false);
                // For NotHave the icon and name are read again from the prototype keyed by
                // heroElement.heroID. This replaces the values set above.
                HeroElement protoHeroElement2 = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.heroElement.heroID];
                
                mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(protoHeroElement2.heroIcon);
                mt_HeroName.text = EpicTale.Translation.GetStr(protoHeroElement2.heroNameID);
				mg_HeroLevel.SetActive(false);
				break;
		}
       
    }

    /// <summary>
    /// Runs the ownership and grade check again on the stored m_BaseObj, so SettingCell must have
    /// run at least once.
    /// </summary>
    public void Reset()
    {
        GetHeroCheck();
    }

	/// <summary>
	/// A grade of 0 with at least one soul stone counts as owned and shows the seed badge, for
	/// example grade 0 with 4 stones. A grade of 0 with no stones counts as not owned and shows the
	/// grade icon at the prototype's start grade. Any nonzero grade counts as owned and shows the
	/// icon for that grade.
	/// </summary>
	private void GetHeroCheck()
	{
        int grade = m_BaseObj.m_iGrade;
        mg_Seed.SetActive(false);
        mi_Grade.gameObject.SetActive(false);
        if (grade == 0)
        {
            if (m_BaseObj.m_iSoulStone > 0)
            {
                mb_isHave = true;
                mg_Seed.SetActive(true);
            }
            else
            {
                mb_isHave = false;
                mi_Grade.gameObject.SetActive(true);
                HeroElement protoHeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];

                mi_Grade.sprite = EpicTales.s_Instance.getHeroRankGradeIcon(m_BaseObj.m_eHeroRank, protoHeroElement.startGrade);
            }
        }
        else
        {
            mb_isHave = true;
            mi_Grade.gameObject.SetActive(true);
            mi_Grade.sprite = EpicTales.s_Instance.getHeroRankGradeIcon(m_BaseObj.m_eHeroRank, grade);
        }
	}

	public void SelectCell(bool state)
	{
	}

	/// <summary>
	/// Clicks on tab and hidden rows are ignored because their base info panel is inactive. Heroes
	/// that do not count as owned open the summon popup. Owned heroes are passed on only when the
	/// hero select canvas exists and is active.
	/// </summary>
	public void Click()
	{
		if (!mg_BaseInfo.activeSelf)
			return;

		if (!mb_isHave)
		{
			ClickSummon();
			return;
		}
        
        if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf)
        {
            UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(mb_isHave, m_BaseObj.heroElement);
        }

	}

	/// <summary>
	/// Passes the equipment slot to the hero select canvas, together with this cell's ownership
	/// flag and hero element.
	/// </summary>
	public void ClickEquip( int EquipSlot)
	{
		UIManager.s_Instance.m_HeroSelectCanvas.SelectEquip(mb_isHave, m_BaseObj.heroElement, EquipSlot);
	}

    /// <summary>
    /// Opens the hero summon popup and fills it from this cell's BaseObj, the same as ClickSummon.
    /// </summary>
    public void ClickDoNotSummon()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroSummonPopup, false);
        UIManager.s_Instance.m_HeroSummonPopup.SettingPopup(m_BaseObj);
    }

	public void ClickSummon()
	{
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroSummonPopup, false);
        UIManager.s_Instance.m_HeroSummonPopup.SettingPopup(m_BaseObj);
	}
}
