/*
 * Drives the skill section of the hero settings screen. SettingSkill binds a BaseObj and fills the
 * HeroPlaceSkillCell slots, showing a number of them that depends on hero rank and locking slots
 * by grade and level. Update polls the global skill point count every frame, refreshes the stone
 * counter and buy button, and reruns RefreshSettingSkill whenever the count differs from
 * mi_OldSkillPoint. Cells call back into ShowSkillInfo to open a detail popup, which the next left
 * mouse button release closes. SettingSkill must run first, since RefreshSettingSkill reads the
 * stored m_BaseObj.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 몬스터 세팅창에서 Skill 부분.
// 스킬에 대한 데이터 호출

public class HeroPlaceSkill : MonoBehaviour {

    public GameObject mg_SkillInfoPopup;       // 스킬 정보 팝업
    public Text mt_SkillInfo;                  // 스킬 정보 내용
    public Text mt_SkillRealInfo;              // Hide 효과가 있어서 따로 관리

    public GameObject mg_SkillStoneBuyBtn;     //  + 버튼(구매)
    public Text mt_SkillStone;                 // 스킬석 개수

    /// <summary>
    /// Indexed by skill slot: cell i shows skillSlot[i] and is gated by skillOpenLevel[i].
    /// </summary>
    public HeroPlaceSkillCell[] m_HeroPlaceSkillCell;         // 스킬 셀 1 ~ 5

    private BaseObj m_BaseObj;

    private long ml_TickTime;                                              //!< 스킬 포인트 관련 타임변수, 타임 시간
    private bool mb_TimeStart;                                             //!< 스킬 포인트 관련 타임변수, 타임 시작 여부
    /// <summary>
    /// Skill point count seen at the last refresh; Update compares against it to detect changes
    /// made elsewhere.
    /// </summary>
    int mi_OldSkillPoint;

    /// <summary>
    /// Stores bo for later refreshes, then for each cell decides visibility, lock state and
    /// content.
    /// </summary>
    public void SettingSkill(BaseObj bo) {
        m_BaseObj = bo;

        for (int i = 0; i < m_HeroPlaceSkillCell.Length; i++) {
            // Every cell starts active, and rank then caps how many stay visible: D and C show
            // one, B two, A three, S four, and any other rank shows all. For rank B, cells 2 and
            // up are hidden and skip the rest of the loop.
            m_HeroPlaceSkillCell[i].gameObject.SetActive(true);

            // 몬스터 등급에 따른 스킬 셋팅
            if (m_BaseObj.heroElement.heroRank == eRankType.Rank_D || m_BaseObj.heroElement.heroRank == eRankType.Rank_C) {
                if (i > 0) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_B) {
                if (i > 1) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_A) {
                if (i > 2) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_S) {
                if (i > 3) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            }

            // A cell unlocks only when the hero's grade is above 0 and its level reaches
            // skillOpenLevel for that slot; an open level of 20 with hero level 18 keeps it
            // locked. LockCheck must come before SkillSetting, which reads the lock state to pick
            // the level-up button sprite.
            if (m_BaseObj.m_iGrade > 0) {
                if (EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[i] <= m_BaseObj.m_iHeroLevel) {
                    m_HeroPlaceSkillCell[i].LockCheck(false);
                } else {
                    m_HeroPlaceSkillCell[i].LockCheck(true);
                }
            } else {
                m_HeroPlaceSkillCell[i].LockCheck(true);
            }

            m_HeroPlaceSkillCell[i].SkillSetting(i, m_BaseObj.skillSlot[i], m_BaseObj);
        }
        // Recording the current point count here stops the next Update from treating it as a
        // change and refreshing again.
        mi_OldSkillPoint = EpicTales.s_Instance.m_iSkillPoint;
    }

    /// <summary>
    /// Same as SettingSkill, then re-evaluates the skill notify badge.
    /// </summary>
    public void RefreshSettingSkill() {     // 갱신까지 필요해질때
        for (int i = 0; i < m_HeroPlaceSkillCell.Length; i++) {
            m_HeroPlaceSkillCell[i].gameObject.SetActive(true);

            // 몬스터 등급에 따른 스킬 셋팅
            if (m_BaseObj.heroElement.heroRank == eRankType.Rank_D || m_BaseObj.heroElement.heroRank == eRankType.Rank_C) {
                if (i > 0) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_B) {
                if (i > 1) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_A) {
                if (i > 2) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            } else if (m_BaseObj.heroElement.heroRank == eRankType.Rank_S) {
                if (i > 3) {
                    m_HeroPlaceSkillCell[i].gameObject.SetActive(false);
                    continue;
                }
            }
            
            // As in SettingSkill, a grade 0 hero has every slot locked whatever its level.
            if (m_BaseObj.m_iGrade > 0 && EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[i] <= m_BaseObj.m_iHeroLevel) {
                m_HeroPlaceSkillCell[i].LockCheck(false);
            } else {
                m_HeroPlaceSkillCell[i].LockCheck(true);
            }
            m_HeroPlaceSkillCell[i].SkillSetting(i, m_BaseObj.skillSlot[i], m_BaseObj);
        }
        mi_OldSkillPoint = EpicTales.s_Instance.m_iSkillPoint;
        // The badge is cleared first, then turned on if any SkillLevelUp state for this hero's
        // vnum is true.
        UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mg_SkillNotify.SetActive(false);
        List<bool> skillNotify = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(m_BaseObj.m_iVnum).getState(NotifyType_e.SkillLevelUp);
        for (int i = 0; i < skillNotify.Count; i++) {
            if (skillNotify[i]) {
                UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mg_SkillNotify.SetActive(true);
                break;
            }
        }
    }

    // 스킬스톤 시간체크
    private void SkillStoneTimeCheck() {
        string skillStoneTime = string.Empty;

        // Below the basic cap, the regeneration timer is rounded up by a second: m_fSkillPointTime
        // 125.4 gives 126, shown as 2:06. At or above the cap the text is MAX.
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_iSkillPoint < EpicTales.s_Instance.m_iBasicSkillPoint) {
            int iRemainTime = (int)EpicTales.s_Instance.m_fSkillPointTime + 1;
            int iMin = iRemainTime / 60;
            int iSec = iRemainTime % 60;

            skillStoneTime = string.Format("{0:0}:{1:00}", iMin, iSec);
        }
        else {
            skillStoneTime = "MAX";
        }

        // The label reads current/cap (timer), for example 3/5 (2:06).
        mt_SkillStone.text = string.Format("{0}/{1} ({2})", EpicTales.s_Instance.m_iSkillPoint,
                                                      EpicTales.s_Instance.m_iBasicSkillPoint,
                                                      skillStoneTime);
    }

    /// <summary>
    /// Ignored while the popup is already open; ypos is not used here.
    /// </summary>
    public void ShowSkillInfo(BaseObj obj, ProtoSkill ps, float ypos, int SkillSlot) {
        if (mg_SkillInfoPopup.activeSelf)
            return;

        mg_SkillInfoPopup.SetActive(true);

        // Each value is initData plus growData for every level above 1: init 10, grow 2 and level
        // 3 give 14. The description format takes the first five values, so skillData needs at
        // least five entries.
        List<float> skillValue = new List<float>();
        for (int i = 0; i < ps.skillData.Count; i++) {
            skillValue.Add(ps.skillData[i].initData + ps.skillData[i].growData * (ps.m_iLevel - 1));
        }

        string skillDesc = string.Empty;
        skillDesc = string.Format(Translation.GetStr(ps.m_iSkillValueDescID), skillValue[0].ToString("0.#"), skillValue[1].ToString("0.#"), skillValue[2].ToString("0.#"), skillValue[3].ToString("0.#"), skillValue[4].ToString("0.#"));

        // Both strings carry the same text and sizes, and only SkillRealInfo keeps the color tags.
        // The plain one goes to mt_SkillInfo and the colored one to mt_SkillRealInfo.
        string SkillRealInfo = string.Empty;               // 진짜로 보여지는 정보
        string SkillFakeInfo = string.Empty;               // 색 제거한 버전

        if (obj.m_iGrade > 0) {
            // skillOpenLevel is indexed by slot, as in the cells.
            if (EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[SkillSlot] <= obj.m_iHeroLevel) {

                // The max test matches HeroPlaceSkillCell: no next entry in the table, or a next
                // required level above endGrade * 10 + 10, counts as maxed. With endGrade 2 that
                // limit is 30.
                if (ps.m_iLevel + 1 >= ps.m_arrSkillReqLevel.Count) {    // max
                    SkillRealInfo = string.Format("<color=#FFC600><size=28>{0}</size></color>\n\n{1}\n\n<color=#F2CB61><size=22>{2}</size></color>\n\n<color=red><size=20>{3}</size></color>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, Translation.GetStr(270));
                    SkillFakeInfo = string.Format("<size=28>{0}</size>\n\n{1}\n\n<size=22>{2}</size>\n\n<size=20>{3}</size>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, Translation.GetStr(270));
                }
                else if (ps.m_arrSkillReqLevel[ps.m_iLevel+1] > ((obj.heroElement.endGrade * 10) + 10)) {     // next grade != 0
                    SkillRealInfo = string.Format("<color=#FFC600><size=28>{0}</size></color>\n\n{1}\n\n<color=#F2CB61><size=22>{2}</size></color>\n\n<color=red><size=20>{3}</size></color>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, Translation.GetStr(270));
                    SkillFakeInfo = string.Format("<size=28>{0}</size>\n\n{1}\n\n<size=22>{2}</size>\n\n<size=20>{3}</size>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, Translation.GetStr(270));
                }
                else {
                    // Otherwise the red line shows the hero level needed for the next skill level.
                    int iReqLevel = ps.m_arrSkillReqLevel[ps.m_iLevel + 1];

                    string tempReqLevel = string.Format(Translation.GetStr(271), iReqLevel);
                    SkillRealInfo = string.Format("<color=#FFC600><size=28>{0}</size></color>\n\n{1}\n\n<color=#F2CB61><size=22>{2}</size></color>\n\n<color=red><size=20>{3}</size></color>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리
                    SkillFakeInfo = string.Format("<size=28>{0}</size>\n\n{1}\n\n<size=22>{2}</size>\n\n<size=20>{3}</size>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리
                }
            }
            else {
                // For a locked slot, the red line uses the required level of the current skill
                // level with a different text ID.
                int iReqLevel = ps.m_arrSkillReqLevel[ps.m_iLevel];

                string tempReqLevel = string.Format(Translation.GetStr(609), iReqLevel);
                SkillRealInfo = string.Format("<color=#FFC600><size=28>{0}</size></color>\n\n{1}\n\n<color=#F2CB61><size=22>{2}</size></color>\n\n<color=red><size=20>{3}</size></color>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리

                SkillFakeInfo = string.Format("<size=28>{0}</size>\n\n{1}\n\n<size=22>{2}</size>\n\n<size=20>{3}</size>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리
            }
        }
        else {                // 미보유
            // A grade 0 hero gets the same text as a locked slot.
            int iReqLevel = ps.m_arrSkillReqLevel[ps.m_iLevel];

            string tempReqLevel = string.Format(Translation.GetStr(609), iReqLevel);
            SkillRealInfo = string.Format("<color=#FFC600><size=28>{0}</size></color>\n\n{1}\n\n<color=#F2CB61><size=22>{2}</size></color>\n\n<color=red><size=20>{3}</size></color>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리
            SkillFakeInfo = string.Format("<size=28>{0}</size>\n\n{1}\n\n<size=22>{2}</size>\n\n<size=20>{3}</size>", Translation.GetStr(ps.m_iSkillNameID), Translation.GetStr(ps.m_iSkillDescriptID), skillDesc, tempReqLevel);   // UI 정리
        }

        mt_SkillInfo.text = SkillFakeInfo;
        mt_SkillRealInfo.text = SkillRealInfo;
    }

    void Update() {
        if (EpicTales.s_Instance == null)   // OngameUI 안에 포함되서 팅기는 버그 때문에 추가
            return;
        
        // Runs every frame, so the timer text follows m_fSkillPointTime continuously.
        SkillStoneTimeCheck();

        // Points changed since the last frame, whether spent by a level-up or regenerated, so cell
        // buttons and badges are rebuilt.
        if (mi_OldSkillPoint != EpicTales.s_Instance.m_iSkillPoint) {
            RefreshSettingSkill();
        }

        // Any left mouse button release anywhere closes an open info popup.
        if (mg_SkillInfoPopup.activeSelf && Input.GetMouseButtonUp(0)) {
            mg_SkillInfoPopup.SetActive(false);
        }

        // With no points the buy button appears and the counter shifts left to make room;
        // otherwise the button is hidden and the counter moves back.
        if (EpicTales.s_Instance.m_iSkillPoint <= 0) {
            mg_SkillStoneBuyBtn.SetActive(true);
            mt_SkillStone.transform.localPosition = new Vector3(-30f, 1f, 0f);
        }
        else {
            if (mg_SkillStoneBuyBtn.activeSelf) {
                mg_SkillStoneBuyBtn.SetActive(false);
            }
            mt_SkillStone.transform.localPosition = new Vector3(27f, 1f, 0f);
        }

        // Stored after the checks so that each change is acted on once.
        mi_OldSkillPoint = EpicTales.s_Instance.m_iSkillPoint;
    }

    /// <summary>
    /// Opens the skill gem purchase popup unless m_iSkillGemExchangeCnt has reached 20, in which
    /// case a notice is shown instead.
    /// </summary>
    public void ClickBuySkill() {
        // 스킬석 구매시, 일일 구매 한도 체크
        if (EpicTales.s_Instance.m_iSkillGemExchangeCnt >= 20) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));
            return;
        }

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.SkillGemBuyPopup, false);
        UIManager.s_Instance.m_SkillGemBuyPopup.SettingPopup(true);
    }
}
