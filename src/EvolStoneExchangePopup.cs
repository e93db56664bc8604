/*
 * Lets the player exchange a hero's soul stones for rank evolution stones. SettingPopup loads the
 * hero by Vnum and fills the display. The Up, Down and Max buttons move the selected count between
 * 1 and the number of stones owned. ClickExchange validates the request and starts a server
 * request, which updates the hero's stone count and either refreshes or closes the popup.
 * mb_SendExchange blocks a second request while one is in flight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;
using System.Collections;

public class EvolStoneExchangePopup : UIPopup 
{
    public Image mi_HeroIcon;
    public Image mi_Frame;
    public Image mi_Class;
    public Image mi_Race;
    public Image mi_Rank;
    public Text mt_HeroName;

    public Image mi_EvolStone;

    public Image mi_EvolRank;

    public Text mt_MakeCount;

    public Text mt_EvolName;
    public Text mt_HaveEvolName;
    public Text mt_HaveCount;

    public Text mt_SeedCount;

    public GameObject mg_HelpPopup;

    private BaseObj m_BaseObj;

    private int mi_HaveSeedCount;
    private int mi_SelectSeedCount;

    /// <summary>
    /// Set just before the request starts and cleared when it ends, so repeated taps send only one
    /// request.
    /// </summary>
    private bool mb_SendExchange = false;



	public void HidePopup()
    {
        // The first press only closes the help panel if it is open.
        if (mg_HelpPopup.activeSelf == true)
        {
            mg_HelpPopup.SetActive(false);
            return;
        }
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EvolStoneExchangePopup);
    }

    public void SettingPopup(int Vnum)
    {
        mg_HelpPopup.SetActive(false);

        m_BaseObj = EpicTales.s_Instance.baseObjDic[Vnum];
       
        // The selection resets to 1 every time the popup is filled, including the refresh after a
        // successful exchange.
        mi_SelectSeedCount = 1;
        mi_HaveSeedCount = m_BaseObj.m_iSoulStone;

        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
        mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);
        mi_Class.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);
        mi_Rank.sprite = mi_EvolRank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);

        mt_HeroName.text = Translation.GetStr(m_BaseObj.heroElement.heroNameID);
        int Vnum1 = EpicTales.s_Instance.getHaveRankStoneVnum(m_BaseObj.m_eHeroRank);
        ItemElement ItemE = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[Vnum1];
        mi_EvolStone.sprite = EpicTales.s_Instance.getItemIcon(ItemE.ItemIcon);
      

        mt_EvolName.text = string.Format(Translation.GetStr(581), EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank));
        mt_HaveEvolName.text = string.Format(Translation.GetStr(582), EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank));

        mt_HaveCount.text = EpicTales.s_Instance.getHaveRankStoneCount(m_BaseObj.m_eHeroRank).ToString();
        
        mt_SeedCount.text = string.Format("+{0}/{1}", mi_SelectSeedCount, mi_HaveSeedCount);

        mt_MakeCount.text = string.Format("x{0}", mi_SelectSeedCount);

    }

    public void ClickUp()
    {
        // The upper limit is the number of soul stones read in SettingPopup.
        if (mi_SelectSeedCount < mi_HaveSeedCount)
        {
            mi_SelectSeedCount++;
            mt_SeedCount.text = string.Format("+{0}/{1}", mi_SelectSeedCount, mi_HaveSeedCount);
            
            mt_MakeCount.text = string.Format("x{0}", mi_SelectSeedCount);
        }
    }
    public void ClickDown()
    {
        // The lower limit is 1, so Down never brings the selection below one.
        if (mi_SelectSeedCount > 1)
        {
            mi_SelectSeedCount--;
            mt_SeedCount.text = string.Format("+{0}/{1}", mi_SelectSeedCount, mi_HaveSeedCount);

            mt_MakeCount.text = string.Format("x{0}", mi_SelectSeedCount);
        }
    }

    public void ClickMax()
    {
        mi_SelectSeedCount = mi_HaveSeedCount;
        mt_SeedCount.text = string.Format("+{0}/{1}", mi_SelectSeedCount, mi_HaveSeedCount);

        mt_MakeCount.text = string.Format("x{0}", mi_SelectSeedCount);
        
    }

    public void ClickHelpPopup(bool Show)
    {
        mg_HelpPopup.SetActive(Show);
    }

    public void ClickExchange()
    {
        // Ignores taps while a request is already in flight.
        if (mb_SendExchange == true)
        {
            return;
        }

        if (mi_HaveSeedCount < mi_SelectSeedCount)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
            return;
        }

        if (NetworkMgr.IsConnected() == false)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }
        mb_SendExchange = true;


        // The coroutine is started by its name string, so renaming coSendEvolStoneExchange breaks
        // this call without a compile error.
        StartCoroutine("coSendEvolStoneExchange");
    }
    private IEnumerator coSendEvolStoneExchange()
    {
        int Vnum = m_BaseObj.m_iVnum;

        // Sends the hero Vnum and the selected count. Result1 is the reward item granted, and
        // Result2 is the hero's remaining soul stone count.
        Response<SvrRewardItem, int> response = 
            NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, int>("SendEvolStoneExchange", Vnum, mi_SelectSeedCount);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded == true)
        {
            DBG.Log("Vnum : " + response.Result1.Vnum + " Count : " + response.Result1.Cnt);
            EpicTales.s_Instance.AddRewardItemToInven(response.Result1);

            // 스톤을 사용했다는 뜻이다.
            m_BaseObj.m_iSoulStone = response.Result2;

            // Refreshes the hero's stats, marks the hero as new, re-sorts the hero list and resets
            // the hero placement menu so other screens show the change.
            m_BaseObj.SetUpdateCharStat();
            // new 뜨게 하는 코드
            EpicTales.s_Instance.m_InfoNotifyData.setNotify(Vnum);

            EpicTales.s_Instance.SortNowSelectHero();
            UIManager.s_Instance.m_HeroPlaceMenu.ReSetting(-1);

            // With no stones left the popup closes. Otherwise it is filled again from the updated
            // stone count.
            if (m_BaseObj.m_iSoulStone <= 0)
            {
                mb_SendExchange = false;
                HidePopup();
            }
            else
            {                    
                SettingPopup(Vnum);
            }
        }
        else if (response.ReturnCode == 14)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(195));
        }
        else if (response.ReturnCode == 12)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(31));
        }
        else//에러처리
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
        // Cleared after every outcome so the exchange button works again.
        mb_SendExchange = false;
    }
   
}
