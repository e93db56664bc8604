/*
 * Runs a batch of automatic stage battles against the game server and lists each battle's rewards
 * in a scroller popup. SettingPopup prepares the popup and computes myCnt, the number of battles
 * the player can currently afford. The retry buttons start the SettingScoller coroutine, which
 * checks local limits before each battle, chains CoAutoBattleStartAdventure and
 * CoAutoBattleEndAdventure, and waits on bRecvFlag until both requests finish. Each result becomes
 * a cell in rewardScroller, and the coroutine waits on bMakingFlag before applying rewards to the
 * shared EpicTales state. A closing cell shows the additional rewards, and then the buttons,
 * scrolling and escape input are restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class AutoBattleRewardPopup : UIPopup
{
    /// <summary>
    /// Created by SetToolTip on its first call from the EpicTales ItemInfo prefab and kept, so
    /// repeated SettingPopup calls reuse one instance.
    /// </summary>
    private SubInfoTooltip toolTip;

    /// <summary>
    /// This class only reads it and resets it to false. SettingScoller polls it after adding each
    /// cell and applies no rewards while it is true. The reset in SettingPopup means a flag left
    /// raised by an earlier batch cannot hold up the next one.
    /// </summary>
    [HideInInspector]
    public bool bMakingFlag = false;

    /// <summary>
    /// Number of battles the next batch may run. SetMyCnt computes it from black stone, the count
    /// of item 60700 and, for non-normal stages, the remaining repeats. ClickRetryBtn overrides it
    /// to 1, and zero disables both retry buttons.
    /// </summary>
    private int myCnt = 0;

    public ReuseableScroller rewardScroller;
    public ScrollRect scrollRect;

    public Text ticketNumText;

    public ButtonSound retryBtn;
    public ButtonSound retryTenBtn;
    public ButtonSound okBtn;
    public LocalizedText retryBtnText;
    public LocalizedText retryTenBtnText;

    public Text rewardTitleText;

    public GameObject retryBtnNotiObj;

    [HideInInspector]
    public List<bool> bAnimEndList = new List<bool>();

    /// <summary>
    /// True while a start/end request pair is in flight. CoAutoBattleStartAdventure sets it. Its
    /// failure branches clear it, and so does the end of CoAutoBattleEndAdventure, which is the
    /// point SettingScoller waits for.
    /// </summary>
    private bool bRecvFlag = false;
    /// <summary>
    /// Holds true when the last finished request returned code 0. SettingScoller reads it after
    /// bRecvFlag drops to choose between showing a reward cell and ending the batch.
    /// </summary>
    private bool bErrorFlag = false;

    /// <summary>
    /// Gold from the latest end response (Result2[2]). SettingScoller moves it into the battle's
    /// cell and zeroes it, so the next cell does not repeat it.
    /// </summary>
    private int iRewardGold = 0;

    /// <summary>
    /// Prepares the popup before use: the tooltip, an empty scroller focused at the top, myCnt and
    /// both button labels. It then clears the request and cell flags and the pending gold. SetMyCnt
    /// must run before SetBtnText, because the labels and interactivity are derived from myCnt.
    /// </summary>
    public void SettingPopup()
    {
        SetToolTip();

        rewardScroller.Clear();
        rewardScroller.FocusIndex(0);

        SetMyCnt();

        SetTicketText();
        SetBtnText();

        bRecvFlag = false;
        bMakingFlag = false;
        iRewardGold = 0;

        SetRetryBtnNoti();
    }

    /// <summary>
    /// Instantiates the item-info prefab only on the first call and parents it under this popup
    /// with unit local scale. It re-initialises the tooltip on every call.
    /// </summary>
    private void SetToolTip()
    {
        if (toolTip == null)
        {
            GameObject itemInfoObj = EpicTales.s_Instance.ItemInfo;
            GameObject tempobj = Instantiate(itemInfoObj, Vector3.zero, Quaternion.identity) as GameObject;

            toolTip = tempobj.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(this.transform);
            toolTip.transform.localScale = Vector3.one;
        }

        toolTip.InitTooltip();
    }

    /// <summary>
    /// The notification object is visible only while NineUnitSelectPopup still reports a positive
    /// needMaterialCount. It hides once SetNeedMeterialItemCnt has counted that amount down to zero
    /// or below.
    /// </summary>
    private void SetRetryBtnNoti()
    {
        int iLimit = UIManager.s_Instance.m_NineUnitSelectPopup.needMaterialCount;
        retryBtnNotiObj.SetActive(iLimit > 0 ? true : false);
    }

    /// <summary>
    /// Shows the inventory count of item 60700 with "n0", which adds group separators and no
    /// decimals. For example, 12345 becomes "12,345" under a culture that uses commas.
    /// </summary>
    private void SetTicketText()
    {
        ticketNumText.text = EpicTales.s_Instance.GetInvenItemCount(60700).ToString("n0");
    }

    /// <summary>
    /// Counts obtained items against the material target stored on NineUnitSelectPopup, subtracting
    /// totalCnt only for entries whose vnum equals the last saved material vnum. Example: a target
    /// of 5 and a matching entry with totalCnt 3 leaves 2. A later list with totalCnt 4 leaves -2
    /// and shows the notice. The check runs after every matching entry.
    /// </summary>
    private void SetNeedMeterialItemCnt(List<RewardItem> itemList)
    {
        int iLimit = UIManager.s_Instance.m_NineUnitSelectPopup.needMaterialCount;
        // A target of zero or less is not tracked, so the counter is left as it is.
        if (iLimit <= 0)
        {
            return;
        }

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (EpicTales.s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum == itemList[i].vnum)
            {
                UIManager.s_Instance.m_NineUnitSelectPopup.needMaterialCount -= itemList[i].totalCnt;

                if (UIManager.s_Instance.m_NineUnitSelectPopup.needMaterialCount <= 0)
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4264));
                }
            }
        }
    }

    /// <summary>
    /// Locks escape input, achievement notices, the buttons and scrolling for the whole batch.
    /// Every exit path unlocks them and reruns SetMyCnt and SetBtnText, so the limits reflect what
    /// the batch consumed. Each pre-check failure, and the normal end, adds one closing cell with
    /// myIdx = myCnt carrying a copy of m_addRewardItemInfo and then calls SetApplyAddReward. A
    /// failed server round trip exits without that cell.
    /// </summary>
    private IEnumerator SettingScoller()
    {
        if (GoodsCanvas.s_Instance != null)
        {
            GoodsCanvas.s_Instance.bNotClickEscape = true;
        }
        EpicTales.s_Instance.bAchievementNotice = false;

        OnOffBtns(false);

        rewardTitleText.text = Translation.GetStr(4003);

        rewardScroller.Clear();
        rewardScroller.FocusIndex(0);

        bAnimEndList.Clear();
        // One entry per battle plus one for the closing cell; for example, myCnt 3 gives four
        // entries.
        for (int i = 0; i < myCnt + 1; ++i)
        {
            bAnimEndList.Add(false);
        }

        // Scrolling stays off while cells are appended and focused by code. Every exit path turns
        // it back on.
        scrollRect.enabled = false;

        for (int i = 0; i < myCnt; ++i)
        {
            // Re-checked before every battle rather than only on the button, because earlier
            // battles in the batch have already applied rewards and consumed resources by this
            // point. Once the soulStoneInven count reaches 197, the batch closes here.
            if (EpicTales.s_Instance.soulStoneInven.Count >= 197)
            {
                AutoBattleRewardCellInfo errorInfo_1 = new AutoBattleRewardCellInfo();
                // The closing cell takes index myCnt, the slot after the last possible battle
                // cell, however many battles actually ran.
                errorInfo_1.myIdx = myCnt;
                errorInfo_1.bAdd = true;
                // Copied so the cell keeps its own list even if the shared list on EpicTales
                // changes after SetApplyAddReward.
                errorInfo_1.addRewardItemList = new List<RewardItem>(EpicTales.s_Instance.m_addRewardItemInfo);
                rewardScroller.Add(errorInfo_1);

                rewardScroller.FocusIndex(myCnt);

                // One frame passes before bMakingFlag is polled, so the flag can be raised for the
                // new cell first. Without it, the wait could see false and apply rewards at once.
                yield return null;

                // 보상정보 표시까지 기다려... 
                while (bMakingFlag)
                {
                    yield return null;
                }

                // Additional rewards are applied only after their cell is displayed, and are then
                // counted against the material target.
                EpicTales.s_Instance.SetApplyAddReward();
                SetNeedMeterialItemCnt(errorInfo_1.addRewardItemList);
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(420));

                SetMyCnt();     // 서버 요청하기 전에 보유한 입장권에 따라 한도 재설정.
                SetBtnText();

                OnOffBtns(true);
                scrollRect.enabled = true;
                if (GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.bNotClickEscape = false;
                }
                EpicTales.s_Instance.bAchievementNotice = true;

                yield break;
            }

            //입장권이 부족한가
            if (EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.stageInfo.iReqStone)
            {
                AutoBattleRewardCellInfo errorInfo_2 = new AutoBattleRewardCellInfo();
                errorInfo_2.myIdx = myCnt;
                errorInfo_2.bAdd = true;
                errorInfo_2.addRewardItemList = new List<RewardItem>(EpicTales.s_Instance.m_addRewardItemInfo);
                rewardScroller.Add(errorInfo_2);

                rewardScroller.FocusIndex(myCnt);

                yield return null;

                // 보상정보 표시까지 기다려... 
                while (bMakingFlag)
                {
                    yield return null;
                }

                EpicTales.s_Instance.SetApplyAddReward();
                SetNeedMeterialItemCnt(errorInfo_2.addRewardItemList);
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(368));

                SetMyCnt();     // 서버 요청하기 전에 보유한 입장권에 따라 한도 재설정
                SetBtnText();

                OnOffBtns(true);
                scrollRect.enabled = true;
                if (GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.bNotClickEscape = false;
                }
                EpicTales.s_Instance.bAchievementNotice = true;

                yield break;
            }

            //자동진행 입장권
            if (EpicTales.s_Instance.GetInvenItemCount(60700) < 1)
            {
                AutoBattleRewardCellInfo errorInfo_2 = new AutoBattleRewardCellInfo();
                errorInfo_2.myIdx = myCnt;
                errorInfo_2.bAdd = true;
                errorInfo_2.addRewardItemList = new List<RewardItem>(EpicTales.s_Instance.m_addRewardItemInfo);
                rewardScroller.Add(errorInfo_2);

                rewardScroller.FocusIndex(myCnt);

                yield return null;

                // 보상정보 표시까지 기다려... 
                while (bMakingFlag)
                {
                    yield return null;
                }

                EpicTales.s_Instance.SetApplyAddReward();
                SetNeedMeterialItemCnt(errorInfo_2.addRewardItemList);
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(421));

                SetMyCnt();     // 서버 요청하기 전에 보유한 입장권에 따라 한도 재설정.
                SetBtnText();

                OnOffBtns(true);
                scrollRect.enabled = true;
                if (GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.bNotClickEscape = false;
                }
                EpicTales.s_Instance.bAchievementNotice = true;

                yield break;
            }

            // When not connected, this iteration sends nothing and the loop moves on to the next
            // index.
            if (NetworkMgr.IsConnected())
            {
                // StartCoroutine runs the request coroutine up to its first yield, so bRecvFlag is
                // already true when the loop below tests it. The loop then holds until a start
                // failure branch or CoAutoBattleEndAdventure clears the flag.
                StartCoroutine(CoAutoBattleStartAdventure());

                while (bRecvFlag)
                {
                    yield return null;
                }

                yield return null;

                // When the start succeeded, this value comes from the end request, because the end
                // coroutine overwrites what the start coroutine wrote. When the start failed, it
                // comes from the start response.
                if (bErrorFlag)   // 정상 보상처리 완료됨.
                {
                    AutoBattleRewardCellInfo info = new AutoBattleRewardCellInfo();
                    // Battle cells use the loop index, so they fill slots 0 to myCnt - 1, ahead of
                    // the closing cell at myCnt.
                    info.myIdx = i;
                    info.bAdd = false;
                    // The experience shown comes from the stage proto's reward data.
                    // CoAutoBattleEndAdventure separately grants stageInfo.iRewardLordExp.
                    info.lordExp = GetStageInfo().Reward.RewardLordExp;
                    info.gold = iRewardGold;
                    iRewardGold = 0;
                    // Copied because CoAutoBattleEndAdventure clears the shared list at the start
                    // of the next battle.
                    info.rewardItemList = new List<RewardItem>(EpicTales.s_Instance.m_rewardItemInfo);
					rewardScroller.Add(info);

                    rewardScroller.FocusIndex(i);

                    yield return null;

                    // 보상정보 표시까지 기다려... 
                    while (bMakingFlag)
                    {
                        yield return null;
                    }

                    // Rewards are applied once the cell has finished. The ticket text is refreshed
                    // because the start coroutine removed one item 60700.
                    EpicTales.s_Instance.SetApplyReward();
                    SetNeedMeterialItemCnt(info.rewardItemList);
                    SetTicketText();
                }
                else // 정상적으로 보상 처리되지 않음. 
                {
                    // A failed start or end request ends the batch here, and no additional rewards
                    // are applied on this path.
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting("Error");

                    SetMyCnt();     // 서버 요청하기 전에 보유한 입장권에 따라 한도 재설정.
                    SetBtnText();

                    OnOffBtns(true);
                    scrollRect.enabled = true;
                    if (GoodsCanvas.s_Instance != null)
                    {
                        GoodsCanvas.s_Instance.bNotClickEscape = false;
                    }
                    EpicTales.s_Instance.bAchievementNotice = true;

                    yield break;
                }
            }
        }

        // Normal end after all myCnt battles: one closing cell at index myCnt with a copy of the
        // additional rewards.
        AutoBattleRewardCellInfo lastInfo = new AutoBattleRewardCellInfo();
        lastInfo.myIdx = myCnt;
        lastInfo.bAdd = true;
        lastInfo.addRewardItemList = new List<RewardItem>(EpicTales.s_Instance.m_addRewardItemInfo);
        rewardScroller.Add(lastInfo);

        rewardScroller.FocusIndex(myCnt);

        yield return null;

        // 보상정보 표시까지 기다려...
        while (bMakingFlag)
        {
            yield return null;
        }

        // The additional rewards shown in the closing cell are applied here, once, after it is
        // displayed.
        EpicTales.s_Instance.SetApplyAddReward();
        SetNeedMeterialItemCnt(lastInfo.addRewardItemList);

        scrollRect.enabled = true;

        SetMyCnt();         // 서버 요청하기 전에 보유한 입장권에 따라 한도 재설정.
        SetBtnText();

        OnOffBtns(true);

        if (GoodsCanvas.s_Instance != null)
        {
            GoodsCanvas.s_Instance.bNotClickEscape = false;
        }
        EpicTales.s_Instance.bAchievementNotice = true;
    }

    /// <summary>
    /// Looks up the current stage's proto element: the map entry by stageInfo.iMapIdx, then the
    /// stage by iStageIdx. The request coroutines change counters on the element found by the same
    /// lookup, so RepeatCnt - ChallengeCount read through here reflects finished battles.
    /// </summary>
    private StageElement GetStageInfo()
    {
        return EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
    }

    /// <summary>
    /// All three buttons are shown or hidden together. SettingScoller hides them for the whole
    /// batch, so no second batch can be started while one runs.
    /// </summary>
    private void OnOffBtns(bool flag)
    {
        retryBtn.gameObject.SetActive(flag);
        retryTenBtn.gameObject.SetActive(flag);
        okBtn.gameObject.SetActive(flag);
    }

    /// <summary>
    /// myCnt 0 dims both labels to half alpha and disables both buttons. myCnt 1 enables single
    /// retry and dims the multi button. myCnt 2 or more enables the multi button and labels it with
    /// myCnt; for example, 4 shows 4. A dimmed multi label shows RepeatCnt when iBattleType &gt; 0,
    /// or 10 otherwise. The method ends by refreshing the notification object.
    /// </summary>
    private void SetBtnText()
    {
        if (myCnt == 0)
        {
            // Only alpha changes; the existing rgb values are carried over.
            retryBtnText.color = new Color(retryBtnText.color.r, retryBtnText.color.g, retryBtnText.color.b, 0.5f);
            retryBtn.interactable = false;
            retryBtnText.text = string.Format(Translation.GetStr(4240), 1);

            retryTenBtnText.color = new Color(retryBtnText.color.r, retryBtnText.color.g, retryBtnText.color.b, 0.5f);
            retryTenBtnText.text = string.Format(Translation.GetStr(4240), EpicTales.s_Instance.stageInfo.iBattleType > 0 ? GetStageInfo().RepeatCnt : 10);
            retryTenBtn.interactable = false;
        }
        else
        {
            retryBtnText.color = new Color(retryBtnText.color.r, retryBtnText.color.g, retryBtnText.color.b, 1f);
            retryBtn.interactable = true;
            retryBtnText.text = string.Format(Translation.GetStr(4240), 1);

            if (myCnt > 1)
            {
                retryTenBtnText.color = new Color(retryBtnText.color.r, retryBtnText.color.g, retryBtnText.color.b, 1f);
                retryTenBtnText.text = string.Format(Translation.GetStr(4240), myCnt);
                retryTenBtn.interactable = true;
            }
            else
            {
                retryTenBtnText.color = new Color(retryBtnText.color.r, retryBtnText.color.g, retryBtnText.color.b, 0.5f);
                retryTenBtnText.text = string.Format(Translation.GetStr(4240), EpicTales.s_Instance.stageInfo.iBattleType > 0 ? GetStageInfo().RepeatCnt : 10);
                retryTenBtn.interactable = false;
            }
        }

        SetRetryBtnNoti();
    }

    /// <summary>
    /// Picks the largest count i, up to a cap, for which iReqStone * i fits the black stone and i
    /// does not exceed the count of item 60700. The cap is 10 for normal stages and RepeatCnt -
    /// ChallengeCount otherwise. Normal example: cost 5, stone 23 and 7 items. Every i from 10 to 5
    /// fails on stone (5 * 5 = 25 &gt; 23), and i = 4 passes, so myCnt is 4. Non-normal example:
    /// RepeatCnt 5 and ChallengeCount 5 give remain 0, so the loop never runs and myCnt stays 0.
    /// </summary>
    private void SetMyCnt()
    {
        if (EpicTales.s_Instance.stageInfo.iBattleType >= 1)       // 일반이 아닐 경우
        {
            myCnt = 0;

            int remain = GetStageInfo().RepeatCnt - GetStageInfo().ChallengeCount;

            for (int i = remain; i >= 1; i--)
            {
                if (EpicTales.s_Instance.stageInfo.iReqStone * i <= EpicTales.s_Instance.m_iBlackStone && i <= EpicTales.s_Instance.GetInvenItemCount(60700))
                {
                    myCnt = i;
                    break;
                }
            }
        }
        else
        {
            myCnt = 0;
            for (int i = 10; i >= 1; i--)
            {
                if (EpicTales.s_Instance.stageInfo.iReqStone * i <= EpicTales.s_Instance.m_iBlackStone && i <= EpicTales.s_Instance.GetInvenItemCount(60700))
                {
                    myCnt = i;
                    break;
                }
            }
        }
    }

    #region 버튼
    /// <summary>
    /// Checks, in order: the soulStoneInven count, remaining repeats on non-normal stages, black
    /// stone for one battle, and one item 60700. The first failing check shows its popup and
    /// nothing starts.
    /// </summary>
    public void ClickRetryBtn()
    {
        if (EpicTales.s_Instance.soulStoneInven.Count >= 197)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(420));
            return;
        }

        if (EpicTales.s_Instance.stageInfo.iBattleType >= 1 && GetStageInfo().ChallengeCount + 1 > GetStageInfo().RepeatCnt)       // 일반이 아닐경우
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));
            return;
        }

        if (EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.stageInfo.iReqStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
            return;
        }

        if (EpicTales.s_Instance.GetInvenItemCount(60700) < 1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(421));
            return;
        }

        // Forces a batch of exactly one battle. SettingScoller recomputes myCnt when the batch
        // ends.
        myCnt = 1;

        // 반복 초기화 (확인을 위해 여기서 추가한다
        EpicTales.s_Instance.m_iRepeatCnt = 0;
        EpicTales.s_Instance.m_iNowRepeatCnt = 0;

        StartCoroutine(SettingScoller());
    }

    /// <summary>
    /// Runs a batch of the current myCnt from the last SetMyCnt. The repeat and item checks scale
    /// with myCnt, while the black-stone check covers one battle's cost. SettingScoller still
    /// re-checks stone before each battle.
    /// </summary>
    public void ClickRetryTenBtn()
    {
        if (EpicTales.s_Instance.soulStoneInven.Count >= 197)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(420));
            return;
        }

        // Example: RepeatCnt 5, ChallengeCount 2 and myCnt 3 give 5, which is not over 5, so the
        // batch may start. myCnt 4 would be refused.
        if (EpicTales.s_Instance.stageInfo.iBattleType >= 1 && GetStageInfo().ChallengeCount + myCnt > GetStageInfo().RepeatCnt)       // 일반이 아닐경우
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));
            return;
        }

        if (EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.stageInfo.iReqStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
            return;
        }

        if (EpicTales.s_Instance.GetInvenItemCount(60700) < myCnt)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(421));
            return;
        }

        EpicTales.s_Instance.m_iRepeatCnt = 0;
        EpicTales.s_Instance.m_iNowRepeatCnt = 0;

        StartCoroutine(SettingScoller());
    }

    /// <summary>
    /// If the hero select canvas is active and the saved hero has soul stones, it is re-sorted and
    /// rebuilt. The popup then hides itself and reopens NineUnitSelectPopup with fresh settings.
    /// Any active material, inventory or hero placement menu is refreshed, and so are adventure
    /// stage cells on non-normal stages, so they show the counts changed by the batch.
    /// </summary>
    public void HidePopup()
    {
        if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true)
        {
			int iSelectedVnum = EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum;
            BaseObj baseObj = EpicTales.s_Instance.baseObjDic[iSelectedVnum];
            if (baseObj.m_iSoulStone > 0)
            {
                UIManager.s_Instance.mi_SelectHeroCanvasVnum = baseObj.heroElement.heroID;
                EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.NONE;
                UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Avatar);
                UIManager.s_Instance.m_HeroSelectCanvas.SettingMenu();
            }
        }

        UIManager.s_Instance.HidePopup(POPUPNAME_E.AutoBattleRewardPopup);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf == true)
        {
            UIManager.s_Instance.m_HeroEquipMenu.m_MaterialInfo.RefreshInfo();
        }

        if (UIManager.s_Instance.m_InventoryMenu != null && UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf == true) // 재료탭
        {
            UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
            UIManager.s_Instance.m_InventoryMenu.m_MaterialInfo.RefreshInfo();
            UIManager.s_Instance.m_InventoryMenu.SaveMaterialSet();
        }

        if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf == true)
        {
            UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true, 0);
        }

        if (EpicTales.s_Instance.stageInfo.iBattleType > 0 && UIManager.s_Instance.m_AdventureMenu != null && UIManager.s_Instance.m_AdventureMenu.gameObject.activeSelf == true)
        {
            UIManager.s_Instance.m_AdventureMenu.stageCellManager.SettingCell(UIManager.s_Instance.m_AdventureMenu.currentActNum);
        }
    }

    /// <summary>
    /// Sends the start request with an empty SvrParty and stageInfo's stageType, iMapIdx and
    /// iStageNum. On success it stores the box count, the stat dictionaries and the synced black
    /// stone, deducts the item locally, increments TotalCnt and chains the end request. bRecvFlag
    /// then stays true until the end coroutine clears it.
    /// </summary>
    IEnumerator CoAutoBattleStartAdventure()
    {
        bRecvFlag = true;

        SvrParty p = new SvrParty();

        // Result1 to Result5 arrive as int, int, float and the two ability dictionaries, in that
        // order.
        var r = NetworkMgr.GameServer.SendOPREncrypted<int, int, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>("sendStartAdventureOPR",
                                        new object[] { true, EpicTales.s_Instance.stageInfo.stageType, p, EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageNum });
        yield return r.WaitUntilDoneWithLoadingBar();

        if (r.IsSucceeded)
        {
            DBG.Log("Start Treasure Cnt : " + r.Result1);

            //시작 보물 수 //입장권 차감
            EpicTales.s_Instance.stageInfo.SetBoxCnt(r.Result1);
            EpicTales.s_Instance.heroStatDic = r.Result4;
            EpicTales.s_Instance.monsterStatDic = r.Result5;

            EpicTales.s_Instance.SyncBlackStoneFromServer(r.Result2, r.Result3);

            // Removed locally so the per-battle check in SettingScoller and the next SetMyCnt see
            // one fewer.
            EpicTales.s_Instance.DelInvenItem(60700, 1);     //입장권 차감

            EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).TotalCnt++;

            EpicTales.s_Instance.SetNavigationStage(); //미확인 처리

            // The end coroutine runs up to its first yield here. This coroutine then resumes and
            // writes bErrorFlag, which the end coroutine replaces when it finishes.
            StartCoroutine(CoAutoBattleEndAdventure());     // 보상정보 처리.
        }
        else
        {
            // Each listed return code gets its own notice or TermsNotSatisfyPopup, and any other
            // code goes to NetworkMgr.ProcessError. Every branch clears bRecvFlag, so
            // SettingScoller stops waiting and reads the failure.
            if (r.ReturnCode == 30)
            {
                DBG.Log(ErrorCode.NoStageEnter + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(424));
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 13)
            {
                DBG.Log(ErrorCode.NoStageInfo + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(425));
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 10)
            {
                DBG.Log("Not enough BlackStone");

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 54)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 20)     // challengeCnt >= stageInfo.RepeatCnt
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 17)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(421));
                bRecvFlag = false;
            }
            else if (r.ReturnCode == 60)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
                bRecvFlag = false;
            }
            else
            {
                NetworkMgr.Instance.ProcessError(r);
                DBG.Log(r.ReturnCode);
                bRecvFlag = false;
            }
        }

        // On success this true value lasts only until CoAutoBattleEndAdventure writes its own
        // result.
        bErrorFlag = r.ReturnCode == 0 ? true : false;
    }

    /// <summary>
    /// Clears m_rewardItemInfo first, so it holds only this battle's items when SettingScoller
    /// copies it; m_addRewardItemInfo is not cleared here. The request carries fixed values: star
    /// 255, two zero numbers and an empty damage log. bGameOver keeps its false default because the
    /// only call passes no argument.
    /// </summary>
    IEnumerator CoAutoBattleEndAdventure(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;

        byte star = 255;

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();

        var r = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, List<int>, List<float>, List<SvrRewardItem>, bool>("sendEndAdventureOPR",
														new object[] { EpicTales.s_Instance.stageInfo.stageType, bGameOver, EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageIdx, star, 0, 0L, dmgLog });
        yield return r.WaitUntilDoneWithLoadingBar();

        if (r.IsSucceeded)
        {
            //보상리스트
            for (int i = 0; i < r.Result1.Count; ++i)
            {
                EpicTales.s_Instance.SetRewardItem(r.Result1[i], false);
            }

            //추가보상리스트
            for (int i = 0; i < r.Result4.Count; ++i)
            {
                EpicTales.s_Instance.SetAddRewardItem(r.Result4[i]);
            }

            //redis데이터 저장완료
            EpicTales.s_Instance.SyncBlackStoneFromServer(r.Result2[0], r.Result3[1]);	// 보상처리 한 뒤에 검은 돌 갱신한다.
            // Converts the server's Result3[0] into a point on the
            // TimeManager.realtimeSinceStartup clock by adding the current value of that clock.
            EpicTales.s_Instance.m_fDailyInitTime = r.Result3[0] + TimeManager.realtimeSinceStartup;

            //ClearStageCount
            var findClearStage = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            // The achievement id depends on battle type: 51 for type 0, 52 for type 1, none for
            // higher types. ChallengeCount is raised on the shared proto element, so the next
            // SetMyCnt sees one fewer remaining repeat.
            if (findClearStage != null)
            {
                if (findClearStage.BattleType == 0)	// 일반
                {
                    EpicTales.s_Instance.AchievementUpdate(51, 1);
                }
                else if (findClearStage.BattleType == 1)	// 숨겨진
                {
                    EpicTales.s_Instance.AchievementUpdate(52, 1);
                }

                findClearStage.ChallengeCount++;
                findClearStage.ClearCount++;
            }

            //오토진행 차감 (보상처리)
            iRewardGold = r.Result2[2];
            EpicTales.s_Instance.AddGold(iRewardGold);										// 보상 처리 결과

            //로드 경험치
            EpicTales.s_Instance.SetLordExp(EpicTales.s_Instance.stageInfo.iRewardLordExp);
            MainUserInfo.sInstance.RefreshLordLevel();
            MainUserInfo.sInstance.RefreshLordExp();

            //오토진행 // 군단장 보스코인 획득
            if (EpicTales.s_Instance.myGuildId > 0)
            {
                if (findClearStage.BattleType == 0)
                {
                    EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                }
                else if (findClearStage.BattleType == 1)
                {
                    EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 2);
                }
                else if (findClearStage.BattleType >= 2)
                {
                    EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 3);
                }
            }

            DBG.Log("Get RewardItem Succese!");
        }
        else
        {
            // Listed return codes show specific notices, and any other goes to
            // NetworkMgr.ProcessError. Either way, bRecvFlag is cleared below.
            if (r.ReturnCode == 10)
            {
                DBG.Log(ErrorCode.NotEnoughBlackStone + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(368));
            }
            else if (r.ReturnCode == 19)
            {
                DBG.Log(ErrorCode.NotEnoughBlackStone + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(369));
            }
            else if (r.ReturnCode == 17)
            {
                DBG.Log(ErrorCode.NotEnoughCount + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(370));
            }
            else if (r.ReturnCode == 13)
            {
                DBG.Log(ErrorCode.NoStageInfo + " : " + r.ReturnCode);

                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(371));
            }
            else
            {
                NetworkMgr.Instance.ProcessError(r);
                DBG.Log(r.ReturnCode);
            }
        }

        // Cleared on success and failure alike. After a successful start, this is where
        // SettingScoller's wait ends.
        bRecvFlag = false;

        bErrorFlag = r.ReturnCode == 0 ? true : false;
    }
    #endregion
}
