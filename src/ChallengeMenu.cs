using UnityEngine;

// 챌린지 메뉴
public class ChallengeMenu : UIMenu {
    public ChallengeMenuBtnManager btnManager;

    // 세팅
    public void SettingMenu() {
        // 저장할 필요가 없으므로 여기서 초기화
        if (EpicTales.s_Instance != null) {
            // Runs only when the game singleton exists, so opening without it skips the reset.
            EpicTales.s_Instance.m_SaveMenuInfo.Init();
        }

        // Button state is recomputed on every open rather than cached.
        btnManager.SettingBtn();
    }

    // 메뉴 숨기기
    public void HideMenu() {
        UIManager.s_Instance.HideMenu(MENUNAME_E.ChallengeMenu);
    }
}
