/*
 * Runs a popup that shows one soul stone's current and next-level main option, its sub options and
 * the gold cost, and sends reinforce requests to the game server, either once or up to ten times
 * in a row. SettingPopup stores the stone, creates the effect objects through setPrefab and fills
 * every label, so it must run before any reinforce request. The click handlers check gold, the
 * level cap of 15 and the connection, then start a coroutine. Each coroutine sends the request,
 * plays the effects, copies the server's result into m_ProtoSoulStone and redraws through
 * SettingPopup or MaxSetting. The shared flag mb_SendReincarnation is set while the single or
 * ten-times request is running, and closing the popup or pressing those buttons again is refused
 * until it clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class SoulStoneReinforcePopup : UIPopup
{
    /// <summary>
    /// Instantiated once by setPrefab and used for both outcomes: variant 7 plays on success and
    /// variant 8 on failure.
    /// </summary>
    public GameObject              mg_SoulStoneReinforceEffPrefab;
    /// <summary>
    /// Instantiated once by setPrefab and shown only after a successful reinforce, for the full
    /// length of its first animation clip.
    /// </summary>
    public GameObject              mg_SoulStoneSucessEffPrefab;
    /// <summary>
    /// Hidden on enable and before each request, then shown with text 91 or 92 once a result
    /// arrives.
    /// </summary>
    public Text                    mt_ReinforceResult;
    public Text                    mt_ReinforceResult2;
    public Image                   mi_SoulStoneIcon;
    public Image                   mi_SoulStoneFrame;
    public Image                   mi_SoulStoneQuality;
    public Text                    mt_IfReinforceSucess;
    public Text                    mt_MaxMainOption;
    public Text                    mt_SoulStoneReinforce;
    public Text                    mt_SoulStoneName;
    public Text                    mt_ReinforceBtnText;
    public Text                    mt_BeforeMainOption;
    public Text                    mt_NextMainOption;
    public GameObject              mg_Arrow;
    public Image                   mi_SlotAmuletIcon;
    /// <summary>
    /// One label per sub option slot, indexed in parallel with m_ProtoSoulStone.subOption.
    /// SettingPopup can also use the label just after the filled ones for a preview line.
    /// </summary>
    public Text[]                  mt_SubOption;
    public Text                    mt_RightMsg;
    public Text                    mt_LineMsg;
    public GameObject              mg_Black;
    public GameObject              mg_Title;
    public GameObject              mg_ReinforceArrow;
    public Text                    mt_ReincarnationGold;
    public Text                    mt_10Reinforce;
    public Text                    mt_10Count;

    /// <summary>
    /// True while a ten-times run is active and not cancelled. It is how ClickReinforce10 tells a
    /// cancel press from a press that should be ignored.
    /// </summary>
    bool mb_10Reinforce;
    /// <summary>
    /// Read by coSoulStoneReinforce10 at the top of each round, so a cancel stops the run before
    /// its next request, never during one.
    /// </summary>
    bool mb_10ReinforceCancel;
    /// <summary>
    /// Set before the single or ten-times coroutine starts and cleared when it ends. HidePopup,
    /// ClickReinforce and ClickReinforce10 all check it.
    /// </summary>
    bool mb_SendReincarnation;
    /// <summary>
    /// The stone being shown. Server results are written into its fields, and the labels are then
    /// redrawn from it.
    /// </summary>
    ProtoSoulStone m_ProtoSoulStone;
    SoulStoneElement m_SoulStoneElement;
    /// <summary>
    /// Gold cost of the next single reinforce, set by SettingPopup. ClickReinforce10 requires ten
    /// times this amount.
    /// </summary>
    int mi_NeedCount;

    /// <summary>
    /// Lazily created instance of the reinforce effect, kept with its Animation_Play_Effect and
    /// Animator. The Animator's first clip length sets the wait times in the coroutines.
    /// </summary>
    GameObject mg_SoulStoneEff_1;
    Animation_Play_Effect m_SoulStonePlayEff_1;
    Animator m_SoulStoneAnimator_1;

    GameObject mg_SoulStoneEff_2;
    Animation_Play_Effect m_SoulStonePlayEff_2;
    Animator m_SoulStoneAnimator_2;

    /// <summary>
    /// Refuses to close while a reinforce request is running, so the running coroutine can finish
    /// and clear the flag first.
    /// </summary>
    public void HidePopup()
    {
        if(mb_SendReincarnation == true)
            return;

        UIManager.s_Instance.HidePopup(POPUPNAME_E.SoulStoneReinforcePopup);
    }

    /// <summary>
    /// Creates each effect object at most once, because the null checks skip objects that already
    /// exist. This keeps repeated calls from SettingPopup after every reinforce cheap. Both objects
    /// are created without a parent and start hidden.
    /// </summary>
    void setPrefab()
    {
        if (mg_SoulStoneEff_1 == null)
        {
            mg_SoulStoneEff_1 = (GameObject)Instantiate(mg_SoulStoneReinforceEffPrefab, new Vector3(0, 0.89f, 0), Quaternion.identity);
            m_SoulStonePlayEff_1 = mg_SoulStoneEff_1.GetComponent<Animation_Play_Effect>();
            m_SoulStoneAnimator_1 = mg_SoulStoneEff_1.GetComponent<Animator>();
            mg_SoulStoneEff_1.SetActive(false);
        }

        if (mg_SoulStoneEff_2 == null)
        {
            mg_SoulStoneEff_2 = (GameObject)Instantiate(mg_SoulStoneSucessEffPrefab, Vector3.zero, Quaternion.identity);
            m_SoulStonePlayEff_2 = mg_SoulStoneEff_2.GetComponent<Animation_Play_Effect>();
            m_SoulStoneAnimator_2 = mg_SoulStoneEff_2.GetComponent<Animator>();
            mg_SoulStoneEff_2.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the result text so reopening the popup does not show the previous result.
    /// </summary>
    void OnEnable()
    {
        mt_ReinforceResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the popup for a stone below the cap. It is called when the popup opens and again after
    /// every reinforce that leaves the stone below 15.
    /// </summary>
    public void SettingPopup(ProtoSoulStone pss)
    {
        setPrefab();

        m_ProtoSoulStone = pss;

        mg_Black.SetActive(false);
        mg_Title.SetActive(true);
        mg_ReinforceArrow.SetActive(true);
        mt_SoulStoneName.text = Translation.GetStr(m_ProtoSoulStone.soulStoneElement.SoulStoneNameID);
        mi_SoulStoneIcon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneIcon);
        mi_SoulStoneFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);
        mi_SoulStoneQuality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);

        mt_SoulStoneReinforce.gameObject.SetActive(false);
        if (m_ProtoSoulStone.totalReinforce > 0)
        {
            mt_SoulStoneReinforce.gameObject.SetActive(true);
            mt_SoulStoneReinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
        }                   

        mt_ReinforceBtnText.text = string.Format("+" + Translation.GetStr(89), m_ProtoSoulStone.totalReinforce + 1);
        mt_IfReinforceSucess.text = string.Format("+" + Translation.GetStr(88), m_ProtoSoulStone.totalReinforce + 1);
        //강화 함수는 0에서부터 시작함으로 +1해서 보여준다, ▶표시랑 실제 값이랑 차이가남
        

        mi_NeedCount = EpicTales.s_Instance.m_protoDataMgr.soulStoneReinforceElementDic[m_ProtoSoulStone.totalReinforce + 1].GoldList[m_ProtoSoulStone.soulStoneElement.Quality];
        // mi_NeedCount comes from the reinforce table row for the next level, picked from GoldList
        // by stone quality. For example, a +4 stone reads row 5. The cost is shown with thousands
        // separators.
        mt_ReincarnationGold.text = mi_NeedCount.ToString("n0");

        // Main option values are rounded to whole numbers before the before and after values are
        // worked out.
        int mainInitValue = Mathf.RoundToInt(m_ProtoSoulStone.mainOption.InitValue);
        int mainReinforceValue = Mathf.RoundToInt(m_ProtoSoulStone.mainOption.ReinforceValue);
        int nowReinforceValue = m_ProtoSoulStone.totalReinforce;
        string mainAbleType = EpicTales.s_Instance.getAbility(EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[m_ProtoSoulStone.mainOption.OptionID].AbilityType);
        // A ValueType of 2 selects percent formatting for the main option text below.
        bool mainValueType = EpicTales.s_Instance.m_protoDataMgr.soulStoneMainOptionDataElementDic[m_ProtoSoulStone.mainOption.OptionID].ValueType == 2 ? true : false;
        // Example: init 10, step 3, level 4 gives before = 10 + 4×3 = 22 and after = 10 + 5×3 =
        // 25.
        int beforeValue = mainInitValue + nowReinforceValue * mainReinforceValue;
        int afterValue = mainInitValue + (nowReinforceValue + 1) * mainReinforceValue;

        // Only MaxSetting shows this label, but its text is kept current below so it is ready when
        // the stone reaches the cap.
        mt_MaxMainOption.gameObject.SetActive(false);

        m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];// 부옵션 슬롯에 필요한 정보가 있음 
        mi_SlotAmuletIcon.sprite = EpicTales.s_Instance.getAmuletIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneSlot);

        // Counts the filled sub options. That count is then used as the index of the label right
        // after them for the preview line.
        int notEmtySubopction = 0;
        for (int i = 0; i < m_ProtoSoulStone.subOption.Length; i++)
        {
            // A Value of 0 marks an empty slot, and its label is hidden.
            if(m_ProtoSoulStone.subOption[i].Value == 0)
            {
                mt_SubOption[i].gameObject.SetActive(false);
                continue;
            }

            mt_SubOption[i].gameObject.SetActive(true);
            mt_SubOption[i].text = string.Format(
                "{0}        <color=#FFCB00>+{1}</color>",
                EpicTales.s_Instance.getAbility(m_ProtoSoulStone.subOption[i].abilityType),
                m_ProtoSoulStone.subOption[i].Value
                )
                ;
            ++notEmtySubopction;           
        }

        // Uses integer division of the next level by 3, compared against the current grade.
        // Example: level 2 and grade 1 gives 3/3 = 1, and 1 − 1 = 0, so this branch is taken.
        // Grade 1 is not below 1, so the last branch runs: text 95 names grade 2 and an extra sub
        // option line is shown.
        if ((m_ProtoSoulStone.totalReinforce + 1) / 3 - m_ProtoSoulStone.grade >= 0)
        {
            mt_LineMsg.gameObject.SetActive(true);

            // For grade 5, the next step is replaced by FinishReinforceValue. The after value
            // becomes before plus that rounded bonus instead of one more regular step.
            if (m_ProtoSoulStone.grade + 1 == 6)
            {
                afterValue = mainInitValue + nowReinforceValue * mainReinforceValue + Mathf.RoundToInt(m_ProtoSoulStone.mainOption.FinishReinforceValue);
                mt_LineMsg.text = string.Format(Translation.GetStr(93), EpicTales.s_Instance.getGradeText(m_ProtoSoulStone.grade + 1));
            }
            else if (m_ProtoSoulStone.grade < (m_ProtoSoulStone.totalReinforce + 1) / 3)
            {
                mt_LineMsg.text = Translation.GetStr(94);
            }
            else
            {
                mt_LineMsg.text = string.Format(Translation.GetStr(95), EpicTales.s_Instance.getGradeText(m_ProtoSoulStone.grade + 1));
                mt_SubOption[notEmtySubopction].gameObject.SetActive(true);
                mt_SubOption[notEmtySubopction].text = string.Format(Translation.GetStr(96));
            }
        }
        else if ((m_ProtoSoulStone.totalReinforce + 1) % 3 == 0)
        {
            mt_LineMsg.gameObject.SetActive(true);
            mt_LineMsg.text = Translation.GetStr(94);
        }
        else
        {
            // No milestone applies, so the line is hidden.
            mt_LineMsg.gameObject.SetActive(false);
        }

        // These are shown again here because MaxSetting hides them.
        mt_BeforeMainOption.gameObject.SetActive(true);
        mt_NextMainOption.gameObject.SetActive(true);
        mg_Arrow.SetActive(true);

        if (mainValueType)
        {
            mt_BeforeMainOption.text = string.Format("{0} +{1}%", mainAbleType, beforeValue);
            mt_NextMainOption.text = string.Format("+{0}%", afterValue);

            mt_MaxMainOption.text = string.Format("{0} +{1}%", mainAbleType, afterValue);
        }
        else
        {
            mt_BeforeMainOption.text = string.Format("{0} +{1}", mainAbleType, beforeValue);
            mt_NextMainOption.text = string.Format("+{0}", afterValue);

            mt_MaxMainOption.text = string.Format("{0} +{1}",mainAbleType, afterValue);
        }
        
        // Opening or redrawing the popup completes tutorial 50 when it is active.
        if (EpicTales.IsTutorial(50))
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(50));
    }

    /// <summary>
    /// Switches to the max layout in place of SettingPopup once the level reaches 15. It does not
    /// recompute the main option, so mt_MaxMainOption keeps the text from the last SettingPopup
    /// call. mi_NeedCount keeps the last cost too, so a later press still goes through the gold
    /// check before the cap check.
    /// </summary>
    void MaxSetting()
    {
        mt_MaxMainOption.gameObject.SetActive(true);
        mg_Black.SetActive(true);
        mg_Title.SetActive(false);
        mg_ReinforceArrow.SetActive(false);

        // Only the text changes. mt_LineMsg keeps whatever visibility SettingPopup last gave it.
        mt_LineMsg.text = Translation.GetStr(97);

        // Same sub option rebuild as in SettingPopup, so a change from the last reinforce is
        // visible at max level.
        int notEmtySubopction = 0;
        for (int i = 0; i < m_ProtoSoulStone.subOption.Length; i++)
        {
            if (m_ProtoSoulStone.subOption[i].Value == 0)
            {
                mt_SubOption[i].gameObject.SetActive(false);
                continue;
            }

            mt_SubOption[i].gameObject.SetActive(true);
            mt_SubOption[i].text = string.Format(
                "{0}        <color=#FFCB00>+{1}</color>",
                EpicTales.s_Instance.getAbility(m_ProtoSoulStone.subOption[i].abilityType),
                m_ProtoSoulStone.subOption[i].Value
                )
                ;
            ++notEmtySubopction;
        }

        // The frame is refreshed because the grade can change on the reinforce that reached the
        // cap.
        mi_SoulStoneFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);

        mt_SoulStoneReinforce.gameObject.SetActive(false);
        if (m_ProtoSoulStone.totalReinforce > 0)
        {
            mt_SoulStoneReinforce.gameObject.SetActive(true);
            mt_SoulStoneReinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
        }

        mt_BeforeMainOption.gameObject.SetActive(false);
        mt_NextMainOption.gameObject.SetActive(false);
        mg_Arrow.SetActive(false);

        mt_ReinforceBtnText.text = "MAX";
        mt_ReincarnationGold.text = "0";
    }

    /// <summary>
    /// Has two roles. During an active ten-times run, a press cancels it and restores label 129.
    /// During a single reinforce, mb_10Reinforce is false and a press does nothing.
    /// </summary>
    public void ClickReinforce10()
    {
        if (mb_SendReincarnation == true)
        {
            if (mb_10Reinforce)
            {
                mt_10Count.gameObject.SetActive(false);
                mt_10Reinforce.text = Translation.GetStr(129);
                mb_10ReinforceCancel = true;
                mb_10Reinforce = false;
            }
                
            return;
        }

        // Needs gold for all ten attempts up front. For example, a cost of 1,200 requires at least
        // 12,000 gold, even if the run stops early. The checks run in order: gold, level cap,
        // connection.
        if (mi_NeedCount * 10 > EpicTales.s_Instance.m_iGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (m_ProtoSoulStone.totalReinforce >= 15)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(98));
        }
        else if (NetworkMgr.IsConnected() == false)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
        }
        else
        {
            // Both flags and the button label are set before the coroutine starts, so a press
            // during the first request counts as a cancel.
            mt_10Reinforce.text = Translation.GetStr(117);
            mb_SendReincarnation = true;
            mb_10Reinforce = true;
            mt_ReinforceResult.gameObject.SetActive(false);            
            StartCoroutine("coSoulStoneReinforce10");
        }
    }

    /// <summary>
    /// Sends up to ten reinforce requests one after another, each awaited before the next. Only a
    /// success or a cancel ends the loop early; any other outcome moves on to the next round. The
    /// shared flags are cleared once after the loop, however it ended.
    /// </summary>
    IEnumerator coSoulStoneReinforce10()
    {
        mt_10Count.gameObject.SetActive(true);

        for (int i = 0; i < 10; i++)
        {
            // The counter is updated before the cancel check, and the label is hidden after the
            // loop anyway.
            mt_10Count.text = string.Format(Translation.GetStr(216), i + 1);

            if (mb_10ReinforceCancel)
                break;

            mt_ReinforceResult.gameObject.SetActive(false);

            // The hero object is fetched each round. Its vnum and the stone's slotKey identify the
            // stone on the server, and the same object is passed to SettingSubMenu afterwards.
            BaseObj bo = UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_BaseObj;
            Response<SvrSoulStone, int, bool> response = NetworkMgr.GameServer.SendOPREncrypted<SvrSoulStone, int, bool>("SendSoulStoneReinforce", bo.m_iVnum, m_ProtoSoulStone.slotKey);
            yield return response.WaitUntilDoneWithLoadingBar();

            if (response.IsSucceeded)
            {
                EpicTales.s_Instance.SetTrackEvent("YOUR_EVENT_TOKEN");

                EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(19);

                // A false Result3 takes the failure path: effect variant 8, text 92, then sound
                // 25. Otherwise variant 7 and text 91 are followed by the full success effect.
                if (response.Result3.Equals(false))
                {
                    //실패
                    mg_SoulStoneEff_1.SetActive(true);
                    m_SoulStonePlayEff_1.SetShowEffDivisionIndex(8);
                    // Waits 70% of the first clip's length; a 2 s clip gives 1.4 s before the
                    // effect is hidden.
                    yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                    mg_SoulStoneEff_1.SetActive(false);

                    mt_ReinforceResult.text = Translation.GetStr(92);
                    mt_ReinforceResult.gameObject.SetActive(true);

                    yield return new WaitForSeconds(0.1f);

                    EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(25);        // 마법진 깨지는소리
                }
                else
                {
                    //성공
                    mg_SoulStoneEff_1.SetActive(true);
                    m_SoulStonePlayEff_1.SetShowEffDivisionIndex(7);
                    yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                    mg_SoulStoneEff_1.SetActive(false);

                    mt_ReinforceResult.text = Translation.GetStr(91);
                    mt_ReinforceResult.gameObject.SetActive(true);

                    yield return new WaitForSeconds(0.1f);

                    EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(17);        // 마법사운드

                    mg_SoulStoneEff_2.SetActive(true);
                    yield return new WaitForSeconds(m_SoulStoneAnimator_2.runtimeAnimatorController.animationClips[0].length);  // 성공효과 이펙트
                    mg_SoulStoneEff_2.SetActive(false);
                }

                // After a short pause, the server's values replace the local gold, level and
                // grade.
                yield return new WaitForSeconds(0.5f);

                EpicTales.s_Instance.m_iGold = response.Result2;

                SvrSoulStone sss = response.Result1;             

                m_ProtoSoulStone.totalReinforce = sss.Reinforce;
                m_ProtoSoulStone.grade = sss.Grade;

                // A sub option ID of 0 or less leaves that slot unchanged. A positive ID is mapped
                // to its ability type through the sub option table, and SubValue is indexed in
                // parallel.
                for (int k = 0; k < sss.SubOptionID.Count; ++k)
                {
                    if (sss.SubOptionID[k] <= 0)
                        continue;

                    m_ProtoSoulStone.subOption[k].abilityType = EpicTales.s_Instance.m_protoDataMgr.soulStoneSubOptionDataElementDic[sss.SubOptionID[k]].AbilityType;
                    m_ProtoSoulStone.subOption[k].Value = sss.SubValue[k];
                }

                UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().SettingSubMenu(bo);

                // The level cap of 15 decides which layout redraws the popup.
                if (m_ProtoSoulStone.totalReinforce >= 15)
                    MaxSetting();
                else
                    SettingPopup(m_ProtoSoulStone);

                // Quest steps 13 and 26 each advance on any server-accepted attempt, success or
                // failure.
                if (EpicTales.s_Instance.m_iQuestStep == 13)
                {
                    EpicTales.s_Instance.QuestUpdate(14, 1);
                }
                else if (EpicTales.s_Instance.m_iQuestStep == 26)
                {
                    EpicTales.s_Instance.QuestUpdate(27, 1);
                }

                // A failure counts toward achievement 26. A success can post a chat notice from
                // level 12, checks achievement 14, counts achievement 25 and ends tutorial 51.
                if (response.Result3.Equals(false))
                {                    
                    EpicTales.s_Instance.AchievementUpdate(26, 1);
                }
                else
                {
                    if (m_ProtoSoulStone.totalReinforce >= 12)
                    {
                        EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.SoulStoneUpgrade, eSummonType.Special, true, m_ProtoSoulStone.totalReinforce, m_ProtoSoulStone.vnum, string.Empty);
                    }

                    // Achievement 14 is counted when its iValue equals the new level minus one.
                    // Example: iValue 9 matches a stone that now has totalReinforce 10.
                    if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(14) && 
                        EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[14].iValue == m_ProtoSoulStone.totalReinforce-1)
                    {
                        EpicTales.s_Instance.AchievementUpdate(14, 1);
                    }

                    EpicTales.s_Instance.AchievementUpdate(25, 1);

                    if (EpicTales.IsTutorial(51))
                        EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(51));

                    // The first success ends the ten-times run.
                    break;
                }
            }
            else if (response.ReturnCode.Equals(8))
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else if (response.ReturnCode.Equals(49))
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(49));
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }

        // This is the only place the ten-times flags are reset. The button label and counter are
        // restored for the next run.
        mb_10Reinforce = false;
        mb_SendReincarnation = false;
        mb_10ReinforceCancel = false;
        mt_10Reinforce.text = Translation.GetStr(129);
        mt_10Count.gameObject.SetActive(false);
    }

    /// <summary>
    /// The single-attempt version of ClickReinforce10, with the same checks in the same order but
    /// only one cost's worth of gold.
    /// </summary>
    public void ClickReinforce()
    {
        if (mb_SendReincarnation)
            return;

        if (mi_NeedCount > EpicTales.s_Instance.m_iGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (m_ProtoSoulStone.totalReinforce >= 15)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(98));
        }
        else if (NetworkMgr.IsConnected() == false)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
        }
        else
        {
            // The lock is set before starting, so repeated taps are ignored until the coroutine
            // ends.
            mb_SendReincarnation = true;
            mt_ReinforceResult.gameObject.SetActive(false);
            StartCoroutine("coSoulStoneReinforce");
        }
    }

    /// <summary>
    /// Runs the same sequence as one round of the ten-times run: request, effects, state update,
    /// redraw, quests and achievements. It then clears the lock on every outcome.
    /// </summary>
    IEnumerator coSoulStoneReinforce()
    {
        BaseObj bo = UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_BaseObj;
        Response<SvrSoulStone, int, bool> response = NetworkMgr.GameServer.SendOPREncrypted<SvrSoulStone, int, bool>("SendSoulStoneReinforce",bo.m_iVnum, m_ProtoSoulStone.slotKey);
        yield return response.WaitUntilDoneWithLoadingBar();

        //Result1 = SvrSoulStone
        //Result2 = int gold
        //Result3 = bool IsRefresh
        if(response.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("YOUR_EVENT_TOKEN"); 

            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(19);

            if (response.Result3.Equals(false))
            {
                //실패
                mg_SoulStoneEff_1.SetActive(true);
                m_SoulStonePlayEff_1.SetShowEffDivisionIndex(8);
                yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                mg_SoulStoneEff_1.SetActive(false);

                mt_ReinforceResult.text = Translation.GetStr(92);
                mt_ReinforceResult.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(25);        // 마법진 깨지는소리
            }
            else
            {                
                //성공
                mg_SoulStoneEff_1.SetActive(true);
                m_SoulStonePlayEff_1.SetShowEffDivisionIndex(7);
                yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                mg_SoulStoneEff_1.SetActive(false);

                mt_ReinforceResult.text = Translation.GetStr(91);
                mt_ReinforceResult.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(17);        // 마법사운드

                mg_SoulStoneEff_2.SetActive(true);
                yield return new WaitForSeconds(m_SoulStoneAnimator_2.runtimeAnimatorController.animationClips[0].length);  // 성공효과 이펙트
                mg_SoulStoneEff_2.SetActive(false);
            }

            // The pause lets the result text stay visible before the popup is redrawn.
            yield return new WaitForSeconds(0.5f);

            EpicTales.s_Instance.m_iGold = response.Result2;

            SvrSoulStone sss = response.Result1;

            //강화 갱신
            m_ProtoSoulStone.totalReinforce = sss.Reinforce;
            m_ProtoSoulStone.grade = sss.Grade;
            //보조옵션  갱신
            for (int i = 0; i < sss.SubOptionID.Count; ++i)
            {
                if (sss.SubOptionID[i] <= 0)
                    continue;

                m_ProtoSoulStone.subOption[i].abilityType = EpicTales.s_Instance.m_protoDataMgr.soulStoneSubOptionDataElementDic[sss.SubOptionID[i]].AbilityType;
                m_ProtoSoulStone.subOption[i].Value = sss.SubValue[i];
            }

            UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().SettingSubMenu(bo);

            if (m_ProtoSoulStone.totalReinforce >= 15)
                MaxSetting();
            else
                SettingPopup(m_ProtoSoulStone);

            if (EpicTales.s_Instance.m_iQuestStep == 13)
            {
                EpicTales.s_Instance.QuestUpdate(14, 1);
            }
            else if (EpicTales.s_Instance.m_iQuestStep == 26)
            {
                EpicTales.s_Instance.QuestUpdate(27, 1);
            }

            if (response.Result3.Equals(false))
            {
                EpicTales.s_Instance.AchievementUpdate(26, 1);
            }
            else
            {
                if (m_ProtoSoulStone.totalReinforce >= 12)
                {
                    EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.SoulStoneUpgrade, eSummonType.Special, true, m_ProtoSoulStone.totalReinforce, m_ProtoSoulStone.vnum, string.Empty);
                }

                if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(14) && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[14].iValue == m_ProtoSoulStone.totalReinforce - 1)
                {
                    EpicTales.s_Instance.AchievementUpdate(14, 1);
                }

                EpicTales.s_Instance.AchievementUpdate(25, 1);

                if (EpicTales.IsTutorial(51))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(51));                    
            }
        }
        else if (response.ReturnCode.Equals(8))
        {            
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (response.ReturnCode.Equals(49))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(49));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }

        // Cleared after all branches, so a server error still releases the popup.
        mb_SendReincarnation = false;
    }

    /// <summary>
    /// Starts the test request directly. None of the gold, cap or connection checks, nor the
    /// mb_SendReincarnation lock, apply here.
    /// </summary>
    public void ClickTestReinforce()
    {
        StartCoroutine("coSoulStoneTestReinforce");
    }

    /// <summary>
    /// Sends "SendSoulStoneTestReinforce" and applies the result the same way as
    /// coSoulStoneReinforce. It sends no tracking event and does not update achievements 25 or 26.
    /// On success it only posts the chat notice, checks achievement 14 and ends tutorial 51.
    /// </summary>
    IEnumerator coSoulStoneTestReinforce()
    {
        BaseObj bo = UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().m_BaseObj;
        Response<SvrSoulStone, int, bool> response = NetworkMgr.GameServer.SendOPREncrypted<SvrSoulStone, int, bool>("SendSoulStoneTestReinforce", bo.m_iVnum, m_ProtoSoulStone.slotKey);
        yield return response.WaitUntilDoneWithLoadingBar();

        //Result1 = SvrSoulStone
        //Result2 = int gold
        //Result3 = bool IsRefresh
        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(19);

            if (response.Result3.Equals(false))
            {
                //실패
                mg_SoulStoneEff_1.SetActive(true);
                m_SoulStonePlayEff_1.SetShowEffDivisionIndex(8);			
                yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                mg_SoulStoneEff_1.SetActive(false);

                mt_ReinforceResult.text = Translation.GetStr(92);
                mt_ReinforceResult.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(25);        // 마법진 깨지는소리
            }
            else
            {
                //성공
                mg_SoulStoneEff_1.SetActive(true);
                m_SoulStonePlayEff_1.SetShowEffDivisionIndex(7);
                yield return new WaitForSeconds(m_SoulStoneAnimator_1.runtimeAnimatorController.animationClips[0].length * 0.7f);
                mg_SoulStoneEff_1.SetActive(false);

                mt_ReinforceResult.text = Translation.GetStr(91);
                mt_ReinforceResult.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(17);        // 마법사운드

                mg_SoulStoneEff_2.SetActive(true);
                yield return new WaitForSeconds(m_SoulStoneAnimator_2.runtimeAnimatorController.animationClips[0].length);  // 성공효과 이펙트
                mg_SoulStoneEff_2.SetActive(false);
            }

            yield return new WaitForSeconds(0.5f);

            EpicTales.s_Instance.m_iGold = response.Result2;

            SvrSoulStone sss = response.Result1;

            //강화 갱신
            m_ProtoSoulStone.totalReinforce = sss.Reinforce;
            m_ProtoSoulStone.grade = sss.Grade;
            //보조옵션  갱신
            for (int i = 0; i < sss.SubOptionID.Count; ++i)
            {
                if (sss.SubOptionID[i] <= 0)
                    continue;

                m_ProtoSoulStone.subOption[i].abilityType = EpicTales.s_Instance.m_protoDataMgr.soulStoneSubOptionDataElementDic[sss.SubOptionID[i]].AbilityType;
                m_ProtoSoulStone.subOption[i].Value = sss.SubValue[i];
            }

            UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity().SettingSubMenu(bo);

            if (m_ProtoSoulStone.totalReinforce >= 15)
                MaxSetting();
            else
                SettingPopup(m_ProtoSoulStone);

            if (EpicTales.s_Instance.m_iQuestStep == 13)
            {
                EpicTales.s_Instance.QuestUpdate(14, 1);
            }
            else if (EpicTales.s_Instance.m_iQuestStep == 26)
            {
                EpicTales.s_Instance.QuestUpdate(27, 1);
            }

            // Unlike the other coroutines, a failed test attempt records no achievement.
            if (response.Result3)
            {
                if (m_ProtoSoulStone.totalReinforce >= 12)
                {
                    EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Normal, eNoticeType.SoulStoneUpgrade, eSummonType.Special, true, m_ProtoSoulStone.totalReinforce, m_ProtoSoulStone.vnum, string.Empty);
                }
                

                if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(14) && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[14].iValue == m_ProtoSoulStone.totalReinforce - 1)
                {
                    EpicTales.s_Instance.AchievementUpdate(14, 1);
                }

                if (EpicTales.IsTutorial(51))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(51));
            }
        }
        else if (response.ReturnCode.Equals(8))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (response.ReturnCode.Equals(49))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(49));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Goes through HidePopup, so the close button is also blocked while a reinforce request is
    /// running.
    /// </summary>
    public void ClickClose()
    {
        HidePopup();
    }
}
