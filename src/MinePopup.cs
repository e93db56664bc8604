/*
 * Runs the mine screen: a grid of rocks that each open after three taps, a count of opens left out
 * of 5, a count of uses left out of 3, and two countdowns. SettingPopup rebuilds the view from
 * EpicTales' shared ProductionMine state. ClickRock counts taps on each rock, and OpenRock starts
 * coSendRockinItem, whose server reply updates the inventory and the mine state and then calls
 * SettingPopup again. mb_Open, mb_SendResetMine and mb_SendTestReset each guard one request so a
 * second tap cannot start a duplicate coroutine. Update polls both timers every frame through the
 * sub-canvas, which SettingPopup creates, so SettingPopup must run before Update needs it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class MinePopup : UIPopup
{
    public GameObject mg_TestResetBtn;
    public GameObject mg_SubPopupCanvasPrefab;
    private MineSubPopupCanvas m_MineSubPopupCanvas;

    #region reference
    public Image mi_HeroIcon;
    public Image mi_HeroFrame;
    public Image mi_HeroClass;
    public Image mi_HeroRace;
    public Image mi_HeroRank;
    public Text mt_HeroGrade;
    public GameObject mg_Seed;
    public Text mt_InitTime;    
    public Text mt_Count;
    public Image mi_GetHero;

    public Image[] mi_ClickCountImage;

    public RockCell[] m_RockCells;
    #endregion

    /// <summary>
    /// Counts the taps made on the current rock; it restarts at 0 when another rock is tapped and
    /// when SettingPopup runs.
    /// </summary>
    private int mi_ClickCount = 0;
    /// <summary>
    /// -1 means no rock is chosen; this value is also sent with reset requests.
    /// </summary>
    private int mi_ClickIndex = -1;
    /// <summary>
    /// Opens left, computed as 5 minus the server's open count; for example, 2 used leaves 3.
    /// </summary>
    private int mi_OpenCount = 0;
    /// <summary>
    /// Uses left, computed as 3 minus mi_UseMineCount; shown in mt_Count.
    /// </summary>
    private int mi_UseOpenCount = 0;
    private int mi_Vnum;
    private int mi_Count;
    [HideInInspector]
    public bool mb_Open = false;
    private ProductionMineElement m_ProductionMineElement;
    private ProductionMine m_ProductionMine;
    private bool mb_TimeDoOpen = false;
    private bool mb_SendResetMine = false;
    private bool mb_SendTestReset = false;
    /// <summary>
    /// Hold the latest tap effect and reward effect; HidePopup refuses to close while either
    /// reference is set.
    /// </summary>
    private GameObject mg_ClickEff = null;
    private GameObject mg_GetEff = null;


    public void HidePopup()
    {

        if (mb_Open == true)
        {
            return;
        }

        if (null != mg_ClickEff || null != mg_GetEff)
        {
            return;
        }

        // A visible summary popup is closed first, and the mine popup itself closes only on a
        // later call.
        if (null != m_MineSubPopupCanvas.m_MineAllOpenPopup && m_MineSubPopupCanvas.m_MineAllOpenPopup.gameObject.activeSelf)
        {
            m_MineSubPopupCanvas.m_MineAllOpenPopup.gameObject.SetActive(false);
            return;
        }

        m_MineSubPopupCanvas.mg_AllOpenBg.SetActive(false);

        UIManager.s_Instance.HidePopup(POPUPNAME_E.MinePopup);
    }

    private void InitProduceTimeCheck()
    {
        if (null == EpicTales.s_Instance)
        {
            return;
        }

        // The seconds left until the daily reset. At zero or below, the overlay and the reset
        // button show and the delay timer hides; the button stays hidden only when the counts are
        // exactly 3 and 5.
        float fTime = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;
        if (fTime <= 0.0f)
        {
            mt_InitTime.text = EpicTales.s_Instance.RemainTimeToString3(0);
            m_MineSubPopupCanvas.mg_AllOpenBg.SetActive(true);


            if (EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount == 3 && EpicTales.s_Instance.m_ProductionMine.mi_OpenCount == 5)
            {
                m_MineSubPopupCanvas.mg_ResetBtn.SetActive(false);
            }
            else
            {
                m_MineSubPopupCanvas.mg_ResetBtn.SetActive(true);
            }
            m_MineSubPopupCanvas.mg_Time.SetActive(false);
        }
        else
        {
            mt_InitTime.text = EpicTales.s_Instance.RemainTimeToString3((int)fTime);
        }
    }

    private void DelayProduceTimeCheck()
    {
        if (true == mb_Open)
        {
            return;
        }

        if (null == EpicTales.s_Instance)
        {
            return;
        }

        // When the counts are exactly 3 and 5, both the timer and the reset button stay hidden and
        // no countdown is drawn.
        if (EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount == 3 && EpicTales.s_Instance.m_ProductionMine.mi_OpenCount == 5)
        {
            m_MineSubPopupCanvas.mg_Time.SetActive(false);
            m_MineSubPopupCanvas.mg_ResetBtn.SetActive(false);
            return;
        }

        // The timer is turned on and, once the delay has run out, turned off again in the same
        // frame, so it ends up hidden.
        float fTime = EpicTales.s_Instance.m_ProductionMine.mf_DelayTime - TimeManager.realtimeSinceStartup;

        m_MineSubPopupCanvas.mg_Time.SetActive(true);
        if (fTime <= 0.0f)
        {
            m_MineSubPopupCanvas.mt_Time.text = EpicTales.s_Instance.RemainTimeToString3(0);

            m_MineSubPopupCanvas.mg_Time.SetActive(false);
        }
        else
        {
            m_MineSubPopupCanvas.mt_Time.text = EpicTales.s_Instance.RemainTimeToString3((int)fTime);
        }
    }


    void Update()
    {
        InitProduceTimeCheck();
        DelayProduceTimeCheck();
    }

    private void OpenRockSetting()
    {
        m_ProductionMine = EpicTales.s_Instance.m_ProductionMine;

        // All rocks are cleared first, and then only the entries with a nonzero id are drawn.
        // mlst_SlotOpen[i] maps list entry i to a rock cell index, so the list is not in grid
        // order.
        for (int i = 0; i < m_RockCells.Length; i++)
        {
            m_RockCells[i].SetItemActive(false);
        }

        for (int i = 0; i < m_ProductionMine.mlst_ItemVnum.Count; ++i)
        {
            if (m_ProductionMine.mlst_ItemVnum[i] == 0)
            {
                continue;
            }

            m_RockCells[m_ProductionMine.mlst_SlotOpen[i]].Setting(m_ProductionMine.mlst_ItemVnum[i], m_ProductionMine.mlst_ItemCount[i]);
        }
    }
    private void CreateSubPopupCanvas()
    {
        // The canvas is created once and reused; it is instantiated with no parent.
        if (null == m_MineSubPopupCanvas)
        {
            var uiPopupGameObject = (GameObject)GameObject.Instantiate(mg_SubPopupCanvasPrefab, Vector3.zero, Quaternion.identity);
            m_MineSubPopupCanvas = uiPopupGameObject.GetComponent<MineSubPopupCanvas>();
        }
    }

    public void SettingPopup()
    {
        mg_TestResetBtn.SetActive(false);

        CreateSubPopupCanvas();

        mi_ClickCount = 0;

        for (int i = 0; i < m_RockCells.Length; ++i)
        {
            m_RockCells[i].IndexSetting(i);
        }

        OpenRockSetting();

        // The mine tier comes from the lord level in bands of ten: levels 1 to 10 give 1, and
        // level 25 gives (24/10)+1 = 3.
        m_ProductionMineElement = EpicTales.s_Instance.m_protoDataMgr.productionMineElementDic[(EpicTales.s_Instance.m_iLordLevel - 1) / 10 + 1];

        mi_OpenCount = 5 - EpicTales.s_Instance.m_ProductionMine.mi_OpenCount;
        mi_UseOpenCount = 3 - EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount;


        // With no uses left, the overlay and the reset button show and the timer hides; with no
        // opens left, only the overlay shows.
        if (mi_UseOpenCount <= 0)
        {
            m_MineSubPopupCanvas.mg_AllOpenBg.SetActive(true);
            m_MineSubPopupCanvas.mg_Time.SetActive(false);
            m_MineSubPopupCanvas.mg_ResetBtn.SetActive(true);
        }
        else if (mi_OpenCount <= 0)
        {
            m_MineSubPopupCanvas.mg_AllOpenBg.gameObject.SetActive(true);
        }
        else
        {
            m_MineSubPopupCanvas.mg_AllOpenBg.gameObject.SetActive(false);
        }

        // This check runs after the branches above, so counts of exactly 3 and 5 hide the timer
        // and the reset button whatever those branches set.
        if (EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount == 3 && EpicTales.s_Instance.m_ProductionMine.mi_OpenCount == 5)
        {
            m_MineSubPopupCanvas.mg_Time.SetActive(false);
            m_MineSubPopupCanvas.mg_ResetBtn.SetActive(false);
        }

        if (3 <= EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount)
        {
            mt_Count.text = string.Format("<color=red>{0}/{1}</color>", mi_UseOpenCount, 3);
        }
        else
        {
            mt_Count.text = string.Format("{0}/{1}", mi_UseOpenCount, 3);
        }


        // The first mi_OpenCount markers are white and the rest gray; for example, 3 opens left
        // with five images gives 3 white and 2 gray.
        for (int i = 0; i < mi_ClickCountImage.Length; ++i)
        {
            if (i < mi_OpenCount)
            {
                mi_ClickCountImage[i].color = Color.white;
            }
            else
            {
                mi_ClickCountImage[i].color = Color.gray;
            }
        }

        GetHeroSetting();
        
        if (EpicTales.IsTutorial(18))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(18));
        }
    }

    private void GetHeroSetting()
    {
        int Vnum = 0;

        // Takes the first entry in the probability table whose absolute id is a hero. The signed
        // id goes to FindType, while the hero lookup uses its absolute value.
        for (int i = 0; i < m_ProductionMineElement.productionProbDataList.Count; ++i)
        {
            var	itemVnum = Math.Abs(m_ProductionMineElement.productionProbDataList[i].ItemID);
            if (EpicTales.s_Instance.IsHero(itemVnum))
            {
                Vnum = m_ProductionMineElement.productionProbDataList[i].ItemID;
                break;
            }
        }

        eItemKind productType = TYPE_COMMON.FindType(Vnum);

        var heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[Math.Abs(Vnum)];
        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(heroElement.heroIcon);
        mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(0);
        mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon(heroElement.heroClass);
        mi_HeroRace.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(heroElement.heroRace);
        mi_HeroRank.sprite = EpicTales.s_Instance.getHeroRankIcon(heroElement.heroRank);

        mt_HeroGrade.transform.parent.gameObject.SetActive(false);
        mg_Seed.SetActive(false);

        // The seed marker wins over the grade badge, and the badge shows only when startGrade is
        // above 0.
        if (productType == eItemKind.Seed)
        {
            mg_Seed.SetActive(true);
        }
        else if (heroElement.startGrade > 0)
        {
            mt_HeroGrade.transform.parent.gameObject.SetActive(true);
            mt_HeroGrade.text = heroElement.startGrade.ToString();
        }
    }

    public void ClickRock(int index)
    {
        if (true == mb_Open)
        {
            return;
        }

        // With no opens left, a notice appears and the tap is not counted.
        if (mi_OpenCount <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));

            return;
        }

        // The third tap in a row on the same rock opens it. Taps 1 and 2 raise mi_ClickCount to 1
        // and 2 and each plays an effect; on tap 3, 2+1 >= 3 calls OpenRock.
        if (mi_ClickIndex != index)
        {
            mi_ClickCount = 0;
        }

        mi_ClickIndex = index;

        if (mi_ClickCount + 1 >= 3)
        {
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(AudioBox.eUISOUND_LIST.MINE_CLICK);
            OpenRock();
        }
        else
        {
            mi_ClickCount++;
            mg_ClickEff = UIManager.s_Instance.ShowMineClickEff(m_RockCells[mi_ClickIndex].transform.position);
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(AudioBox.eUISOUND_LIST.MINE_CLICK);
        }
    }

    private void OpenRock()
    {
        // The connection is checked before mb_Open is set, so a failed check leaves the popup free
        // to close.
        if (false == NetworkMgr.IsConnected())
        {

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));

            return;
        }

        // mb_Open blocks further taps and closing until the server reply is handled.
        mb_Open = true;
        StartCoroutine("coSendRockinItem");
    }

    private void SetItem(int index)
    {
        // index is the probability-table entry that the server chose; its id and count are drawn
        // on the tapped rock.
        mi_Vnum = m_ProductionMineElement.productionProbDataList[index].ItemID;
        mi_Count = m_ProductionMineElement.productionProbDataList[index].ItemCnt;

        m_RockCells[mi_ClickIndex].Setting(mi_Vnum, mi_Count);
    }


    private IEnumerator coSendRockinItem()
    {
        // Sends the tapped rock index and gets back the reward item, the probability-table index
        // and the new mine state.
        var it = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, int, SvrProductionMine>("SendGetRockinItem", mi_ClickIndex);
        yield return it.WaitUntilDoneWithLoadingBar();

        if (it.IsSucceeded)
        {
            // The new state is applied before SettingPopup, so the counts and rocks it redraws are
            // current; SettingPopup also sets mi_ClickCount back to 0.
            EpicTales.s_Instance.AddRewardItemToInven(it.Result1);
            SetItem(it.Result2);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            EpicTales.s_Instance.SetProductionInfo(it.Result3);

            SettingPopup();

            GetItemEff(it.Result1.Vnum);

            bool TimeState = false;
            m_MineSubPopupCanvas.mg_Time.SetActive(false);

            // TimeState becomes true only when all opens are used and fewer than 3 uses are
            // counted.
            if (EpicTales.s_Instance.m_ProductionMine.mi_OpenCount >= 5)
            {
                m_MineSubPopupCanvas.mg_AllOpenBg.gameObject.SetActive(true);

                if (EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount >= 3)
                {
                    TimeState = false;
                }
                else
                {
                    TimeState = true;
                }
            }

            // AllGetItem stays true only if no slot id is 0, meaning every rock has been opened.
            bool AllGetItem = true;
            for (int i = 0; i < EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum.Count; ++i)
            {
                if (EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum[i] == 0)
                {
                    AllGetItem = false;
                }
            }

            m_MineSubPopupCanvas.mg_ResetBtn.SetActive(false);

            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(AudioBox.eUISOUND_LIST.MINE_FINISH_ROCK);

            if (AllGetItem)
            {
                // A local notification is scheduled, with 7200 as its delay argument, only when
                // more than 7200 seconds remain until the daily reset.
                if (TimeState)
                {
                    float ProduceTime = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;

                    if (ProduceTime > 7200f)
                    {
                        LanberexService.SendNotification((int)ENOTI_ID.MineCanStart, Translation.GetStr(6123), Translation.GetStr(6123), Translation.GetStr(6124), 7200);
                    }
                }

                // The summary popup opens one second after the last rock, once the reward effect
                // has had time to play.
                yield return new WaitForSeconds(1f);

                ShowAllOpenPopup();
            }

            // The reset button is hidden while the reply is handled and shown again here; the
            // timer takes TimeState.
            m_MineSubPopupCanvas.mg_ResetBtn.SetActive(true);

            m_MineSubPopupCanvas.mg_Time.SetActive(TimeState);

            // The achievements are updated only when the server reports an open count of exactly
            // 5.
            if (it.Result3.OpenCount == 5)
            {
                EpicTales.s_Instance.AchievementUpdate(AchievementConditionType.mine, 1);
                EpicTales.s_Instance.AchievementUpdate(AchievementConditionType.mine_count, 1);
            }
        }
        else if (it.ReturnCode == (int)eReturnCode.NOT_APPOSITE_SLOT)
        {

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(165));
        }
        else
        {
            // For an unexpected error the flag is cleared before the early exit; a slot notice
            // goes on to the final clear below.
            NetworkMgr.Instance.ProcessError(it);
            DBG.Log( it.ReturnCode);
            mb_Open = false;
            yield break;
        }

        mb_Open = false;
    }

    public void ShowAllOpenPopup()
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(AudioBox.eUISOUND_LIST.POPUP_OPEN);

        // The property creates the summary popup the first time it is read.
        m_MineSubPopupCanvas.MineAllOpenPopup.gameObject.SetActive(true);
        m_MineSubPopupCanvas.MineAllOpenPopup.SettingPopup();
    }

    public void ClickResetMine()
    {
        if (mb_SendResetMine)
        {
            return;
        }

        // The reset is refused on the client once mi_UseMineCount reaches 3.
        if (EpicTales.s_Instance.m_ProductionMine.mi_UseMineCount >= 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(166));

            return;
        }

        if (false == NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));

            return;
        }

        mb_SendResetMine = true;
        StartCoroutine("coSendResetMine");
    }

    private IEnumerator coSendResetMine()
    {
        var it = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMine>("SendResetMine", mi_ClickIndex);
        yield return it.WaitUntilDoneWithLoadingBar();

        if (it.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionInfo(it.Result);

            // The chosen rock is cleared so that the tap count starts fresh on the rebuilt grid.
            mi_ClickIndex = -1;
            SettingPopup();
        }
        else if (it.ReturnCode == (int)eReturnCode.NOT_APPOSITE_ROCKIN)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(166));
        }
        else if (it.ReturnCode == (int)eReturnCode.NOT_APPOSITE_SLOT)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(167));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(it);
            DBG.Log( it.ReturnCode);
            mb_SendResetMine = false;
            yield break;
        }

        mb_SendResetMine = false;
    }


    /// <summary>
    /// Works like ClickResetMine but sends no slot and has no use limit; SettingPopup always hides
    /// its button.
    /// </summary>
    public void TestReset()
    {
        if (mb_SendTestReset)
        {
            return;
        }

        if (false == NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));

            return;
        }

        mb_SendTestReset = true;
        StartCoroutine("coSendTestResetMine");
    }

    private IEnumerator coSendTestResetMine()
    {
        var it = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMine>("SendAllResetMine");
        yield return it.WaitUntilDoneWithLoadingBar();

        if (it.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionInfo(it.Result);

            mi_ClickIndex = -1;
            SettingPopup();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(it);
            DBG.Log( it.ReturnCode);
            yield break;
        }
        mb_SendTestReset = false;
    }

    private void GetItemEff(int Vnum)
    {
        // Hero rewards get their own effect. Both effects appear at the tapped rock, and the
        // reference is kept so that HidePopup waits for it.
        if (EpicTales.s_Instance.IsHero(Vnum))
        {
            mg_GetEff = UIManager.s_Instance.ShowMineGetHeroEff(m_RockCells[mi_ClickIndex].transform.position);
        }
        else
        {
            mg_GetEff = UIManager.s_Instance.ShowMineGetItemEff(m_RockCells[mi_ClickIndex].transform.position);
        }

    }
}
