/*
 * Turns a server packet return code (an sbyte compared with ZX.ePacketRetCode values) into user
 * feedback for five game modes, and gathers reward items so they can be applied to the inventory
 * in one step. Each ...ErrorCheck method returns true only for PRC_OK and false for every other
 * code, so a caller can gate its success path on the result. When UIManager.s_Instance is null
 * they only write a fixed Korean message through DBG.LogError; otherwise they open a notice, terms
 * or warning popup, usually with text from Translation.GetStr. SetRewardItem appends to or merges
 * into the shared m_rewardItemInfo list. SetApplyReward then passes every collected entry to
 * AddRewardItemToInven, calls the notify data and empties the list, so the two are used in that
 * order.
 */
using SimpleJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Tables;
using UnityEngine.UI;

public partial class EpicTales : MonoBehaviour
{
    /// <summary>
    /// Arena result check. The return value depends only on retCode: true for PRC_OK and false for
    /// all other codes, with or without a UI, so the logs and popups are side effects of the
    /// failure path. Any code not named in the chain ends in DBG.Log(retCode) and still returns
    /// false.
    /// </summary>
    public bool ArenaErrorCheck(sbyte retCode)
    {
        // With no UIManager instance nothing can be shown, so each known failure goes to the error
        // log instead. PRC_BY_DAILY_INIT, PRC_BY_RESTART, PRC_BY_SOMEONE_LOGIN and
        // PRC_NEED_NEXT_PATCH have no branch here and reach the plain DBG.Log fallback.
        if (UIManager.s_Instance == null)
        {
            // PRC_OK is tested first in both branches and is the only path that returns true.
            if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
                return true;
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_REMATCH_TIME_LEFT)
            {
                // The error code numbers inside these log strings are only part of the text;
                // nothing in the method reads them.
                DBG.LogError("잠시 후 다시 시도해주십시오. (error code: 125)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_USING)
            {
                DBG.LogError("사용안함. (error code: 1)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_ALREADY_RIVAL_PLAYING)
            {
                DBG.LogError("이미 상대가 대전 중입니다. (error code: 2)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_TIMEOUT_CANCEL)
            {
                DBG.LogError("시간이 초과하여 대전이 무효처리 되었습니다. (error code: 3)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_RETIME_NOT_ENOUGH)
            {
                DBG.LogError("재대전 시간이 아직 남아있어 영웅대전을 시작할 수 없습니다. (error code: 4)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_ARENA_NAME_CHANGE1)
            {
                DBG.LogError("현재 도전 횟수를 모두 사용했습니다. (error code: 5)");

            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_RIVAL_RANK_LOWER)
            {
                DBG.LogError("대상의 랭킹이 더 낮아 영웅대전을 시작할 수 없습니다. (error code: 7)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_RANK_REG_ERROR)
            {
                DBG.LogError("방어 영웅 등록이 실패하였습니다. (error code: 8)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NO_INFO_FOR_REWARD)
            {
                DBG.LogError("보상정보에 랭킹이 등록되어 있지 않습니다. (error code: 20)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_IS_REWARDED)
            {
                DBG.LogError("이미 영웅대전 보상을 받은 상태입니다. (error code: 21)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_JAVA_LOGIC_FAIL)
            {
                DBG.LogError("서버 오류로 작업을 수행할 수 없습니다. (error code: 22)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DB_ERR)
            {
                DBG.LogError("DB 에러입니다. (error code: 102)");
            }
            else
            {
                // Unlisted codes are logged by value at normal level rather than as errors, and
                // still fall through to return false.
                DBG.Log(retCode);
            }

            // Every code in the no-UI branch that is not PRC_OK ends here, so the UI code below
            // never runs without a UIManager.
            return false;
        }

        // From here UIManager.s_Instance is known to be non-null, so its popup members are used
        // without further checks. Each notice branch opens NoticePopup first and then fills
        // m_NoticePopup with the translated text for that code.
        if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
            return true;
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_REMATCH_TIME_LEFT)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(296));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_USING)
        {   
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(303));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_ALREADY_RIVAL_PLAYING)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(348));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_TIMEOUT_CANCEL)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(349));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_RETIME_NOT_ENOUGH)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(350));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_ARENA_NAME_CHANGE1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(351));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_RIVAL_RANK_LOWER)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(352));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ARENA_RANK_REG_ERROR)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(353));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NO_INFO_FOR_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(354));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_IS_REWARDED)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(355));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_JAVA_LOGIC_FAIL)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(356));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DB_ERR)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            // PRC_DB_ERR shows text 307, the same id GoldenIslandErrorCheck shows for its own DB
            // error branch.
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(307));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_DAILY_INIT)
        {
            // Session-level codes bypass the notice popup. They activate the warningPopup held by
            // s_Instance and pass it a ConnectWarningState_E value: DailyInit, Restart, or KickAll
            // for PRC_BY_SOMEONE_LOGIN. The same three branches recur in
            // ProductionTrainingErrorCheck and GoldenIslandErrorCheck.
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_RESTART)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_SOMEONE_LOGIN)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NEED_NEXT_PATCH)
        {
            // Only this method handles PRC_NEED_NEXT_PATCH, and only when a UI exists; the other
            // checks send it to their DBG.Log fallback.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2039));
        }
        else
        {
            // Any code with no branch above, including new server codes, is only logged and the
            // method returns false.
            DBG.Log(retCode);
        }

        return false;
    }

    /// <summary>
    /// Training-facility result check. It keeps the same contract as ArenaErrorCheck (true only for
    /// PRC_OK) and the same split on a null UIManager. Unlike the arena check, some UI branches
    /// also write to the error log, and gold and gem shortages open TermsNotSatisfyPopup instead of
    /// the notice popup.
    /// </summary>
    public bool ProductionTrainingErrorCheck(sbyte retCode)
    {

        // Without a UI only the log is written. The three PRC_BY_* session codes have no branch
        // here and end at DBG.Log.
        if (UIManager.s_Instance == null)
        {
            if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
                return true;
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_PLAYER_SLOT_NUM_FULL)
            {
                DBG.LogError("슬롯 번호가 초과 되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_NOT_OPEN)
            {
                DBG.LogError("수련장이 오픈 되지 않았습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_TRAINNING_NOWTRAINING)
            {
                DBG.LogError("아직 수련 중입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_GOLD)
            {
                DBG.LogError("골드가 부족합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_GEM)
            {
                DBG.LogError("보석이 부족합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NO_HERO_INFO)
            {
                DBG.LogError("영웅정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_GRADE_OVER)
            {
                DBG.LogError("수련장 등급보다 수련 횟수가 많습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_POINT_MAX)
            {
                DBG.LogError("최대 5포인트까지 수련이 가능합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_TRAINNING_TIMEOUT)
            {
                DBG.LogError("수련 완료를 해야 합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_HERO_LEVEL)
            {
                DBG.LogError("영웅레벨 보다 수련 횟수가 많습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_NOT_TRAINNING)
            {
                DBG.LogError("수련 중이 아닙니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_GRADE_MAX)
            {
                DBG.LogError("이미 최대 등급입니다.");
            }
            else
            {
                DBG.Log(retCode);
            }

            return false;
        }

        if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
            return true;
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_PLAYER_SLOT_NUM_FULL)
        {
            // The first three UI branches log the same translated string they display, so the log
            // and the popup read alike.
            DBG.LogError(Translation.GetStr(357));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(357));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_NOT_OPEN)
        {
            DBG.LogError(Translation.GetStr(358));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(358));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_TRAINNING_NOWTRAINING)
        {
            DBG.LogError(Translation.GetStr(359));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(359));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_GOLD)
        {
            // For currency shortages the log line uses fixed text, not Translation.
            // TermsNotSatisfyPopup picks its content from a TermsNotSatisfyKind_E value (Gold
            // here, Gem below) instead of a text id.
            DBG.LogError("골드가 부족합니다");
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NOT_ENOUGH_GEM)
        {
            DBG.LogError("보석이 부족합니다");
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_NO_HERO_INFO)
        {
            // This branch logs fixed text but displays translated text 360, so the log and the
            // popup come from different sources.
            DBG.LogError("영웅정보가 없습니다");
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(360));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_GRADE_OVER)
        {
            // The branches from PRC_DOJO_GRADE_OVER to PRC_DOJO_GRADE_MAX only show a notice,
            // using ids 361 to 366 in branch order, and write nothing to the log.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(361));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_POINT_MAX)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(362));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_TRAINNING_TIMEOUT)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(363));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_HERO_LEVEL)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(364));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_NOT_TRAINNING)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(365));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DOJO_GRADE_MAX)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(366));
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_DAILY_INIT)
        {
            // These are the same session warning branches as in ArenaErrorCheck, with the same
            // state for each code.
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_RESTART)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_SOMEONE_LOGIN)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
        }
        else
        {
            // Unlisted codes are logged by value and the method returns false.
            DBG.Log(retCode);
        }

        return false;
    }

    /// <summary>
    /// Island league result check for PRC_BGGI_* codes plus the shared PRC_DB_ERR and session
    /// codes. Both branches test the codes in the same order, with PRC_BGGI_BAD_ARENA_TYPE last.
    /// The session warnings exist only in the UI branch.
    /// </summary>
    public bool GoldenIslandErrorCheck(sbyte retCode)
    {
        // Without a UI each known code writes a fixed message to the error log. The PRC_BY_*
        // session codes are not listed and go to DBG.Log.
        if (UIManager.s_Instance == null)
        {
            if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
                return true;
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_LEAGUE_TYPE)
            {
                DBG.LogError("리그 타입이 잘못 되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_INPUT)
            {
                DBG.LogError("데이터 입력이 잘못 되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_DAILY_REWARD)
            {
                DBG.LogError("이미 일일보상을 수령하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_WEEKLY_REWARD)
            {
                DBG.LogError("이미 주간보상을 수령하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_DAILY_REWARD)
            {
                DBG.LogError("일일보상을 수령 할 수 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_WEEKLY_REWARD)
            {
                DBG.LogError("주간보상을 수령 할 수 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_RANK_INFO)
            {
                DBG.LogError("랭킹 정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NOT_RANKER)
            {
                DBG.LogError("등록 되어있지 않습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_GUILD_RANK_INFO)
            {
                DBG.LogError("길드의 랭킹정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_GUILD_INFO)
            {
                DBG.LogError("길드 정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NOT_MY_GUILD)
            {
                DBG.LogError("길드에 가입되어 있지않습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_GUILD_WEEKLY_REWARD)
            {
                DBG.LogError("이미 길드 주간보상을 수령하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_GUILD_WEEKLY_REWARD)
            {
                DBG.LogError("길드 주간 보상을 받을 수 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DB_ERR)
            {
                DBG.LogError("DB 에러입니다. (error code: 102)");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_ARENA_TYPE)
            {
                DBG.LogError("아레나 타입이 맞지 않습니다. (error code: 103)");
            }
            else
            {
                DBG.Log(retCode);
            }

            return false;
        }

        if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
            return true;
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_LEAGUE_TYPE)
        {
            // Only the first three UI branches (bad league type, bad input, daily reward already
            // taken) also log the translated text; the remaining branches only show the popup.
            DBG.LogError(Translation.GetStr(2262));   
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2262));    //리그 타입이 잘못 되었습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_INPUT)
        {
            DBG.LogError(Translation.GetStr(2263)); 
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2263));    //입력에 오류가 있습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_DAILY_REWARD)
        {
            DBG.LogError(Translation.GetStr(2264));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2264));    //이미 일일보상을 수령하였습니다.        
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_WEEKLY_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2265));   //이미 주간보상을 수령하였습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_DAILY_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2666));   //일일보상을 수령 할 수 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_WEEKLY_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2267));   //주간보상을 수령 할 수 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_RANK_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2268));  //랭킹정보가 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NOT_RANKER)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2269));   //등록 되어있지 않습니다.
        }       
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_GUILD_RANK_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2270));   //길드 랭킹 정보가 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NO_GUILD_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2271));   //길드 정보가 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_NOT_MY_GUILD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2272));   //길드에 가입되어 있지 않습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_ALREADY_GUILD_WEEKLY_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2273));   //이미 길드 주간보상을 수령하였습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_CAN_NOT_GUILD_WEEKLY_REWARD)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2274));   //길드 주간보상을 받을 수 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DB_ERR)
        {
            // PRC_DB_ERR shows text 307, the same id ArenaErrorCheck uses for its DB error.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(307));   //[DB 에러] 잠시 후 재시도 해주세요.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGGI_BAD_ARENA_TYPE)
        {
            // Text 308 is also what HuntingIslandErrorCheck shows for PRC_ERROR.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(308));   //아레나 타입이 맞지 않습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_DAILY_INIT)
        {
            // Session warnings work as in the other checks: activate warningPopup, then pass it
            // the matching ConnectWarningState_E.
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_RESTART)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BY_SOMEONE_LOGIN)
        {
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
        }
        else
        {
            // Any other code is logged by value and the method returns false.
            DBG.Log(retCode);
        }

        return false;
    }

    /// <summary>
    /// Hunting island and boss raid result check for PRC_BGHI_* codes plus PRC_ERROR. It has no
    /// PRC_BY_* branches; PRC_BGHI_SESSION_EXPIRY opens the warning popup instead. The UI branch
    /// handles two codes the no-UI branch does not, PRC_BGHI_NOT_ENOUGH_HERO_CNT and
    /// PRC_BGHI_NOT_FOUND_ONAIR_PERSONAL_SCORE_INFO. Without a UI those two reach DBG.Log.
    /// </summary>
    public bool HuntingIslandErrorCheck(sbyte retCode)
    {
        // Without a UI each of the seventeen listed failure codes writes a fixed message to the
        // error log; anything else is logged by value.
        if (UIManager.s_Instance == null)
        {
            if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
                return true;
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_ALREADY_FOR_BOSSRAID)
            {
                DBG.LogError("이미 보스가 존재합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_ALREADY_FINISH_FOR_BOSSRAID)
            {
                DBG.LogError("이미 완료된 보스 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_DAILY_REWARD)
            {
                DBG.LogError("이미 일일보상을 수령하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_INVALID_TIME_FOR_BOSSRAID)
            {
                DBG.LogError("시간이 지난 보스 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_CASH_ERR_FOR_BOSSRAID)
            {
                DBG.LogError("캐시 에러입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_CALCULATING_BOSSRAID)
            {
                DBG.LogError("보스가 정산중입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_DB_ERR_FOR_BOSSRAID)
            {
                DBG.LogError("데이터 베이스 에러입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_SESSION_EXPIRY)
            {
                DBG.LogError("세션이 만료 되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BAD_INPUT)
            {
                DBG.LogError("입력이 잘못되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_INVALID_IDX_FOR_BOSSRAID)
            {
                DBG.LogError("존재하지 않는 보스레이드 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_HISTROY_NOT_FOUND_FOR_BOSSRAID)
            {
                DBG.LogError("존재하지 않는 유저의 기록입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_OVER_BATTLE_CODE)
            {
                DBG.LogError("이미 만료된 전투입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_FOUND_GUILD_INFO)
            {
                DBG.LogError("길드정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_ACTIVE_GUILD_BUFF)
            {
                DBG.LogError("푸른군도 길드 버프가 이미 발동중 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_ENOUGH_TICKET)
            {
                DBG.LogError("입장권이 부족합니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_FOUND_PERSONAL_SCORE_INFO)
            {
                DBG.LogError("푸른군도 개별 전투 정보가 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ERROR)
            {
                DBG.LogError("서버 에러입니다.");
            }
            else
            {
                DBG.Log(retCode);
            }

            return false;
        }

        // Text ids here do not follow branch order. For example, INVALID_TIME shows 2303, CASH_ERR
        // 2305 and CALCULATING 2304. Look each id up by its branch rather than by its position.
        if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
            return true;
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_ALREADY_FOR_BOSSRAID)
        {
            // The first three branches and the PRC_BGHI_BAD_INPUT branch also log the translated
            // text; the rest only display it.
            DBG.LogError(Translation.GetStr(2301));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2301));    //이미 보스가 존재합니다. 
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_ALREADY_FINISH_FOR_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2302));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2302));    //이미 완료된 보스 입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_DAILY_REWARD)
        {
            DBG.LogError(Translation.GetStr(2307));         
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2307));    //이미 일일보상을 수령하였습니다.
        }       
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_INVALID_TIME_FOR_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2303));    //시간이 지난 보스 입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_CASH_ERR_FOR_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2305));    //캐시 에러입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_CALCULATING_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2304));    //보스가 정산중입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_DB_ERR_FOR_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2309));    //데이터 베이스 에러입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_SESSION_EXPIRY)
        {
            // Session expiry shows a warning state rather than a notice text, and uses DailyInit,
            // the state the other checks use for PRC_BY_DAILY_INIT.
            s_Instance.warningPopup.gameObject.SetActive(true);
            s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BAD_INPUT)
        {
            // Bad input reuses text 2263, the id GoldenIslandErrorCheck shows for
            // PRC_BGGI_BAD_INPUT, and like that branch it logs the text too.
            DBG.LogError(Translation.GetStr(2263)); 
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2263));    //입력이 잘못되었습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_BOSS_INVALID_IDX_FOR_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2300));    //존재하지 않는 보스레이드 입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_HISTROY_NOT_FOUND_FOR_BOSSRAID)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2306));    //존재하지 않는 유저의 기록입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ERROR)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(308));    //서버 오류가 발생하였습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_OVER_BATTLE_CODE)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2299));    //이미 만료된 전투입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_FOUND_GUILD_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2308));    //길드정보가 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_ALREADY_ACTIVE_GUILD_BUFF)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2341));    //푸른군도 길드 버프가 이미 발동중 입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_ENOUGH_TICKET)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2343));    //입장권이 부족합니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_FOUND_PERSONAL_SCORE_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2344));    //개인점수 정보가 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_ENOUGH_HERO_CNT)
        {
            // This branch and the next exist only on the UI path.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));    //보유중인 영웅카드가 리스트에 배치해야 할 카드보다 적습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BGHI_NOT_FOUND_ONAIR_PERSONAL_SCORE_INFO)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2345));    //개인점수 정보가 없습니다.
        }
        else
        {
            // Unhandled codes are logged by value and the method returns false.
            DBG.Log(retCode);
        }

        return false;
    }

    /// <summary>
    /// Event boss raid result check for PRC_EVENT_BOSS_* codes and PRC_BAD_INPUT. Every UI branch
    /// logs its translated text and then shows the same text in the notice popup. The UI branch has
    /// no session warning branches and no branches for PRC_DISCONNECT_GAMEMSTR or PRC_ERROR. With a
    /// UI those two reach DBG.Log(retCode) and return false.
    /// </summary>
    public bool EventBossRaidErrorCheck(sbyte retCode)
    {
        // Without a UI, PRC_DISCONNECT_GAMEMSTR and PRC_ERROR are logged as errors along with the
        // event boss codes.
        if (UIManager.s_Instance == null)
        {
            if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
                return true;
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BAD_INPUT)
            {
                DBG.LogError("입력이 잘못되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_INVITE)
            {
                DBG.LogError("이미 공유된 보스입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CALCULATING_BOSSRAID)
            {
                DBG.LogError("정산중인 보스 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_FINISH_FOR_BOSSRAID)
            {
                DBG.LogError("이미 종료된 보스 입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_ATTACK)
            {
                DBG.LogError("이미 도한 보스입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CANT_ATTACK)
            {
                DBG.LogError("토벌이 가능한 보스입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_FOR_BOSSRAID)
            {
                DBG.LogError("보스 정보가 존재하지 않습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_HISTROY_NOT_FOUND_FOR_BOSSRAID)
            {
                DBG.LogError("존재하지 않는 미참가한 레이드입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_USER_FOR_BOSSRAID)
            {
                DBG.LogError("개인 참가 이력이 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_HISTORY_CACHE_ERR_FOR_BOSSRAID)
            {
                DBG.LogError("이력 관련 캐시 에러입니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_END_FOR_BOSSRAID)
            {
                DBG.LogError("이미 전투시간이 초과 되었습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_REWARD_FOR_BOSSRAID)
            {
                DBG.LogError("이미 보상을 수령하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CANT_REWARD_FOR_BOSSRAID)
            {
                DBG.LogError("보상을 받을 수 없습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_PLAYER_FOR_BOSSRAID)
            {
                DBG.LogError("유저 정보가 존재하지 않습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_DISCONNECT_GAMEMSTR)
            {
                DBG.LogError("DB오류가 발생하였습니다.");
            }
            else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_ERROR)
            {
                DBG.LogError("서버 오류가 발생하였습니다.");
            }
            else
            {
                DBG.Log(retCode);
            }

            return false;
        }

        if (retCode == (sbyte)ZX.ePacketRetCode.PRC_OK)
            return true;
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_BAD_INPUT)
        {
            // Each branch fetches its text twice, once for the log and once for the popup. The ids
            // run from 2409 to 2422, but not in branch order: ALREADY_FINISH (2413) is tested
            // before CALCULATING (2412).
            DBG.LogError(Translation.GetStr(2409));    
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2409));    //입력이 잘못되었습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_INVITE)
        {
            DBG.LogError(Translation.GetStr(2410));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2410));    //이미 공유된 보스입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_FINISH_FOR_BOSSRAID)
        {   
            DBG.LogError(Translation.GetStr(2413));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2413));    //이미 종료된 보스입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CALCULATING_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2412));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2412));    //정산중인 보스입니다.
        }      
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_ATTACK)
        {
            DBG.LogError(Translation.GetStr(2414));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2414));    //이미 도한한 보스입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CANT_ATTACK)
        {
            DBG.LogError(Translation.GetStr(2411));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2411));    //아직 도전 할 수 없는 보스입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_FOR_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2415));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2415));    //존재하지 않는 보스입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_HISTROY_NOT_FOUND_FOR_BOSSRAID)
        {  
            DBG.LogError(Translation.GetStr(2416));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2416));    //존재하지 않는 미참가한 레이드입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_USER_FOR_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2417));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2417));    //개인 참가 이력이 없습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_HISTORY_CACHE_ERR_FOR_BOSSRAID)
        {  
            DBG.LogError(Translation.GetStr(2418));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2418));    //이력 관련 캐시 에러입니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_END_FOR_BOSSRAID)
        {  
            DBG.LogError(Translation.GetStr(2419));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2419));    //이미 전투시간이 초과되었습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_ALREADY_REWARD_FOR_BOSSRAID)
        {   
            DBG.LogError(Translation.GetStr(2420));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2420));    //이미 보상을 수령하였습니다.
        }
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_CANT_REWARD_FOR_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2421));
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2421));    //보상을 받을 수 없습니다.
        }        
        else if (retCode == (sbyte)ZX.ePacketRetCode.PRC_EVENT_BOSS_NOT_FOUND_PLAYER_FOR_BOSSRAID)
        {
            DBG.LogError(Translation.GetStr(2422));    
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2422));    //유저정보가 존재하지 않습니다.
        }
        else
        {
            // Codes without a branch, including PRC_ERROR when a UI exists, are only logged by
            // value.
            DBG.Log(retCode);
        }

        return false;
    }

    /// <summary>
    /// Wraps one server reward entry as a RewardItem, records it in m_rewardItemInfo for
    /// SetApplyReward, and returns the newly built item. With bDupItem true every call appends its
    /// own entry. With false, a stackable kind whose vnum is already in the list is merged into
    /// that entry instead of being appended.
    /// </summary>
    public RewardItem SetRewardItem(SvrRewardItem svrRewardItem, bool bDupItem = false) {
        // The constructor reads svrRewardItem. totalCnt is set below only for the listed kinds;
        // other kinds keep whatever value the constructor gives it.
        RewardItem item = new RewardItem(svrRewardItem);

        // For these kinds totalCnt starts equal to cnt, so a later merge adds whole counts. Hero
        // and SoulStone are set here even though the merge switch below leaves them out.
        switch (item.itemKind)
        {
            case eItemKind.Hero:
            case eItemKind.Seed:
            case eItemKind.Item:
            case eItemKind.SoulStone:
            case eItemKind.Gold:
            case eItemKind.Gem:
            case eItemKind.Shoes:
            case eItemKind.SkillGem:
            case eItemKind.FriendShip:
            case eItemKind.EventCoin:
            case eItemKind.ShoesTicket:
            case eItemKind.Coin1:
            case eItemKind.Coin2:
            case eItemKind.Coin3:
            case eItemKind.Coin4:
            case eItemKind.Coin5:
                item.totalCnt = item.cnt;
                break;
        }

        // bDupItem skips the vnum scan, so two rewards with the same vnum remain two list entries
        // and are applied one by one.
        if (bDupItem) {
            m_rewardItemInfo.Add(item);
        }
        else {
            // bSkip records whether at least one existing entry took the new count.
            bool bSkip = false;
            // The scan does not stop at the first match: if several entries share this vnum, each
            // of them receives the count.
            for (int i = 0; i < m_rewardItemInfo.Count; ++i) {
                RewardItem compareItem = m_rewardItemInfo[i];
                // Matching uses vnum only; the kind tested below is the new item's, not
                // compareItem's.
                if (compareItem.vnum == item.vnum) {
                    // Hero and SoulStone are not in this switch, so a repeated Hero or SoulStone
                    // vnum never merges and is appended as a new entry. The same holds for any
                    // kind not listed here.
                    switch(item.itemKind)
                    {
                        case eItemKind.Seed:
                        case eItemKind.Item:
                        case eItemKind.Gold:
                        case eItemKind.Gem:
                        case eItemKind.Shoes:
                        case eItemKind.SkillGem:
                        case eItemKind.FriendShip:
                        case eItemKind.EventCoin:
                        case eItemKind.ShoesTicket:
                        case eItemKind.Coin1:
                        case eItemKind.Coin2:
                        case eItemKind.Coin3:
                        case eItemKind.Coin4:
                        case eItemKind.Coin5:
                            // Example: the list holds a Gold entry with totalCnt 100, and a Gold
                            // reward with cnt 50 and the same vnum arrives. Its totalCnt is 50,
                            // compareItem.totalCnt goes from 100 to 150, and the new item is not
                            // added.
                            compareItem.totalCnt += item.totalCnt;
                            bSkip = true;
                            break;
                    }
                }
            }
            // The new item is appended only when no stackable match was found, which includes the
            // case of an empty list.
            if (!bSkip) {
                m_rewardItemInfo.Add(item);
            }
        }

        // The returned object is the fresh item even when its count was merged into another entry,
        // so its totalCnt is this reward's own amount, not the running total.
        return item;
    }

    /// <summary>
    /// Hands every collected reward to AddRewardItemToInven in list order, then calls the notify
    /// data and empties the list. Call it after the SetRewardItem calls for one reward batch.
    /// </summary>
    public void SetApplyReward() {
        // The loop already handles an empty list. Either way, setNotify and Clear still run.
        if (m_rewardItemInfo.Count > 0) {
            for (int i = 0; i < m_rewardItemInfo.Count; ++i) {
                AddRewardItemToInven(m_rewardItemInfo[i]);
            }
        }

        // setNotify runs once per call, after all entries have been passed to
        // AddRewardItemToInven, even when there were none.
        m_InfoNotifyData.setNotify();
        // Clearing last means the next batch of SetRewardItem calls starts from an empty list, so
        // no entry is applied twice and no merge reaches into an earlier batch.
        m_rewardItemInfo.Clear();
    }
}
