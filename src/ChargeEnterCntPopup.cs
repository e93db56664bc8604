/*
 * Shows the price and the remaining count for resetting a stage's challenge count, and performs
 * the reset through an encrypted server call. SettingPopup must run first, because it caches the
 * StageElement and the price that ClickResetBtn and the coroutine read later. ClickResetBtn checks
 * the reset limit and the gem balance locally before starting StartResetChallengeCnt. On success
 * the coroutine updates the cached stage, the gem total and any open stage list, then closes the
 * popup; each server error code maps to its own notice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChargeEnterCntPopup : MonoBehaviour {
    public LocalizedText stageText;
    public LocalizedText resetCntText;
    public Text gemNumText;
    /// <summary>
    /// Cached by SettingPopup for the current map and stage from the adventure table; every later
    /// method reads its ChargeCnt.
    /// </summary>
    StageElement stageInfo;
    /// <summary>
    /// Price of the next reset, set by SetGemNum and compared with the player's gems in
    /// ClickResetBtn.
    /// </summary>
    int currentGemNum;

    public void SettingPopup() {
		stageText.text = string.Format("{0}\n<color=#FFF1BA>{1}</color>", Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID), Translation.GetStr(4042));
        stageInfo = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
        // Shows the resets left out of a fixed limit of 3; with ChargeCnt 1 the text is "2 / 3".
        resetCntText.text = string.Format("{0} / {1}", (3 - stageInfo.ChargeCnt), 3);

        SetGemNum();
    }

    public void HidePopup() {
        gameObject.SetActive(false);
    }

    void SetGemNum() {
        // The price grows with the resets already used: 0 gives 100, 1 gives 300 and 2 gives 500.
        // At 3 or more no case matches and currentGemNum keeps its previous value, but
        // ClickResetBtn refuses those counts first.
        switch (stageInfo.ChargeCnt) {
            case 0:
            currentGemNum = 100;
            break;
            case 1:
            currentGemNum = 300;
            break;
            case 2:
            currentGemNum = 500;
            break;
        }

        gemNumText.text = currentGemNum.ToString();
    }

    public void ClickResetBtn() {
        // This local limit check shows the same message as the server's NotEnoughCount reply.
        if (stageInfo.ChargeCnt >= 3) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10116));
            return;
        }

        if (EpicTales.s_Instance.m_iGem < currentGemNum) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }

        if (NetworkMgr.IsConnected()) {
            this.StartCoroutine(StartResetChallengeCnt());
        }
    }

    private IEnumerator StartResetChallengeCnt() {
        var response = NetworkMgr.GameServer.SendOPREncrypted<int>("sendResetChallengeCntOPR", EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageIdx);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded) {
            DBG.Log("ResetChallengeCntComplate!");

            // Clears the local challenge count and counts the reset, so the stage list, selection
            // text and the next reset's price refresh without a reload.
            stageInfo.ChallengeCount = 0;
            stageInfo.ChargeCnt++;
            UIManager.s_Instance.m_NineUnitSelectPopup.HSPHideSelectStageStateText();

            if (UIManager.s_Instance.m_AdventureMenu != null && UIManager.s_Instance.m_AdventureMenu.gameObject.activeSelf) {
                // The adventure menu's cells are rebuilt only when the menu exists and is active,
                // so the new count shows at once.
                UIManager.s_Instance.m_AdventureMenu.stageCellManager.SettingCell(UIManager.s_Instance.m_AdventureMenu.currentActNum);
            }

            // The gem total is taken from the server's int result, not computed from
            // currentGemNum.
            EpicTales.s_Instance.m_iGem = response.Result;

            HidePopup();
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo) {
            DBG.Log(ErrorCode.NoStageInfo);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10114)); //"스테이지 정보를 찾을 수 없습니다."
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughRepeatCount) {
            DBG.Log(ErrorCode.NotEnoughRepeatCount);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10115));
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughCount) {
            DBG.Log(ErrorCode.NotEnoughCount);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10116));
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughGem) {
            DBG.Log(ErrorCode.NotEnoughGem);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }
        else {
            // Any other return code goes to the shared network error handler.
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }
}
