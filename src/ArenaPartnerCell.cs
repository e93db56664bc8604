/*
 * Shows one arena opponent in a cell and starts a battle against that opponent when asked. The
 * cell can be filled from a partner summary, or from a server arena record, which may also hide
 * the cell. The record overload saves the opponent id that StartArenaBattle later sends, so it
 * must run before a battle is started from this cell. The cell and the server reply both edit the
 * shared partner list EpicTales.s_Instance.m_ArenaPartner. Layout sets rejected entries to null,
 * and a successful reply puts the fresh detailed record in place of the old one. Selecting the
 * cell moves the arena menu's single highlight frame onto it.
 */
using Protocol_Arena;
using UnityEngine;
using UnityEngine.UI;

// 아레나 파트너 셀
public class ArenaPartnerCell : UIMenu {
    public int myIdx;                                           // 셀 인덱스
    public Image heroPortrait;                                  // 영웅 초상화
    public Text rankingText;                                    // 현재 순위
    public Text battlePowerText;                                // 전투력
    public Text partnerNameText;                                // 파트너 이름
    public Text partnerLordLvText;                              // 파트너 로드 레벨

    /// <summary>
    /// Record last given to the Arena overload. The summary overload does not touch it.
    /// </summary>
    ArenaSystem.Arena showingArenaInfo;
    ArenaPartnerInfo showingInfo;
    /// <summary>
    /// Opponent id sent with the battle request. Only the Arena overload sets it, and it does so
    /// before the empty-slot and rank checks, so a rejected record still leaves its id here.
    /// </summary>
    long _id;
    // 셀 정보 배치
    public void LayoutCellInfo(ArenaPartnerInfo info) {
        // Fills the text from a summary without any visibility check. Lord level and the battle id
        // keep whatever values they had.
        showingInfo = info;
        heroPortrait.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.portraitIdx].heroIcon);
        rankingText.text = string.Format(Translation.GetStr(4186), showingInfo.ranking);
        battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4190), showingInfo.battlePower);
        partnerNameText.text = showingInfo.partnerName;
    }

    // 셀 정보 배치
    public bool LayoutCellInfo(ArenaSystem.Arena info) {
        // A null record hides the cell and returns false so the caller knows nothing is shown.
        if(info == null) {
            gameObject.SetActive(false);
            return false;
        }
        showingArenaInfo = info;
        _id = info.Id;
        // 비어있는 셀이면
        if (showingArenaInfo == null || showingArenaInfo.Id == 0 || showingArenaInfo.Rank == 0) {
            gameObject.SetActive(false);
            return false;
        }
        // 자신 보다 못한 유저일 경우
        if (EpicTales.s_Instance.m_MyArenaRank != 0) {
            // A player rank of 0 skips this filter. Otherwise an opponent whose rank number is
            // equal to or greater than the player's own is rejected: its slot in the shared list
            // is nulled so later scans skip it, an error is logged, and the cell is hidden.
            if (EpicTales.s_Instance.m_MyArenaRank <= info.Rank) {       // 낮은 랭킹 정보
                for (int i = 0; i < EpicTales.s_Instance.m_ArenaPartner.Count; i++) {
                    // Finds the slot with ==, and stops at the first match.
                    if (EpicTales.s_Instance.m_ArenaPartner[i] == info) {
                        EpicTales.s_Instance.m_ArenaPartner[i] = null;
                        break;
                    }
                }
    
                DBG.LogError(Translation.GetStr(399));
                // The cell is hidden here, like the empty-slot path.
                gameObject.SetActive(false);
                return false;
            }
        }
        // 정상이면
        gameObject.SetActive(true);
        heroPortrait.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[showingArenaInfo.LordIcon].heroIcon);       
        rankingText.text = string.Format(Translation.GetStr(4186), showingArenaInfo.Rank);
        battlePowerText.text = showingArenaInfo.BattlePower.ToString();
        partnerNameText.text = showingArenaInfo.PlayerName;
        partnerLordLvText.text = showingArenaInfo.LordLevel.ToString();
        return true;
    }

    // 아레나 전투
    public void StartArenaBattle() {
        // A battle needs both a finished cooldown and at least one challenge left. The server
        // answers through ArenaPartnerDetailInfo, and the player's current rank is sent with the
        // id.
        if (EpicTales.s_Instance.m_MyArenaBattleCooltime <= 0 && EpicTales.s_Instance.m_ArenaChallengeCount > 0) {
            StartCoroutine(ArenaMgr.s_Instance.getOtherArenaOPR(_BattleMethod.Arena, _id, EpicTales.s_Instance.m_MyArenaRank, (retCode, detailInfo) => { ArenaPartnerDetailInfo(retCode, detailInfo); }));
        }
        else {
            // When both conditions fail, only the no-challenges notice appears, because it is
            // checked first.
            if (EpicTales.s_Instance.m_ArenaChallengeCount <= 0) {       // 남은 도전권이 없으면 팝업 띄우기
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(401));
            }
            else if (EpicTales.s_Instance.m_MyArenaBattleCooltime > 0) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(402));
            }
            return;         // 클라에서도 블럭
        }
    }

    // 파트너 상대방 상세정보 받아오기
    public void ArenaPartnerDetailInfo(sbyte retCode, ArenaSystem.Arena detailInfo) {
        if (retCode == 0) {
            // 상대방 정보를 갱신
            for (int i = 0; i < EpicTales.s_Instance.m_ArenaPartner.Count; i++) {
                // Skips slots that are null or hold an empty record, such as those nulled by
                // LayoutCellInfo, so that reading Id cannot hit a null entry.
                if (EpicTales.s_Instance.m_ArenaPartner[i] == null || EpicTales.s_Instance.m_ArenaPartner[i].Id == 0 || EpicTales.s_Instance.m_ArenaPartner[i].Rank == 0) {
                    continue;
                }

                if (EpicTales.s_Instance.m_ArenaPartner[i].Id == detailInfo.Id) {
                    // Only the first slot with the same Id is replaced by the detailed record.
                    EpicTales.s_Instance.m_ArenaPartner[i] = detailInfo;
                    break;
                }
            }
            
            // 아레나 전투 시작
            EpicTales.s_Instance.stageInfo.SetStageInfo(detailInfo);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup);
            UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        }
        else {
            // 예외 처리
            if (retCode == 10) {
                UIManager.s_Instance.m_ArenaMenu.RefreshArenaInfos();
            }
            else
                EpicTales.s_Instance.ArenaErrorCheck(retCode);
        }
    }

    // 파트너 셀 선택
    public void SelectPartnerCell() {
        // Selecting the cell that is already selected does nothing.
        if (UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx == myIdx) {
            return;
        }

        UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx = myIdx;
        UIManager.s_Instance.m_ArenaMenu.selectFrame.SetActive(true);
        // SetParent keeps the frame's world transform, so scale and position are reset afterwards
        // to sit the frame at the cell's origin at unit size.
        UIManager.s_Instance.m_ArenaMenu.selectFrame.transform.SetParent(gameObject.transform);
        UIManager.s_Instance.m_ArenaMenu.selectFrame.transform.localScale = Vector3.one;
        UIManager.s_Instance.m_ArenaMenu.selectFrame.transform.localPosition = Vector3.zero;
    }
}
