using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// The training school: one row per training slot (TrainingSlotCell). Empty slots open the hero
/// picker (detailPopup), running slots show their progress, finished slots hand the trained steps
/// to the hero, and locked slots ask to be opened.
/// </summary>
public class TrainingSchoolPopup : UIPopup
{
    public ReuseableScroller m_ReuseableScroller;
    public TrainingDetailPopup detailPopup;
    public NowTrainingComletePopup questionPopup;
    public Text mt_SlotCount;

    bool mb_Send = false;

    public void SettingPopup()
    {
        if (detailPopup != null)
            detailPopup.gameObject.SetActive(false);
        if (questionPopup != null)
            questionPopup.gameObject.SetActive(false);

        m_ReuseableScroller.Clear();
        List<int> keys = new List<int>(EpicTales.s_Instance.trainingProductionDic.Keys);
        keys.Sort();
        int openCount = 0;
        for (int i = 0; i < keys.Count; i++)
        {
            ProductionTraining training = EpicTales.s_Instance.trainingProductionDic[keys[i]];
            TrainingSlotInfo info = new TrainingSlotInfo(keys[i]);
            info.SetProductInfo(training);
            if (info.isOpen)
                openCount++;
            m_ReuseableScroller.Add(info);
        }
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);

        mt_SlotCount.text = string.Format("{0}/{1}", openCount, keys.Count);
    }

    public void ShowHeroSelectPopup(int slot)
    {
        detailPopup.SettingPopup(slot);
    }

    public void ShowTrainingDetailPopup(int slot)
    {
        detailPopup.ShowSlot(slot);
    }

    /// <summary>
    /// Asks whether to go to the hero's place menu to look at the hero in training.
    /// </summary>
    public void ShowDirectHeroQuestion(int heroVnum)
    {
        if (heroVnum <= 0 || !EpicTales.s_Instance.baseObjDic.ContainsKey(heroVnum))
            return;
        questionPopup.SettingPopup(heroVnum, GoToHero, 141);
    }

    void GoToHero(int heroVnum)
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TrainingSchoolPopup);
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
        UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = heroVnum;
        UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
        UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(heroVnum);
    }

    /// <summary>
    /// Locked slots cost gems to open (needSlotOpenGemFee); the answer is the opened slot and the
    /// gems left.
    /// </summary>
    public void ShowUnlockQuestion(int slot)
    {
        questionPopup.SettingPopup(slot, UnlockSlot, 20016);       // Open this slot for gems?
    }

    void UnlockSlot(int slot)
    {
        TrainingSlotInfo info = new TrainingSlotInfo(slot);
        if (EpicTales.s_Instance.m_iGem < info.needSlotOpenGemFee)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }
        SendSlotOperation("SendHeroTrainingSlotBuy", slot, true);
    }

    /// <summary>
    /// A gem-paid change of one slot (open it, or finish its run at once): the server answers the
    /// slot and the gems left. An opened slot rebuilds the list (and its count); a finished run
    /// refreshes the cells in place, so the cell sees its run turn done.
    /// </summary>
    void SendSlotOperation(string operation, int slot, bool rebuild)
    {
        if (!CanSend())
            return;
        mb_Send = true;
        StartCoroutine(CoSlotOperation(operation, slot, rebuild));
    }

    /// <summary>
    /// No second request while one is on its way; offline, the connection notice (99) shows instead.
    /// </summary>
    bool CanSend()
    {
        if (mb_Send)
            return false;
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return false;
        }
        return true;
    }

    IEnumerator CoSlotOperation(string operation, int slot, bool rebuild)
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionTraining, int>(operation, slot);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionTrainingInfo(request.Result1);
            EpicTales.s_Instance.m_iGem = request.Result2;
            if (rebuild)
                SettingPopup();
            else
                m_ReuseableScroller.RefreshAll();
        }
        else
        {
            EpicTales.s_Instance.ProductionTrainingErrorCheck((sbyte)request.ReturnCode);
        }
        mb_Send = false;
    }

    /// <summary>
    /// Finishing a run tells the server with a training of zero new steps on the slot; its answer
    /// carries the hero's new training count and the emptied slot.
    /// </summary>
    public void DoFinishTraining(int slot)
    {
        if (!CanSend())
            return;

        ProductionTraining training = EpicTales.s_Instance.trainingProductionDic[slot];
        if (!EpicTales.s_Instance.baseObjDic.ContainsKey(training.HeroID))
            return;

        mb_Send = true;
        StartCoroutine(CoFinishTraining(EpicTales.s_Instance.baseObjDic[training.HeroID], slot));
    }

    IEnumerator CoFinishTraining(BaseObj bo, int slot)
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<short, short, SvrProductionTraining>(ProtoFunc.SendHeroTraining, bo.m_iVnum, 0, slot);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            bo.m_iTraining = request.Result1;
            bo.m_iTrainingPt = request.Result2;
            EpicTales.s_Instance.SetProductionTrainingInfo(request.Result3);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            m_ReuseableScroller.RefreshAll();
        }
        else
        {
            EpicTales.s_Instance.ProductionTrainingErrorCheck((sbyte)request.ReturnCode);
        }
        mb_Send = false;
    }

    /// <summary>
    /// Finishing at once costs the gems of the steps still left (NowCompleteFee); the run's time
    /// is then over and the slot shows its done steps.
    /// </summary>
    public void DoCompleteNow(int slot)
    {
        TrainingSlotInfo info = new TrainingSlotInfo(slot);
        info.SetProductInfo(EpicTales.s_Instance.trainingProductionDic[slot]);
        if (EpicTales.s_Instance.m_iGem < info.NowCompleteFee)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }
        SendSlotOperation("SendHeroTrainingNow", slot, false);
    }

    /// <summary>
    /// Back closes the open panel first.
    /// </summary>
    public void HidePopup()
    {
        if (questionPopup != null && questionPopup.gameObject.activeSelf)
        {
            questionPopup.gameObject.SetActive(false);
            return;
        }
        if (detailPopup != null && detailPopup.gameObject.activeSelf)
        {
            detailPopup.gameObject.SetActive(false);
            return;
        }
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TrainingSchoolPopup);
    }
}
