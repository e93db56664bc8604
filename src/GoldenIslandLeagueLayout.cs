/*
 * Drives the Golden Island league panel. It fetches either the player ranking or the guild ranking
 * from the game server, copies the player's own scores, remaining challenges and rank into shared
 * EpicTales fields, and redraws the labels and the scrolling rank list. isShowSoloRank is the
 * single mode switch. The toggle methods flip it and start the matching request coroutine, whose
 * success path swaps the tab images and then calls SetGoldenIslandIndex and RefreshScroller, which
 * both read that flag. ReadyToBattle checks the remaining challenges and the roster size before it
 * opens unit selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LeagueSystem;
using Locus.NetMessage;
using UnityEngine.UI;

public class GoldenIslandLeagueLayout : MonoBehaviour
{
    public ReuseableScroller scroller;
    public GameObject detailInfoToolTip = null;

    /// <summary>
    /// Mode flag: true lists players and false lists guilds. It starts false, which is why Start
    /// shows the guild tab as selected, and the toggles change it before their request returns.
    /// </summary>
    bool isShowSoloRank;

    public bool ShowSoloRank { get { return isShowSoloRank; } }

    public ButtonSound soloRankBtn;
    public ButtonSound guildRankBtn;

    public Image soloToggleOn;
    public Image soloToggleOff;
    public Image guildToggleOn;
    public Image guildToggleOff;

    public Text currentListTypeText = null;

    public LocalizedText myRank;
    public LocalizedText myGuildScore;
    /// <summary>
    /// Filled from Result4 of either rank response and shown by SetGoldenIslandIndex; it is set at
    /// runtime rather than in the Inspector.
    /// </summary>
    [HideInInspector]
    public long myGuildPoint;
    /// <summary>
    /// Taken from Result5 of the rank responses; in guild mode a value of zero or below is shown as
    /// no rank.
    /// </summary>
    [HideInInspector]
    public int myGuildRank;

    public LocalizedText totalScore;
    public LocalizedText todayScore;
    public LocalizedText todayChallenge;

    /// <summary>
    /// Rows for the scroller in the order received, each carrying its own rank number. higherUser
    /// and lowerUser are filled by GoldenIslandReadyPopup with the neighbors ranked above and below
    /// the player.
    /// </summary>
    public List<GoldenIslandRankInfo> thisWeekRank = new List<GoldenIslandRankInfo>();
    public List<GoldenIslandRankInfo> higherUser = new List<GoldenIslandRankInfo>();
    public List<GoldenIslandRankInfo> lowerUser = new List<GoldenIslandRankInfo>();

    /// <summary>
    /// Gives the tabs the guild look so the visuals match the initial false flag. Each button's
    /// targetGraphic is pointed at its visible image so the button's transitions act on what is
    /// shown.
    /// </summary>
    void Start()
    {
        soloToggleOn.gameObject.SetActive(false);
        soloToggleOff.gameObject.SetActive(true);
        guildToggleOn.gameObject.SetActive(true);
        guildToggleOff.gameObject.SetActive(false);

        soloRankBtn.targetGraphic = soloToggleOff;
        guildRankBtn.targetGraphic = guildToggleOn;

        currentListTypeText.text = Translation.GetStr(2330);        // 길드 리그
    }

    /// <summary>
    /// Rebuilds the score labels from shared EpicTales values and the guild fields. The optional
    /// labels are null-checked, but myRank is written without a check.
    /// </summary>
    public void SetGoldenIslandIndex(int idx)
    {
        if (myGuildScore != null)
        {
            myGuildScore.text = string.Format(Translation.GetStr(2277), myGuildPoint);
        }

        if (totalScore != null)
        {
            totalScore.text = string.Format(Translation.GetStr(2277), EpicTales.s_Instance.m_goldenIslandTotalPoint);
        }

        if (todayScore != null)
        {
            todayScore.text = string.Format(Translation.GetStr(2277), EpicTales.s_Instance.m_goldenIslandTodayPoint);
        }

        if (todayChallenge != null)
        {
            // Remaining challenges over a fixed total of 3, matching the 3 - PlayCount stored by
            // the coroutines; for example, PlayCount 1 shows 2/3.
            todayChallenge.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_GoldenIslandChallengeCount, 3);
        }

        if (isShowSoloRank)
        {
            if (EpicTales.s_Instance.m_goldenIslandLeagueRank <= 0)
            {
                myRank.text = Translation.GetStr(2022);     // None
            }
            else
            {
                myRank.text = string.Format(Translation.GetStr(4186), EpicTales.s_Instance.m_goldenIslandLeagueRank);
            }
        }
        else
        {
            // In guild mode, having no guild (id 0 or below) is checked before the rank, so a
            // guildless player gets its own message instead of the no-rank text.
            if (EpicTales.s_Instance.myGuildId <= 0)
            {
                myRank.text = Translation.GetStr(2331);
            }
            else if (myGuildRank <= 0)
            {
                myRank.text = Translation.GetStr(2022);     // None
            }
            else
            {
                myRank.text = string.Format(Translation.GetStr(4186), myGuildRank);
            }
        }
    }

    /// <summary>
    /// Clears and refills the scroller from thisWeekRank, stamping each row's type from the current
    /// mode (0 player, 1 guild). This makes rows built by either caller render to match the active
    /// tab. It then scrolls to the first row.
    /// </summary>
    public void RefreshScroller()
    {
        scroller.Clear();
        for (int i = 0; i < thisWeekRank.Count; ++i)
        {
            GoldenIslandRankInfo info = thisWeekRank[i];
            if (isShowSoloRank)
            {
                info.type = 0;
            }
            else
            {
                info.type = 1;
            }
            scroller.Add(info);
        }

        scroller.FocusIndex(0);
    }

    // 대전 시작시
    public void ReadyToBattle()
    {
        // A count of zero or below blocks the battle before any roster or stage work is done.
        var cnt = EpicTales.s_Instance.m_GoldenIslandChallengeCount;
        if (cnt <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2259));   // 도전 횟수를 모두 사용하였습니다.
            return;
        }

        // Builds the sorted roster when it has not been loaded yet, so the count below is not
        // taken over an empty list.
        if (EpicTales.s_Instance.mlst_BaseObj.Count == 0)
        {
            EpicTales.s_Instance.setGradeSortBaseObjList();
        }

        int count = 0;

        // 골든아일랜드 중 길드섬을 제외한 보유 골든아일랜드 중 0 등급 제외
        for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; ++i)
        {
            if (EpicTales.s_Instance.mlst_BaseObj[i].mb_useGoldenIsland == false)
            {
                if (EpicTales.s_Instance.mlst_BaseObj[i].m_iGrade > 0)
                {
                    count++;
                }
            }
        }
        DBG.Log(count);
        // Only entries not flagged mb_useGoldenIsland and with a grade above 0 count. For example,
        // five owned entries where two are flagged and one has grade 0 leave a count of 2, which
        // is refused.
        if (count < 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2261));   // 캐릭터가 부족합니다. 캐릭터를 3기 이상 보유 필요
            return;
        }

        var protoDataDic = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic;

        List<int> idList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic.Keys);

        // The stage is picked by position, not by key: race type 1 takes the first key in the
        // dictionary's enumeration, type 2 the second, and so on.
        int id = idList[(int)EpicTales.s_Instance.m_goldenIslandSoloRaceType - 1];

        GoldenIslandElement element = protoDataDic[id];
        // Stage info is set before the unit selection popup is shown and set up.
        EpicTales.s_Instance.stageInfo.SetStageInfo(element);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    /// <summary>
    /// Clicking the tab that is already active does nothing. Otherwise the flag flips first and the
    /// fetch runs, so the redraw on success reads the new mode.
    /// </summary>
    public void ToggleSoloRank()
    {
        if (!isShowSoloRank)
        {
            isShowSoloRank = true;
            StartCoroutine(CoGetRankAndNearList());
        }
    }

    public void ToggleGuildRank()
    {
        if (isShowSoloRank)
        {
            isShowSoloRank = false;
            StartCoroutine(CoGetGuildRankAndNearList());
        }
    }

    /// <summary>
    /// Requests the top player list plus the player's own data. Result1 is the list, Result2 the
    /// player's record with today, top score and play count, Result3 the player's rank, and Result4
    /// and Result5 the guild point and guild rank.
    /// </summary>
    IEnumerator CoGetRankAndNearList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<LeagueRankNow>, LeagueRankNow, int, long, int>(
                                      "sendNearRankAndTopRankOPR",
                                      0);
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            thisWeekRank.Clear();
            for (int i = 0; i < response.Result1.Count; ++i)
            {
                LeagueRankNow iter = response.Result1[i];
                // Rank comes from list position: the first entry gets 1 and the tenth gets 10.
                var info = new GoldenIslandRankInfo(i + 1);
                info.name = iter.PlayerName;
                info.level = iter.LordLevel;
                info.iconNum = iter.LordIcon;
                info.type = 0;
                info.score = iter.TopScore;
                thisWeekRank.Add(info);
            }

            EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result2.TodayScore;
            EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result2.TopScore;
            // Stored as challenges left out of 3; a PlayCount of 3 gives 0, which ReadyToBattle
            // then refuses.
            EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result2.PlayCount;
            EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result3;

            this.myGuildPoint = response.Result4;
            this.myGuildRank = response.Result5;

            soloToggleOn.gameObject.SetActive(true);
            soloToggleOff.gameObject.SetActive(false);
            guildToggleOn.gameObject.SetActive(false);
            guildToggleOff.gameObject.SetActive(true);

            soloRankBtn.targetGraphic = soloToggleOn;
            guildRankBtn.targetGraphic = guildToggleOff;

            currentListTypeText.text = Translation.GetStr(2329);        // 솔로 리그

            // Labels and list are redrawn only after the shared fields and the flag are set,
            // because both read them.
            SetGoldenIslandIndex(0);
            RefreshScroller();
        }
        else
        {
            EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
        }
    }

    /// <summary>
    /// Same flow as the player fetch, except that Result1 holds guild rows; the player's own record
    /// and rank still come from Result2 and Result3.
    /// </summary>
    IEnumerator CoGetGuildRankAndNearList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<LeagueGuildRankNow>, LeagueRankNow, int, long, int>(
                                      "sendNearRankAndTopGuildRankOPR",
                                      0);
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            thisWeekRank.Clear();
            for (int i = 0; i < response.Result1.Count; ++i)
            {
                LeagueGuildRankNow iter = response.Result1[i];
                // Guild rows use the guild mark as their icon and set no level.
                var info = new GoldenIslandRankInfo(i + 1);
                info.name = iter.GName;
                info.iconNum = iter.GMark;
                info.type = 1;
                info.score = iter.GTopScore;
                thisWeekRank.Add(info);
            }

            EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result2.TodayScore;
            EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result2.TopScore;
            EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result2.PlayCount;
            EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result3;

            this.myGuildPoint = response.Result4;
            this.myGuildRank = response.Result5;

            soloToggleOn.gameObject.SetActive(false);
            soloToggleOff.gameObject.SetActive(true);
            guildToggleOn.gameObject.SetActive(true);
            guildToggleOff.gameObject.SetActive(false);

            soloRankBtn.targetGraphic = soloToggleOff;
            guildRankBtn.targetGraphic = guildToggleOn;

            currentListTypeText.text = Translation.GetStr(2330);        // 길드 리그

            SetGoldenIslandIndex(0);
            RefreshScroller();
        }
        else
        {
            EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
        }
    }
}
