/*
 * Drives the blue island screen. Each refresh asks the game server for the current island boss,
 * the per-stage star counts, the claim count, guild points and guild buff time. It then redraws
 * locks, stars, titles, tickets and boss state. Clicks on a stage or on the boss raid do not act
 * at once; they store a pending action that runs only after the next successful refresh, so the
 * entry checks see fresh data. Entering sets the stage info and opens the unit select popup.
 * Update counts down the raid deadline and the guild buff each frame against
 * TimeManager.realtimeSinceStartup, using the absolute end times that the refresh stored.
 */
using LeagueSystem;
using Locus.NetMessage;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlueIslandMenu : UIMenu
{
    public GameObject uiObj;
    public IslandBoss bossInfo;
    public GameObject raidDragonsBtn;
    public Text blueIslandTicket = null;
    public Text redIslandTicket = null;
    public Sprite starLowSprite = null;
    public Sprite starMiddleSprite = null;
    public Sprite starHighSprite = null;

    public List<Image> lockList = new List<Image>();
    public List<Image> clearStarList = new List<Image>();
    public List<Text> titleList = new List<Text>();
    /// <summary>
    /// Per-stage star counts from the server, indexed like clearStarList and lockList; 0 lets a
    /// stage be entered, 1 to 3 choose a star sprite, and -1 or any positive value block entry.
    /// </summary>
    private List<int> stars = new List<int>();
    public AutoMakeSpriteNumber claimCnt;
    public long raindNo;

    public Image bossImg;
    public Sprite[] abyssMonsterSpriteList;

    public Text bossHp;
    public Image hpGuage;
    public Text leftTime;

    /// <summary>
    /// Width in seconds of the final window: within the last 600 seconds of the raid deadline the
    /// countdown text is replaced, and within the last 600 seconds of the guild buff the buff is
    /// treated as over.
    /// </summary>
    private const float calcTime = 600f;

    [HideInInspector]
    private float bossRaidLeftSecond = 0;

    public GameObject guildSkillBtn;
    public GameObject guildSkillIndicator;
    public Text skillIndicatorText;

    public Text guildPoint = null;
    public int gPoint;
    /// <summary>
    /// Absolute buff end time in whole seconds of realtimeSinceStartup, or 0 when the server
    /// reports no buff.
    /// </summary>
    public int gBuffRemainTime;

    /// <summary>
    /// Pending entry action and its stage index; a click sets them, and the end of a successful
    /// refresh invokes and clears them.
    /// </summary>
    System.Action<int> enterAction;
    int enterIdx = 0;

    public List<GameObject> gmBtns = new List<GameObject>();

    /// <summary>
    /// Stores the stage index and defers EnterIsland until the refreshed data arrives; if the
    /// refresh fails, the pending action stays set and runs after the next successful one.
    /// </summary>
    public void ClickIsland(int idx)
    {
        enterAction = EnterIsland;
        enterIdx = idx;
        RefreshMenu();
    }

    void EnterIsland(int idx)
    {
        // Checks run in this order, and each stops at the first failure with a notice: a live boss
        // with time left, no blue ticket, a stage with stars above 0, then a stage marked -1; only
        // stars equal to 0 get through.
        if (bossInfo != null && bossInfo.bossNo > 0 && bossInfo.bossHP > 0
            && bossRaidLeftSecond - TimeManager.realtimeSinceStartup > 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2347));
            return;
        }

        if (EpicTales.s_Instance.m_iBlueIslandTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
            return;
        }

        // The List indexer throws if idx is not below stars.Count.
        if (stars[idx] > 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2299));
            return;
        }

        if (stars[idx] == -1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2308));
            return;
        }

        // There are three stages per dictionary entry: idx 4 gives dicIdx 1 and stageIdx 1, the
        // second stage of the second key.
        int dicIdx = idx / 3;
        int stageIdx = idx % 3;
        var dic = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic;
        // The key is picked by its position in the dictionary's key enumeration; if dicIdx is not
        // below the key count, number stays 0.
        List<int> k = new List<int>(EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic.Keys);
        int number = 0;
        for (int i = 0; i < k.Count; i++)
        {
            if (dicIdx == i)
            {
                number = k[i];
            }
        }
        AdventureElement advData = dic[number];
        EpicTales.s_Instance.stageInfo.SetStageInfo(advData.ActNumber, advData.stageElement[stageIdx].StageNum);

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickBossRaid()
    {
        enterAction = EnterBossRaid;
        RefreshMenu();
    }

    public void ClickEncounterBoss()
    {
        StartCoroutine(CoStartHuntingIsland());
    }

    public IEnumerator CoStartHuntingIsland()
    {
        var enc = NetworkMgr.GameServer.SendOPREncrypted<long>("sendForceEncounterOPR");
        yield return enc.WaitUntilDoneWithLoadingBar();

        if (enc.IsSucceeded)
        {
            RefreshMenu();
        }
        else
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(enc.ReturnCode);
        }
    }

    /// <summary>
    /// Rejects a dead boss or bossNo -1 with the same notice, records the boss number for the
    /// attempt, then derives the act and stage.
    /// </summary>
    void EnterBossRaid(int idx)
    {
        if (bossInfo.bossHP <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2302));
            return;
        }
        if (bossInfo.bossNo == -1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2302));
            return;
        }

        EpicTales.s_Instance.tryBossRaidNo = bossInfo.bossNo;

        // Example: bossType 2 and bossRank 0 give act 8003 and stage 800301.
        var actNo = 8001 + bossInfo.bossType;
        var stageNo = (actNo * 100) + bossInfo.bossRank + 1;

        EpicTales.s_Instance.stageInfo.SetStageInfo(actNo, stageNo);

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickClaimReward()
    {
        StartCoroutine(CoGetDetailCompleteRaidList());
    }

    public override void Show()
    {
        base.Show();

        // Content stays hidden until a refresh succeeds and activates it again.
        uiObj.SetActive(false);

        for (int i = 0; i < gmBtns.Count; i++)
        {
            gmBtns[i].gameObject.SetActive(false);
        }

        RefreshMenu();

        if (EpicTales.IsTutorial(57))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(57));
        }
    }

    public void SettingMenu()
    {
    }

    public void RefreshMenu()
    {
        StartCoroutine(CoRefreshBlueIslandInfo());
    }

    public float BossRaidLeftSeconds
    {
        get
        {
            // Time left before the final window; with a deadline 1000 seconds away this returns
            // 400, which is the value the countdown shows.
            return bossRaidLeftSecond - calcTime - TimeManager.realtimeSinceStartup;
        }
    }

    IEnumerator CoRefreshBlueIslandInfo()
    {
        //서버에서 받아오기.
        var res = NetworkMgr.GameServer.SendOPREncrypted<IslandBoss, List<int>, int, int, int>("sendBlueIslandCurrentInfo");
        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            
            bossInfo = res.Result1;
            stars = res.Result2;

            // A raid counts as active only with a positive boss number and HP; in that case the
            // raid button and every lock are shown.
            if (res.Result1.bossNo > 0 && res.Result1.bossHP > 0)
            {
                raidDragonsBtn.SetActive(true);

                for (int i = 0; i < lockList.Count; i++)
                {
                    lockList[i].gameObject.SetActive(true);
                }

                // bossType must be a valid index into abyssMonsterSpriteList.
                bossImg.sprite = abyssMonsterSpriteList[bossInfo.bossType];
                EpicTales.s_Instance.m_CurrentRaidBossHp = bossInfo.bossHP;
                bossHp.text = string.Format("{0} / {1}", bossInfo.bossHP, bossInfo.bossFullHP);
                // The fill is HP over full HP, so 250 of 1000 gives 0.25.
                hpGuage.fillAmount = (float)bossInfo.bossHP / (float)bossInfo.bossFullHP;

                // timeOutSecound is taken as seconds remaining and turned into an absolute
                // deadline, so fLeftTime below equals it right after this line.
                bossRaidLeftSecond = bossInfo.timeOutSecound + TimeManager.realtimeSinceStartup;

                var fLeftTime = bossRaidLeftSecond - TimeManager.realtimeSinceStartup;

                // There are three cases: no time left hides the raid button, the final 600 seconds
                // show a fixed string, and otherwise a string is followed by the time left before
                // that window.
                if (fLeftTime <= 0)
                {
                    raidDragonsBtn.SetActive(false);
                }
                else if (fLeftTime <= calcTime)
                {
                    leftTime.text = Translation.GetStr(2346);
                }
                else
                {
                    leftTime.text = Translation.GetStr(2310) + EpicTales.s_Instance.RemainTimeToString3((int)BossRaidLeftSeconds);
                }
            }
            else
            {
                raidDragonsBtn.SetActive(false);
            }

            // Slots past the end of the server's star list hide both the star and the lock, so
            // lockList must be at least as long as clearStarList.
            for (int i = 0; i < clearStarList.Count; i++)
            {
                if (stars.Count <= i)
                {
                    clearStarList[i].gameObject.SetActive(false);
                    lockList[i].gameObject.SetActive(false);
                }
                else
                {
                    Image temp = clearStarList[i];
                    SetClearStarImg(ref temp, stars[i]);

                    if (raidDragonsBtn.activeSelf == true) //레이드 몹이 있을때
                    {
                        lockList[i].gameObject.SetActive(true);
                    }
                    else
                    { //레이드 몹이 없을때
                        if (stars[i] == 0) //초기값
                        {
                            lockList[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            lockList[i].gameObject.SetActive(true);
                        }
                    }
                }
            }

            for (int i = 0; i < titleList.Count; i++)
            {
                // Titles come from keys 7001, 7002 and so on, one per entry in titleList; each key
                // must exist in the dictionary.
                titleList[i].text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[7001 + i].ActNameID);
            }

            blueIslandTicket.text = string.Format(Translation.GetStr(2298), EpicTales.s_Instance.m_iBlueIslandTicket);
            redIslandTicket.text = string.Format(Translation.GetStr(2298), EpicTales.s_Instance.m_iRedIslandTicket);
            
            claimCnt.SetSpriteNumber(res.Result3);

            gPoint = res.Result4;
            guildPoint.text = res.Result4.ToString("n0");

            // Result5 is the buff's remaining seconds; a positive value shows the indicator, hides
            // the skill button and sets the attack power buff flag.
            if (res.Result5 > 0)
            {
                guildSkillIndicator.SetActive(true);
                guildSkillBtn.SetActive(false);
                EpicTales.s_Instance.PaidBuff.IncAttackPower = true;

                gBuffRemainTime = res.Result5 + (int)TimeManager.realtimeSinceStartup;
            }
            else
            {
                gBuffRemainTime = 0;
                EpicTales.s_Instance.PaidBuff.IncAttackPower = false;

                // With no buff, only the guild master sees the skill button.
                if (EpicTales.s_Instance.myGuildMasterId == EpicTales.s_Instance.m_Id)
                {
                    guildSkillBtn.SetActive(true);
                }
                else
                {
                    guildSkillBtn.SetActive(false);
                }
            }

            uiObj.SetActive(true);
            // Runs the pending click only now, once data and UI are current, then clears it so it
            // fires once.
            if(enterAction != null)
            {
                enterAction(enterIdx);
                enterAction = null;
                enterIdx = 0;
            }
        }
        else
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }

    }

    void SetClearStarImg(ref Image starImg, int starCount)
    {
        // Maps 1, 2 and 3 to the low, middle and high sprites; -1, 0 and any other value hide the
        // image.
        switch (starCount)
        {
            case -1:
            case 0:
                starImg.gameObject.SetActive(false);
                break;
            case 1:
                starImg.sprite = starLowSprite;
                starImg.gameObject.SetActive(true);
                break;
            case 2:
                starImg.sprite = starMiddleSprite;
                starImg.gameObject.SetActive(true);
                break;
            case 3:
                starImg.sprite = starHighSprite;
                starImg.gameObject.SetActive(true);
                break;
            default:
                starImg.gameObject.SetActive(false);
                break;
        }
    }

    void Update()
    {
        // Returns early until the EpicTales singleton exists, since every branch below reads it.
        if (EpicTales.s_Instance == null)
        {
            return;
        }

        // Repeats the refresh's three-way countdown each frame, so the text and the raid button
        // follow the deadline.
        if (bossInfo != null)
        {
            var fLeftTime = bossRaidLeftSecond - TimeManager.realtimeSinceStartup;

            if (fLeftTime <= 0)
            {
                raidDragonsBtn.SetActive(false);
            }
            else if (fLeftTime <= calcTime)
            {
                leftTime.text = Translation.GetStr(2346);
            }
            else
            {
                leftTime.text = Translation.GetStr(2310) + EpicTales.s_Instance.RemainTimeToString3((int)BossRaidLeftSeconds);
            }
        }

        // The indicator shows the remaining time only while more than 600 seconds are left. At or
        // below that, or when gBuffRemainTime is 0, the buff flag is cleared every frame and the
        // button follows the guild master rule.
        if (gBuffRemainTime - TimeManager.realtimeSinceStartup > calcTime)
        {
            skillIndicatorText.text = EpicTales.s_Instance.RemainTimeToString3((int)(gBuffRemainTime - TimeManager.realtimeSinceStartup));
        }
        else
        {
            guildSkillIndicator.SetActive(false);
            EpicTales.s_Instance.PaidBuff.IncAttackPower = false;

            if (EpicTales.s_Instance.myGuildMasterId == EpicTales.s_Instance.m_Id)
            {
                guildSkillBtn.SetActive(true);
            }
            else
            {
                guildSkillBtn.SetActive(false);
            }
        }
    }

    public IEnumerator CoGetDetailCompleteRaidList()
    {
        // On success the completed raid list is assigned to the claim popup's rewardList before
        // SettingPopup is called.
        var enc = NetworkMgr.GameServer.SendOPREncrypted<List<IslandBoss>>("sendDetailCompleteRaidList");
        yield return enc.WaitUntilDoneWithLoadingBar();

        if (enc.IsSucceeded)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.BossRaidClaimPopup);
            List<IslandBoss> rewardList = enc.Result;
            UIManager.s_Instance.m_BossRaidClaimPopup.rewardList = rewardList;
            UIManager.s_Instance.m_BossRaidClaimPopup.SettingPopup();
        }
        else
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(enc.ReturnCode);
        }
    }

    public void ChargeStageTicket()
    {
        // The buy popup opens only when the blue ticket count is 0 or below; otherwise a notice is
        // shown. ChargeRaidicket does the same for red tickets.
        if (EpicTales.s_Instance.m_iBlueIslandTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.IslandTicketBuyPopup);
            UIManager.s_Instance.m_IslandTicketBuyPopup.SettingPopup(IslandTicketBuyPopup.TICKET_TYPE.BLUE_TICKET);
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10115));
        }
    }

    public void ChargeRaidicket()
    {
        if (EpicTales.s_Instance.m_iRedIslandTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.IslandTicketBuyPopup);
            UIManager.s_Instance.m_IslandTicketBuyPopup.SettingPopup(IslandTicketBuyPopup.TICKET_TYPE.RED_TICKET);
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10115));
        }
    }

    public void ClickAskGuildSkill()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildSkillAskPopup);
        UIManager.s_Instance.m_GuildSkillAskPopup.SettingPopup();
    }

    public void ClickGuildPointRefill()
    {
        StartCoroutine(CoStartGuildPointRefill());
    }

    public IEnumerator CoStartGuildPointRefill()
    {
        // Sends the refill request with 2000 and refreshes on success; failures go to
        // NetworkMgr.ProcessError instead of the island error check used elsewhere.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int>("sendFillGuildPt", 2000);
        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            DBG.Log("Success loaded boss raid");
            RefreshMenu();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
        }
    }
}
