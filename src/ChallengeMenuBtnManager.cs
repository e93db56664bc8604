/*
 * Refreshes the challenge menu's buttons: notification badges, the arena closed overlay, and the
 * locks on the two island buttons. SettingBtn runs these three steps on each call. Each lock is
 * set from adventure-clear checks, and the blue island also needs a guild. On Live builds the
 * content-open flags must also be true. The click handlers repeat the same checks in the same
 * order. The first failed check shows a notice and stops; if all pass, the handler opens that
 * island's menu. The arena button opens its menu without any check.
 */
using UnityEngine;

// 챌린지 메뉴 버튼들 관리
public class ChallengeMenuBtnManager : MonoBehaviour {
    public GameObject arenaNoti;                            // 아레나 노티
    public GameObject island1Noti;                          // 블루 아일랜드 노티
    public GameObject island2Noti;                          // 레드 아일랜드 노티
    public GameObject arenaCloseObj;                        // 아레나 닫기 오브젝트
    public GameObject island1Lock;                          // 아일랜드1 자물쇠
    public GameObject island2Lock;                          // 아일랜드2 자물쇠

    public void SettingBtn() {
        SettingNoti();
        SettingArenaCloseObj();
        SetLock();
    }

    void SetLock() {
        // Both locks are cleared first so that a lock from an earlier call does not stay on once
        // its condition is met.
        island1Lock.SetActive(false);
        island2Lock.SetActive(false);

        // Only Live builds consult the content-open flags. Other builds check progress and guild
        // alone.
        if (NetworkMgr.GetBuildType() == eBuildType.Live) {
            if (EpicTales.s_Instance.m_contentOpenMgr.isBlueIsland == false || EpicTales.s_Instance.GetNormalAdventureClear(1007, 100706) == false || EpicTales.s_Instance.myGuildId <= 0) {
                island1Lock.SetActive(true);
            }
        } else {
            if (EpicTales.s_Instance.GetNormalAdventureClear(1007, 100706) == false || EpicTales.s_Instance.myGuildId <= 0) {
                island1Lock.SetActive(true);
            }
        }

        if (NetworkMgr.GetBuildType() == eBuildType.Live) {
            // The red island has no guild requirement, unlike the blue island.
            if (EpicTales.s_Instance.m_contentOpenMgr.isRedIsland == false || EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606) == false) {
                island2Lock.SetActive(true);
            }
        } else {
            if (EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606) == false) {
                island2Lock.SetActive(true);
            }
        }
    }

    #region Notify
    void SettingNoti() {
        // The blue island badge is always hidden. Only the arena and red island badges follow
        // UIManager.
        arenaNoti.SetActive(UIManager.s_Instance.getAreanNotify() == true ? true : false);
        island1Noti.SetActive(false);
        island2Noti.SetActive(UIManager.s_Instance.getGoldenIslandsNotify() == true ? true : false);
    }
    #endregion

    #region Close Object
    void SettingArenaCloseObj() {
        // The closed overlay is shown whenever IsEventPlaying(0) returns false.
        arenaCloseObj.SetActive(EpicTales.s_Instance.IsEventPlaying(0) == true ? false : true);
    }
    #endregion

    #region Click Button
    // 아레나 클릭
    public void ClickArenaBtn() {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ArenaMenu);
    }

    // 레드 아일랜드 클릭
    public void ClickRedIslandBtn() {
        // The open-flag check runs only on Live builds and comes before the adventure-clear check.
        if (NetworkMgr.GetBuildType() == eBuildType.Live && EpicTales.s_Instance.m_contentOpenMgr.isRedIsland == false) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        if (EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606) == false) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 6, 6));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.RedIslandMenu);
    }

    // 블루 아일랜드 클릭
    public void ClickBlueIslandBtn() {
        if (NetworkMgr.GetBuildType() == eBuildType.Live && EpicTales.s_Instance.m_contentOpenMgr.isBlueIsland == false) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        if (EpicTales.s_Instance.GetNormalAdventureClear(1007, 100706) == false) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 7, 6));
            return;
        }

        // A guild id of zero or less blocks entry. Other builds skip the open flag, but this check
        // still applies.
        if (EpicTales.s_Instance.myGuildId <= 0) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(2272)));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.BlueIslandMenu);
    }
    #endregion
}
