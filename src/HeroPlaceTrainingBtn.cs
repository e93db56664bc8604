/*
 * Drives a hero's training button by working out whether the hero has training points to spend,
 * has a training production running, can start one, or can train no further, and shows the
 * matching point count, label, button sprite and alert. SettingTrainingBtn must run first, because
 * it stores the hero and finds any production entry whose HeroID matches the hero's m_iVnum.
 * Update then calls TrainingProductionTime every frame, which repeats the production arithmetic so
 * the display moves on once the remaining time reaches zero. ClickTraining reads the resulting
 * state and point flag to open either an explanatory popup or the hero place menu's training
 * action.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroPlaceTrainingBtn : MonoBehaviour
{
    public GameObject mg_Lock = null;
    public GameObject mg_TrainingPt = null;
    public Text mt_TrainingPTCount = null;
    public Text mt_TrainingBtn = null;
    public Image mi_Btn = null;
    public Sprite[] msp_BtnImage;
    public GameObject mg_Alram = null;

    float mf_DelayTime = 0.25f;

    bool mb_Start = false;
    float mf_Frame = 0f;
    int mi_Count = 0;
    int mi_NowCount = 0;
    int mi_MaxCount = 0;
    BaseObj m_BaseObj = null;
    int mi_PtCount = 0;
    /// <summary>
    /// Set by the last SettingTrainingBtn or TrainingProductionTime call; ClickTraining reads it
    /// only when mb_HavePoint is false, to pick the popup text.
    /// </summary>
    TrainingState_E m_TrainingState;
    /// <summary>
    /// True when the shown point count is above zero; it switches ClickTraining between the popup
    /// and starting training.
    /// </summary>
    bool mb_HavePoint = false;

    /// <summary>
    /// Null when no production entry matches this hero; in that case TrainingProductionTime returns
    /// at once.
    /// </summary>
    private ProductionTraining m_ProductionTraining;

    /// <summary>
    /// Resets the point badge and alert, then rebuilds every displayed value from the hero's
    /// BaseObj fields and the shared production dictionary.
    /// </summary>
    public void SettingTrainingBtn(BaseObj bo)
    {
        m_BaseObj = bo;
        mg_TrainingPt.SetActive(false);
        mg_Alram.SetActive(false);
        mb_HavePoint = false;
        m_ProductionTraining = null;
        // b stays true unless some production slot is LockOpen with HeroID 0, meaning an opened
        // slot with no hero in it; it gates the alert below.
        bool b = true;
        List<int> dickeys = new List<int>(EpicTales.s_Instance.trainingProductionDic.Keys);
        //기사양성 돌고있는게있는지체크
        for (int i = 0; i < dickeys.Count; i++)
        {
            // If several entries carry this hero's ID, the one met last in key order wins.
            if (EpicTales.s_Instance.trainingProductionDic[dickeys[i]].HeroID == m_BaseObj.m_iVnum)
            {
                m_ProductionTraining = EpicTales.s_Instance.trainingProductionDic[dickeys[i]];
            }
            if (EpicTales.s_Instance.trainingProductionDic[dickeys[i]].LockOpen && EpicTales.s_Instance.trainingProductionDic[dickeys[i]].HeroID == 0)
            {
                b = false;
            }

        }

        //돌고있지 않은경우
        if (m_ProductionTraining == null)
        {

            // With no production running, the points come straight from m_iTrainingPt.
            if (m_BaseObj.m_iTrainingPt > 0)
            {
                mg_TrainingPt.SetActive(true);
                mi_PtCount = m_BaseObj.m_iTrainingPt;
                mt_TrainingPTCount.text = mi_PtCount.ToString();
                mb_HavePoint = true;
                mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
                m_TrainingState = TrainingState_E.HavePoint;
            }
            else//기사양성 포인트가 없는경우
            {
                // Once m_iTraining reaches m_iHeroLevel with no points left, the state becomes
                // NoPoint and the alert is never shown.
                if (m_BaseObj.m_iTraining >= m_BaseObj.m_iHeroLevel)
                {
                    //포인트도 없고 현재 레벨이 턴레벨높다 = 기사양성 불가
                    m_TrainingState = TrainingState_E.NoPoint;
                }
                else
                {
                    // The alert appears only when the lock overlay is hidden and an opened empty
                    // slot exists.
                    if (!mg_Lock.activeSelf)
                    {
                        if (!b)
                        {
                            mg_Alram.SetActive(true);
                        }
                    }
                    // 포인트 없고 현재 턴레벨이 낮다 = 기사양성진행가능
                    m_TrainingState = TrainingState_E.DoTraining;
                }
                mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
            }
        }
        else// 돌고있을경우
        {
            //체크
            int nTotalPint = m_BaseObj.m_iTraining - m_ProductionTraining.UsePoint + m_ProductionTraining.Point + m_BaseObj.m_iTrainingPt;
            // This is the step count before this production's points. nTotalPint adds Point on
            // top, so both loops below visit exactly Point steps, numbered nTrainingCount+1
            // through nTotalPint; with Point 0 neither loop runs.
            int nTrainingCount = m_BaseObj.m_iTraining - m_ProductionTraining.UsePoint + m_BaseObj.m_iTrainingPt;
            float fTotalTime = 0;
            int nPointCount = 0;
            for (int i = nTrainingCount + 1; i < nTotalPint + 1; i++)
            {
                // Each step's duration comes from trainingList row (i - 1) / 5, so steps 1-5 use
                // row 0, steps 6-10 use row 1, and so on; fTotalTime ends as the whole
                // production's length.
                fTotalTime += EpicTales.s_Instance.m_protoDataMgr.trainingList[(i - 1) / 5].Time;
            }
            // RemainTime is compared with TimeManager.realtimeSinceStartup, so it holds the finish
            // moment on that clock and t is the seconds still left; t <= 0 means finished.
            float t = m_ProductionTraining.RemainTime - TimeManager.realtimeSinceStartup;
            float totaltime = 0;
            for (int i = nTrainingCount + 1; i < nTotalPint + 1; i++)
            {
                totaltime += EpicTales.s_Instance.m_protoDataMgr.trainingList[(i - 1) / 5].Time;

                // fTotalTime - t is the time already elapsed, so a step counts once its cumulative
                // end time has passed. Example: step times 10, 20, 20 (total 50) with t = 25 give
                // 25 elapsed; cumulative 10 counts, but 30 and 50 do not, so nPointCount is 1.
                // With t <= 0 every step counts.
                if (fTotalTime - totaltime >= t)
                {
                    nPointCount++;
                }
            }
            // Steps finished so far minus the points this production has already spent gives the
            // points to add on top of m_iTrainingPt.
            int nAddPoint = nPointCount - m_ProductionTraining.UsePoint;

            //돌고있을경우
            if (t > 0)
            {
                mi_PtCount = m_BaseObj.m_iTrainingPt + nAddPoint;
                if (mi_PtCount > 0)//기사양성포인트가 하나라도있음
                {
                    mg_TrainingPt.SetActive(true);
                    mt_TrainingPTCount.text = mi_PtCount.ToString();
                    mb_HavePoint = true;
                }
                else//하나도없ㅇ므
                {
                    mb_HavePoint = false;
                }
                // Sprite slot 1 marks a running production and slot 0 an idle button, so
                // msp_BtnImage needs at least two entries.
                mi_Btn.sprite = msp_BtnImage[1];
                mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
                m_TrainingState = TrainingState_E.NowTraining;
            }
            else //다돌았ㅇ므
            {
                mi_Btn.sprite = msp_BtnImage[0];
                mi_PtCount = m_BaseObj.m_iTrainingPt + nAddPoint;
                if (mi_PtCount > 0)
                {
                    mg_TrainingPt.SetActive(true);
                    mt_TrainingPTCount.text = mi_PtCount.ToString();
                    mb_HavePoint = true;
                    mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
                    m_TrainingState = TrainingState_E.HavePoint;
                }
                else
                {
                    mb_HavePoint = false;
                    if (m_BaseObj.m_iTraining >= m_BaseObj.m_iHeroLevel)
                    {
                        //다돌았고 포인트도 없고 현재 레벨이 턴레벨높다 = 기사양성 불가
                        m_TrainingState = TrainingState_E.NoPoint;
                    }
                    else
                    {
                        // Same alert rule as the no-production case, applied once the production
                        // has finished with no points left.
                        if (!mg_Lock.activeSelf)
                        {
                            if (!b)
                            {
                                mg_Alram.SetActive(true);
                            }
                        }
                        m_TrainingState = TrainingState_E.DoTraining;
                    }
                    mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
                }
            }


        }
    }

    /// <summary>
    /// 양성완료시간이 지나면 UI설정
    /// </summary>
    void TrainingProductionTime()
    {
        // Runs every frame from Update and repeats the production branch of SettingTrainingBtn
        // with the hero and entry found there, so the state moves from NowTraining to HavePoint,
        // NoPoint or DoTraining once t drops to zero.
        if (m_ProductionTraining == null)
        {
            return;
        }

        int nTotalPint = m_BaseObj.m_iTraining - m_ProductionTraining.UsePoint + m_ProductionTraining.Point + m_BaseObj.m_iTrainingPt;
        int nTrainingCount = m_BaseObj.m_iTraining - m_ProductionTraining.UsePoint + m_BaseObj.m_iTrainingPt;
        float fTotalTime = 0;
        int nPointCount = 0;
        for (int i = nTrainingCount + 1; i < nTotalPint + 1; i++)
        {
            fTotalTime += EpicTales.s_Instance.m_protoDataMgr.trainingList[(i - 1) / 5].Time;

        }
        float t = m_ProductionTraining.RemainTime - TimeManager.realtimeSinceStartup;
        float totaltime = 0;
        for (int i = nTrainingCount + 1; i < nTotalPint + 1; i++)
        {
            totaltime += EpicTales.s_Instance.m_protoDataMgr.trainingList[(i - 1) / 5].Time;

            if (fTotalTime - totaltime >= t)
            {
                nPointCount++;
            }
        }

        int nAddPoint = nPointCount - m_ProductionTraining.UsePoint;



        if (t > 0)
        {
            // Assigned only when different, so the sprite is not rewritten every frame while
            // running.
            if (mi_Btn.sprite != msp_BtnImage[1])
            {
                mi_Btn.sprite = msp_BtnImage[1];
            }
            mi_PtCount = m_BaseObj.m_iTrainingPt + nAddPoint;
            if (mi_PtCount > 0)
            {
                mg_TrainingPt.SetActive(true);
                mt_TrainingPTCount.text = mi_PtCount.ToString();
                mb_HavePoint = true;
            }
            else
            {
                mb_HavePoint = false;
            }
            mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
            m_TrainingState = TrainingState_E.NowTraining;
        }
        else
        {
            mi_Btn.sprite = msp_BtnImage[0];
            mi_PtCount = m_BaseObj.m_iTrainingPt+nAddPoint;
            if (mi_PtCount > 0)
            {
                mg_TrainingPt.SetActive(true);
                mt_TrainingPTCount.text = mi_PtCount.ToString();

                mb_HavePoint = true;
                mt_TrainingBtn.text = string.Format(Translation.GetStr(132), m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
                m_TrainingState = TrainingState_E.HavePoint;
            }
            else
            {
                mb_HavePoint = false;
                // Unlike SettingTrainingBtn, this path leaves the alert object as it was.
                if (m_BaseObj.m_iTraining >= m_BaseObj.m_iHeroLevel)
                {
                    
                    m_TrainingState = TrainingState_E.NoPoint;
                }
                else
                {
                    m_TrainingState = TrainingState_E.DoTraining;
                }
                mt_TrainingBtn.text = string.Format(Translation.GetStr(132),m_BaseObj.m_iTraining, m_BaseObj.m_iHeroLevel);
            }
        }
    }
    void Update()
    {
        // Placed before the mb_Start check, so the production display refreshes every frame
        // whatever that flag holds.
        TrainingProductionTime();
        if (!mb_Start)
        {
            return;
        }

        mf_Frame += Time.deltaTime;

        if (mf_Frame >= mf_DelayTime)
        {
            mf_Frame = 0;
            mi_NowCount = m_BaseObj.m_iTraining;
            if (mi_NowCount + 1 >= mi_MaxCount || mi_NowCount + 1 == m_BaseObj.m_iHeroLevel)
            {
                mi_Count++;
                m_BaseObj.m_iTraining++;
                mi_PtCount = m_BaseObj.m_iTrainingPt - mi_Count;
                mt_TrainingPTCount.text = mi_PtCount.ToString();
                UIManager.s_Instance.m_HeroPlaceMenu.TrainingEff();
                UIManager.s_Instance.m_HeroPlaceMenu.RefreshHeroPlace();
                ClickTraining();
                return;
            }
            mi_Count++;
            mi_PtCount = m_BaseObj.m_iTrainingPt - mi_Count;
            mt_TrainingPTCount.text = mi_PtCount.ToString();
            m_BaseObj.m_iTraining++;
            UIManager.s_Instance.m_HeroPlaceMenu.TrainingEff();
            UIManager.s_Instance.m_HeroPlaceMenu.RefreshHeroPlace();
        }



    }

    public void PressBtn()
    {


    }

    public void ClickTraining()
    {

        // Gated first on a normal adventure clear check; when it fails, a notice built from text
        // 6082 with 1 and 3 is shown and nothing else happens.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103))
        {

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 3));
            return;
        }


        
        

        // Without points, the popup text follows m_TrainingState. With points, the hero place menu
        // receives 1 plus the production's Slot, or -1 when no production is assigned.
        if (!mb_HavePoint)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TrainingAskPopup, false); 
            switch (m_TrainingState)
            {
                case TrainingState_E.NoPoint:
                    UIManager.s_Instance.m_TrainingAskPopup.SettingPopup(Translation.GetStr(139));
                    break;
                case TrainingState_E.NowTraining:
                    UIManager.s_Instance.m_TrainingAskPopup.SettingPopup(Translation.GetStr(141));
                    break;
                case TrainingState_E.DoTraining:
                    UIManager.s_Instance.m_TrainingAskPopup.SettingPopup(Translation.GetStr(140));
                    break;
                case TrainingState_E.ProductionComplete:
                    UIManager.s_Instance.m_TrainingAskPopup.SettingPopup(Translation.GetStr(143));
                    break;
            }
        }
        else
        {
            if (m_ProductionTraining == null)
            {
                UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroTrainning(1, -1);
            }
            else
            {
                UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroTrainning(1, m_ProductionTraining.Slot);
            }
        }
    }
}
