/*
 * Runs one training-school slot through pick, step count and send, or shows a slot that is already
 * running. SettingPopup fills mlst_Hero with trainable heroes, writes them as a text list and
 * pre-selects the first. CompleteSelect moves to the step page, where Inc/DecTrainingStep keep
 * mi_Step between 1 and MaxStep and RefreshStep totals the time. DoTraining starts CoTraining with
 * the selected hero, mi_Step and mi_Slot. On success it copies the server's counters back and
 * refreshes the school popup. ShowSlot is a separate path that only displays progress and
 * remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// Panel of the training school for one slot: pick a hero that can still be trained, choose how
/// many training steps to queue (up to the hero's level), and start the run with
/// SendHeroTraining. For a running slot it shows the hero and the progress instead.
/// </summary>
public class TrainingDetailPopup : MonoBehaviour
{
    public HeroSlotInfo selectHeroSlot;
    public Text mt_HeroName;
    public Text mt_HeroList;
    public Text mt_TrainingStep;
    public Text mt_TrainingTime;
    public Text mt_Progress;
    public GameObject mg_SelectPage;
    public GameObject mg_StepPage;
    public ButtonSound trainingBtn;

    /// <summary>
    /// Remembered so the slot number is sent with the request.
    /// </summary>
    int mi_Slot;
    /// <summary>
    /// Index into mlst_Hero, or -1 while nothing is picked.
    /// </summary>
    int mi_SelectIdx = -1;
    int mi_Step = 1;
    /// <summary>
    /// True while a request is in flight; blocks repeated sends.
    /// </summary>
    bool mb_Send = false;
    List<BaseObj> mlst_Hero = new List<BaseObj>();

    /// <summary>
    /// Lists the owned heroes whose training count is below their level and who are not in
    /// another slot, strongest first.
    /// </summary>
    public void SettingPopup(int slot)
    {
        mi_Slot = slot;
        mi_SelectIdx = -1;
        mi_Step = 1;

        mlst_Hero.Clear();
        EpicTales.s_Instance.SortSelectHeroBaseObjList(HeroSelectSort_E.Pow);
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        for (int i = 0; i < list.Count; i++)
        {
            BaseObj bo = list[i];
            // Training plus pending points must stay below level: level 10 with 7 trained and 3
            // pending gives 10 ≥ 10 and is skipped; with 2 pending the hero stays and MaxStep is
            // 1.
            if (bo.m_iGrade <= 0 || bo.m_iTraining + bo.m_iTrainingPt >= bo.m_iHeroLevel)
                continue;
            if (IsInTraining(bo.m_iVnum))
                continue;
            mlst_Hero.Add(bo);
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < mlst_Hero.Count; i++)
        {
            // {2} is used twice, e.g. "1. Name Lv.10 (7/10)"; the bracket shows completed training
            // only, not pending points.
            sb.AppendFormat("{0}. {1} Lv.{2} ({3}/{2})", i + 1, Translation.GetStr(mlst_Hero[i].heroElement.heroNameID), mlst_Hero[i].m_iHeroLevel, mlst_Hero[i].m_iTraining);
            if (i < mlst_Hero.Count - 1)
                sb.Append('\n');
        }
        mt_HeroList.text = sb.ToString();

        mg_SelectPage.SetActive(true);
        mg_StepPage.SetActive(false);
        mt_HeroName.text = string.Empty;
        mt_Progress.text = string.Empty;
        gameObject.SetActive(true);

        // Pre-selecting row 0 lets CompleteSelect proceed without a tap.
        if (mlst_Hero.Count > 0)
            OnSelectTrainingHero(0);
    }

    /// <summary>
    /// Shows the hero and progress of a slot that is already training.
    /// </summary>
    public void ShowSlot(int slot)
    {
        mi_Slot = slot;
        ProductionTraining training = EpicTales.s_Instance.trainingProductionDic[slot];
        if (!EpicTales.s_Instance.baseObjDic.ContainsKey(training.HeroID))
            return;

        BaseObj bo = EpicTales.s_Instance.baseObjDic[training.HeroID];
        selectHeroSlot.SettingHero(bo);
        mt_HeroName.text = Translation.GetStr(bo.heroElement.heroNameID);

        TrainingSlotInfo info = new TrainingSlotInfo(slot);
        info.SetProductInfo(training);
        mt_Progress.text = string.Format("{0}/{1}", info.currentCompleteTrainingPt, info.destTrainingPoint);
        // remainTime is on the TimeManager clock, so subtracting now gives seconds left; a past
        // end shows 0.
        float left = info.remainTime - TimeManager.realtimeSinceStartup;
        mt_TrainingTime.text = EpicTales.s_Instance.RemainTimeToString2((int)Mathf.Max(0f, left));

        mg_SelectPage.SetActive(false);
        mg_StepPage.SetActive(false);
        gameObject.SetActive(true);
    }

    bool IsInTraining(int vnum)
    {
        foreach (ProductionTraining t in EpicTales.s_Instance.trainingProductionDic.Values)
        {
            // Entries with Status 2 do not hold their hero; any other status keeps the hero out of
            // the list.
            if (t != null && t.HeroID == vnum && t.Status != 2)
                return true;
        }
        return false;
    }

    public void OnSelectTrainingHero(int idx)
    {
        if (idx < 0 || idx >= mlst_Hero.Count)
            return;

        mi_SelectIdx = idx;
        BaseObj bo = mlst_Hero[idx];
        selectHeroSlot.SettingHero(bo);
        mt_HeroName.text = Translation.GetStr(bo.heroElement.heroNameID);
    }

    /// <summary>
    /// Confirms the picked hero and moves on to the step count.
    /// </summary>
    public void CompleteSelect()
    {
        if (mi_SelectIdx < 0)
            return;

        mi_Step = 1;
        mg_SelectPage.SetActive(false);
        mg_StepPage.SetActive(true);
        RefreshStep();
    }

    int MaxStep()
    {
        BaseObj bo = mlst_Hero[mi_SelectIdx];
        // Remaining room below level, at least 1: level 10, 6 trained, 1 pending gives 3.
        return Mathf.Max(1, bo.m_iHeroLevel - bo.m_iTraining - bo.m_iTrainingPt);
    }

    public void IncTrainingStep()
    {
        if (mi_SelectIdx < 0)
            return;
        if (mi_Step < MaxStep())
            mi_Step++;
        RefreshStep();
    }

    public void DecTrainingStep()
    {
        if (mi_Step > 1)
            mi_Step--;
        RefreshStep();
    }

    void RefreshStep()
    {
        BaseObj bo = mlst_Hero[mi_SelectIdx];
        var list = EpicTales.s_Instance.m_protoDataMgr.trainingList;
        float time = 0f;
        int start = bo.m_iTraining + bo.m_iTrainingPt;
        // Step i uses table entry (i - 1) / 5, clamped to the last entry: with start 4 and 3
        // steps, i = 5, 6, 7 read entries 0, 1, 1.
        for (int i = start + 1; i <= start + mi_Step; i++)
            time += list[Mathf.Clamp((i - 1) / 5, 0, list.Count - 1)].Time;

        mt_TrainingStep.text = string.Format("{0}/{1}", mi_Step, MaxStep());
        mt_TrainingTime.text = EpicTales.s_Instance.RemainTimeToString2((int)time);
    }

    public void DoTraining()
    {
        if (mb_Send || mi_SelectIdx < 0)
            return;
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        mb_Send = true;
        // The hero object is taken now, so a later pick does not change what this request sends.
        StartCoroutine(CoTraining(mlst_Hero[mi_SelectIdx], mi_Step, mi_Slot));
    }

    IEnumerator CoTraining(BaseObj bo, int step, int slot)
    {
        // Sends vnum, step count and slot; the results are two shorts and the slot's new
        // production record.
        var request = NetworkMgr.GameServer.SendOPREncrypted<short, short, SvrProductionTraining>(ProtoFunc.SendHeroTraining, bo.m_iVnum, step, slot);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            // Server values replace the local counters, which the filter in SettingPopup and
            // MaxStep read next time.
            bo.m_iTraining = request.Result1;
            bo.m_iTrainingPt = request.Result2;
            EpicTales.s_Instance.SetProductionTrainingInfo(request.Result3);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            gameObject.SetActive(false);
            if (UIManager.s_Instance.m_TrainingShcoolPopup != null)
                UIManager.s_Instance.m_TrainingShcoolPopup.SettingPopup();
        }
        else
        {
            // The return code is narrowed to sbyte for the shared error check.
            EpicTales.s_Instance.ProductionTrainingErrorCheck((sbyte)request.ReturnCode);
        }
        // Cleared after either outcome so a new send is possible.
        mb_Send = false;
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
