/*
 * Represents one skill slot in the hero settings skill list. SkillSetting fills its icon, name,
 * level, cost and level-up button state from a ProtoSkill and BaseObj, and LockCheck toggles its
 * lock overlay. A level-up click runs client-side checks, then a coroutine sends the request to
 * the game server, applies the returned level, gold and skill gem counts, and asks the menu's
 * HeroPlaceSkill to rebuild every cell. mb_SendSkillLevelUp blocks a second request until the
 * response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;


public class HeroPlaceSkillCell : MonoBehaviour {

    public Image mi_SkillIcon;                  // 스킬 아이콘
    public Image mi_SkillFrame;                 // 스킬 외곽선 (별개수)
    public Image mi_SkillUpBtnImage;            // 스킬 업버튼 이미지
    public Sprite[] msp_SkillUpImage;           // 0: lvup button 1: lvup button lock

    public Text mt_SkillName;                   // 스킬 이름
    public Text mt_SkillLevel;                  // 스킬 레벨
    public Text mt_SkillMoney;                  // 스킬 업에 필요한 돈

    public GameObject mg_Lock;                  // 스킬 잠금
    public GameObject mg_NotifyIcon;            // notify icon
    public GameObject mg_GoodsObj;              // 재화 아이콘

    private int mi_SkillSlot;                   // 스킬 슬롯

    private ProtoSkill m_ProtoSkill;
    BaseObj m_BaseObj;

    private bool mb_isLeaderSkill = false;      // 리더 스킬 유무
    private bool mb_SendSkillLevelUp = false;   // network wait

    public void SkillSetting(int index, ProtoSkill ps, BaseObj bo, bool isLeaderSkill = false) {
        m_ProtoSkill = ps;
        m_BaseObj = bo;
        mb_isLeaderSkill = isLeaderSkill;
        mi_SkillSlot = index;

        // The frame sprite is chosen by slot number counted from 1.
        mi_SkillFrame.sprite = EpicTales.s_Instance.getSkillGradeFrameBG(index + 1);
        mi_SkillIcon.sprite = EpicTales.s_Instance.getSkillIcon(m_ProtoSkill.m_skillIcon);
        mt_SkillName.text = Translation.GetStr(m_ProtoSkill.m_iSkillNameID);
        mt_SkillLevel.text = m_ProtoSkill.m_iLevel.ToString();
        mg_GoodsObj.SetActive(true);

        // max level 인 경우
        if (m_ProtoSkill.m_iLevel + 1 >= m_ProtoSkill.m_arrSkillReqLevel.Count
              || m_ProtoSkill.m_arrSkillReqLevel[m_ProtoSkill.m_iLevel + 1] > ((m_BaseObj.heroElement.endGrade * 10) + 10)) {
            // At max level the cost shows the current level's gold, the button is greyed and the
            // currency icon is hidden. Max means there is no next entry in m_arrSkillReqLevel, or
            // the next required level is above endGrade * 10 + 10.
            mt_SkillMoney.text = m_ProtoSkill.m_arrSkillGold[m_ProtoSkill.m_iLevel].ToString("n0");
            mi_SkillUpBtnImage.sprite = msp_SkillUpImage[1];          //회색버튼
            mg_GoodsObj.SetActive(false);
        }
        else {  // next grade != 0
            // Otherwise the cost is the next level's gold. The button is active only if the slot
            // is unlocked and the hero meets that level's required hero level: a requirement of 25
            // at hero level 24 gives the grey sprite.
            mt_SkillMoney.text = m_ProtoSkill.m_arrSkillGold[m_ProtoSkill.m_iLevel + 1].ToString("n0");
            int iReqLevel = m_ProtoSkill.m_arrSkillReqLevel[m_ProtoSkill.m_iLevel + 1];

            // mg_Lock must already be set by LockCheck before this call.
            if (!mg_Lock.activeSelf) {      // 스킬 언락인 경우
                if (m_BaseObj.m_iHeroLevel < iReqLevel) {     // 필요 레벨 미달
                    mi_SkillUpBtnImage.sprite = msp_SkillUpImage[1];          //회색버튼
                }
                else {
                    mi_SkillUpBtnImage.sprite = msp_SkillUpImage[0];          // 하하반버튼
                }
            }
            else {  // 스킬 락인 경우
                mi_SkillUpBtnImage.sprite = msp_SkillUpImage[1];              //회색버튼 사실상 안나오는 부분임
            }
        }

        // 스킬 포인트가 없으면 스킬업 못하게 막음.
        if (EpicTales.s_Instance.m_iSkillPoint <= 0) {
            // This overrides whichever sprite was chosen above.
            mi_SkillUpBtnImage.sprite = msp_SkillUpImage[1];          //회색버튼
        }

        // Cleared on every call to SkillSetting.
        mg_NotifyIcon.SetActive(false);
    }

    public void LockCheck(bool st) {
        mg_Lock.SetActive(st);
    }

    public void ClickSkillUp() {
        // Checks run in order: pending request, connection, max level, hero level, skill points,
        // then gold. Each failure shows a popup and returns without sending.
        if (mb_SendSkillLevelUp) return;

        if (!NetworkMgr.IsConnected()) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        // max level
        if (m_ProtoSkill.m_iLevel + 1 >= m_ProtoSkill.m_arrSkillReqLevel.Count || m_ProtoSkill.m_arrSkillReqLevel[m_ProtoSkill.m_iLevel + 1] > ((m_BaseObj.heroElement.endGrade * 10) + 10) ) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(607));
            return;
        }

        // 레벨 체크
        if (m_BaseObj.m_iHeroLevel < m_ProtoSkill.m_arrSkillReqLevel[m_ProtoSkill.m_iLevel+1]) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(404));
            return;
        }

        // 스킬석이 없는 상태에서 스킬업을 시도하는 경우 구매 팝업 띄운다.
        if (EpicTales.s_Instance.m_iSkillPoint <= 0) {
            // 스킬석 구매시, 일일 구매 한도 체크
            if (EpicTales.s_Instance.m_iSkillGemExchangeCnt >= 20) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(205));
                return;
            }
       
            // With no points, the purchase popup opens instead, unless the exchange count has
            // reached 20.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.SkillGemBuyPopup, false);
            UIManager.s_Instance.m_SkillGemBuyPopup.SettingPopup(true);
            return;
        }
        else if(EpicTales.s_Instance.m_iGold<m_ProtoSkill.m_arrSkillGold[m_ProtoSkill.m_iLevel + 1])
        {
            //Gold 부족 구매 팝업
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);

            return;
        }

        // The flag is set before the coroutine starts and cleared only at its end, which covers
        // success and every failure branch. StartCoroutine gets the method name as a string, so
        // renaming coSkillUpgrade breaks this call.
        mb_SendSkillLevelUp = true;
        StartCoroutine("coSkillUpgrade");
    }

    IEnumerator coSkillUpgrade() {
        // Sends the hero vnum and this slot. On success Result1 is the new skill level, Result2
        // the gold total, and Result3 and Result4 go to SyncSkillGemFromServer.
        Response<short, int, int, float> Result = NetworkMgr.GameServer.SendOPREncrypted<short, int, int, float>("SendLevelUpSkill", m_BaseObj.m_iVnum, mi_SkillSlot);
        yield return Result.WaitUntilDoneWithLoadingBar();

        if (Result.IsSucceeded) {
            EpicTales.s_Instance.SetTrackEvent("p0ozix");

            m_ProtoSkill.m_iLevel = Result.Result1;
            EpicTales.s_Instance.m_iGold = Result.Result2;
            m_BaseObj.SetUpdateCharStat();
           
            //업적 스킬 강화 누적
            EpicTales.s_Instance.AchievementUpdate(57, 1);

            //튜토리얼용
            if (EpicTales.s_Instance.m_iQuestStep == 3){
                //첫번째 스킬
                EpicTales.s_Instance.QuestUpdate(4, 1);
            }
            else if (EpicTales.s_Instance.m_iQuestStep == 23) {
                //추가, 2nd 스킬
                EpicTales.s_Instance.QuestUpdate(24, 1);
            }

            EpicTales.s_Instance.SyncSkillGemFromServer( Result.Result3, Result.Result4);

            // The refresh goes through the menu's HeroPlaceSkill so every cell, badge and ability
            // panel is rebuilt, not just this cell.
            EpicTales.s_Instance.m_InfoNotifyData.setNotify(m_BaseObj.m_iVnum);
            UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSkill().RefreshSettingSkill();
            UIManager.s_Instance.m_HeroPlaceMenu.ReSettingAbilityInfo();
        }
        else if (Result.ReturnCode == (short)RETURN_FAIL.GOLD) {     // Gold
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (Result.ReturnCode == (short)RETURN_FAIL.SKILL_CANT_LEVELUP_BY_HERO_LEVEL) {    // 스킬 레벨 업
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(404));
        }
        else if (Result.ReturnCode == (short)RETURN_FAIL.SKILL_LEVEL_MAX_ERROR) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(405));
        }
        else if( Result.ReturnCode == (short)RETURN_FAIL.INCORRECT_GRADE) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(406));
        }
        else {
            NetworkMgr.Instance.ProcessError(Result);
            DBG.Log(Result.ReturnCode);
        }

        mb_SendSkillLevelUp = false;
    }

    public void ShowSkillInfo() {
        // Hands this cell's skill and slot to the shared popup in HeroPlaceSkill.
        UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSkill().ShowSkillInfo(m_BaseObj, m_ProtoSkill, this.transform.localPosition.y, mi_SkillSlot);
    }
}
