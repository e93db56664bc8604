/*
 * Lets the player pick how many times to repeat the current stage, from 2 to 10, and writes the
 * choice into EpicTales. SettingPopup resets the count to 2, looks up the stage data and greys the
 * confirm button when black stones or remaining challenges cannot cover even the minimum.
 * OnRepeatUp runs the same checks for the next step before it increments. OnRepeatOk and
 * OnRepeatCancel store or clear m_iRepeatCnt and m_iNowRepeatCnt, then resume a paused battle if
 * one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepeatSetPopup : MonoBehaviour {

    public Text repeatCount;
    public ButtonSound repeatSetBtn;
    public LocalizedText repeatSetBtnText;
    public UnityEngine.UI.Image backImage;

    /// <summary>
    /// Selected repeat count, kept within 2 to 10 by OnRepeatUp and OnRepeatDown.
    /// </summary>
    int repeat = 2;

    StageElement findStage;
    DungeonElement findDungeon;

    /// <summary>
    /// True when opened from the unit selection popup, which then has its repeat text refreshed on
    /// confirm or cancel.
    /// </summary>
    bool bUnitSelect = false;

    public void SettingPopup(bool bFlag = false)
    {
        bUnitSelect = bFlag;
        // The back image is opaque when opened from unit selection and fully transparent
        // otherwise.
        backImage.color = bUnitSelect ? Color.white : new Color(1f, 1f, 1f, 0);
        repeatCount.text = "2";
        repeat = 2;

        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
                findStage = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.Dungeon:
                findStage = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                findDungeon = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];
                break;
        }

        repeatSetBtn.interactable = true;
        repeatSetBtnText.color = new Color(repeatSetBtnText.color.r, repeatSetBtnText.color.g, repeatSetBtnText.color.b, 1f);
        // In a battle the button stays enabled with at least ReqStone black stones. Outside a
        // battle it needs twice that, for example 10 stones for a ReqStone of 5.
        if (BattleMgr.s_Instance != null)
        {
            if (EpicTales.s_Instance.m_iBlackStone < findStage.Reward.ReqStone)
            {
                repeatSetBtn.interactable = false;
                repeatSetBtnText.color = new Color(repeatSetBtnText.color.r, repeatSetBtnText.color.g, repeatSetBtnText.color.b, 0.5f);
            }
        }
        else
        {
            if (EpicTales.s_Instance.m_iBlackStone < findStage.Reward.ReqStone + findStage.Reward.ReqStone)
            {
                repeatSetBtn.interactable = false;
                repeatSetBtnText.color = new Color(repeatSetBtnText.color.r, repeatSetBtnText.color.g, repeatSetBtnText.color.b, 0.5f);
            }
        }

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
        {
            // Only stages with a positive BattleType are limited. With RepeatCnt 5, a
            // ChallengeCount of 4 or more disables the button.
            if (findStage.BattleType > 0 &&
                findStage.ChallengeCount >= findStage.RepeatCnt - 1)
            {
                repeatSetBtn.interactable = false;
                repeatSetBtnText.color = new Color(repeatSetBtnText.color.r, repeatSetBtnText.color.g, repeatSetBtnText.color.b, 0.5f);
            }

        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
        {
            int challengeCount = EpicTales.s_Instance.GetDungeonCnt(findDungeon.MapNum);
            int maxChallengeCount = EpicTales.s_Instance.GetBasicDungeonCnt(findDungeon.MapNum);
            // The condition reduces to challengeCount <= 1, so a count of 3 out of 5 keeps the
            // button enabled.
            if (maxChallengeCount - challengeCount >= maxChallengeCount - 1)
            {
                repeatSetBtn.interactable = false;
                repeatSetBtnText.color = new Color(repeatSetBtnText.color.r, repeatSetBtnText.color.g, repeatSetBtnText.color.b, 0.5f);
            }

        }
        gameObject.SetActive(true);
    }

    public void OnRepeatCancel()
    {
        EpicTales.s_Instance.m_iRepeatCnt = 0;
        EpicTales.s_Instance.m_iNowRepeatCnt = 0;

        OnClick();
        gameObject.SetActive(false);
        if (bUnitSelect)
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.SetRepeatText();
        }
    }

    public void OnRepeatOk()
    {
        EpicTales.s_Instance.m_iRepeatCnt = repeat;
        // m_iNowRepeatCnt starts at 1, while m_iRepeatCnt holds the chosen total.
        EpicTales.s_Instance.m_iNowRepeatCnt = 1;

        OnClick();
        gameObject.SetActive(false);
        if (bUnitSelect)
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.SetRepeatText();
        }
    }


    void OnClick()
    {
        // Outside a battle there is no pause panel to close, so nothing more is done.
        if (BattleMgr.s_Instance == null)
        {
            return;
        }

        // With bLockBtn set, whatever time scale beforeSpeedBattle leaves is multiplied by a
        // further 1.5, so 2 becomes 3.
        if (BattleMgr.s_Instance.bLockBtn)
        {
            BattleMgr.s_Instance.beforeSpeedBattle();
            Time.timeScale *= 1.5f;
        }
        else
        {
            BattleMgr.s_Instance.beforeSpeedBattle();
        }

        BattleMgr.s_Instance.pausePanel.SetActive(false);
    }

    public void OnRepeatUp()
    {
        if (BattleMgr.s_Instance != null)
        {
            // In a battle, stepping up from repeat needs repeat × ReqStone stones, for example 15
            // to go from 3 to 4 at a ReqStone of 5. Outside a battle one more ReqStone is
            // required.
            if (EpicTales.s_Instance.m_iBlackStone < repeat * findStage.Reward.ReqStone)
            {
                return;
            }
        }
        else
        {

            if (EpicTales.s_Instance.m_iBlackStone < repeat * findStage.Reward.ReqStone + findStage.Reward.ReqStone)
            {
                return;
            }

        }

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
        {
            // The limit tightens as repeat grows. With RepeatCnt 5 and repeat 3, a ChallengeCount
            // of 2 already blocks the step.
            if (findStage.BattleType > 0 &&
                findStage.ChallengeCount >= findStage.RepeatCnt - repeat)
            {
                return;
            }

        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
        {
            int challengeCount = EpicTales.s_Instance.GetDungeonCnt(findDungeon.MapNum);
            int maxChallengeCount = EpicTales.s_Instance.GetBasicDungeonCnt(findDungeon.MapNum);
            // This is equivalent to challengeCount <= repeat, so the step is refused once the
            // dungeon count no longer exceeds the current selection.
            if (maxChallengeCount - challengeCount >= maxChallengeCount - repeat)
            {
                return;
            }

        }

        repeat++;
        if (repeat > 10)
        {
            repeat = 10;
        }
        repeatCount.text = repeat.ToString();
    }

    public void OnRepeatDown()
    {
        repeat--;
        if (repeat < 2)
        {
            repeat = 2;
        }
        repeatCount.text = repeat.ToString();
    }

    public void OnHidePopup()
    {
        this.gameObject.SetActive(false);
    }


}
