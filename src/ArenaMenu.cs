/*
 * Drives the arena lobby: the player's defence party, the rank title, the challenge count with its
 * refill countdown, and up to three opponent cells. Show redraws local state through Refresh
 * first. Online, it then asks for the rank (RefreshArenaInfos, then RefreshMyRank), and that
 * chains into GoRefreshMathcing, whose server reply lands in RefreshArenaParterInfo. Offline,
 * random opponents are generated instead. While event 0 is playing, Update ticks the countdown
 * each frame and re-enables the refresh button once its cooldown runs out. ClickStartMatch starts
 * a battle through the battlePartnerStore cell chosen by clickPartnerIdx.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opponent data used by the offline paths, where ShowDummyUI and GoRefreshMathcing fill it with
/// random values. herosIdx holds six hero numbers, and portraitIdx copies the first of them.
/// </summary>
public class ArenaPartnerInfo
{
    public int[] herosIdx = new int[6];

    public int portraitIdx;
    public int lordLv;
    public int battlePower;

    public int ranking;
    public string partnerName;
}

public class ArenaMenu : UIMenu
{
    /// <summary>
    /// Only ShowDummyUI creates this array, so it stays null until the menu runs offline. Once
    /// created, it is kept and reused.
    /// </summary>
    private ArenaPartnerInfo[] partners;
    SubInfoTooltip toolTip;

    public LocalizedText myRankText;
    public LocalizedText arenaChallenge;
    public LocalizedText coinText;
    public AutoMakeSpriteNumber entryPartyPower;

    // Hero Entry Icons
    public ArenaEntryCell[] entryParty;

    // Matching More
    public ButtonSound refreshPartnerButton;
    public LocalizedText refreshParterButtonText;
    public GameObject battlePartenerCell_top;
    public GameObject resetBtnObj;
    public Text refillTimeText;

    // Matching Select
    [HideInInspector]
    public int clickPartnerIdx = -1;
    public GameObject selectFrame;

    // Battle Start
    public ButtonSound battleBtn;
    public LocalizedText battleBtnText;
    public ButtonSound recordBtn;
    public LocalizedText recordBtnText;
    public LocalizedText battleNumTitleText;

    private GameObject _exam;
    /// <summary>
    /// Loads the opponent cell prefab on first use and caches it for later instantiations.
    /// </summary>
    GameObject exam
    {
        get
        {
            if (_exam == null)
                _exam = BundleResources.Load<GameObject>("Prefabs/UI/Cell/ArenaPartenerCell");
            return _exam;
        }
    }
    public Transform partnerLayoutTransform;
    /// <summary>
    /// Three opponent slots. The online reply creates a cell for an empty slot from the prefab.
    /// RefreshArenaInfos and the offline layout use every slot as it is.
    /// </summary>
    public ArenaPartnerCell[] battlePartnerStore = new ArenaPartnerCell[3];

    /// <summary>
    /// A value above zero keeps the refresh button disabled. RefreshArenaParterInfo sets it to 1000
    /// and stamps lastRefreshPartnerTime. Update then recomputes it as one second minus the elapsed
    /// time.
    /// </summary>
    float partnerRefreshCoolTime = 0F;
    float lastRefreshPartnerTime = 0F;

    public GameObject helpPopup;

    /// <summary>
    /// Instantiates the tooltip from EpicTales' ItemInfo object only once, parents it to this menu
    /// at unit scale, and re-initialises it on every call.
    /// </summary>
    public override void ShowTooltip()
    {
        if (toolTip == null) {
            GameObject go = EpicTales.s_Instance.ItemInfo;
            GameObject go2 = (GameObject)Instantiate(go, Vector3.zero, Quaternion.identity);
            toolTip = go2.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }

        toolTip.InitTooltip();
    }

    public override void Show()
    {
        // Runs before any network request, so the party, coins, refill time and button states
        // appear at once. Rank and opponents arrive later through callbacks.
        Refresh();

        // 매칭, 내 랭킹 가져오기 -> 콜백 : 갱신
        if (NetworkMgr.IsConnected()) {
            // 가져오기
            RefreshArenaInfos();
        }
        else {
            ShowDummyUI();
        }

        // During tutorial step 42, a matching refresh is forced and the step is ended through a
        // coroutine on the EpicTales instance.
        if (EpicTales.IsTutorial(42)) {
            GoRefreshMathcing();
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(42));
        }
    }

    // 콜백 : 내 랭킹갱신 -> 매칭상대 가져오기 및 갱신
    private void RefreshMyRank(sbyte retCode, bool isLock, int rank)
    {
        // 랭킹 변화 있을 경우 팝업
        if (Mathf.Abs(rank - EpicTales.s_Instance.m_MyArena.Rank) > 0) {
            // The stored rank is overwritten only when it differs from the returned one, so the
            // notice appears once per change.
            EpicTales.s_Instance.m_MyArena.Rank = rank;
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2039));   // 랭킹이 변경되었습니다
        }

        // 타이틀 세팅
        if (EpicTales.s_Instance.m_MyArenaRank == 0) {
            myRankText.text = Translation.GetStr(4185);     // 집계되지 않음
        }
        else {
            myRankText.text = string.Format(Translation.GetStr(4186), EpicTales.s_Instance.m_MyArenaRank);      // {0}위
        }

        // 콜백 : 매칭상대 가져오기 -> 갱신
        GoRefreshMathcing();
    }

    /// <summary>
    /// Requests opponents and writes the rank title the same way RefreshMyRank does, but without
    /// the rank-change notice.
    /// </summary>
    void ShowOnArenaUI()
    {
        partnerLayoutTransform.gameObject.SetActive(true);

        StartCoroutine(ArenaMgr.s_Instance.getArenaTargetOPR(1, true, RefreshArenaParterInfo));
        // 타이틀 세팅
        if (EpicTales.s_Instance.m_MyArenaRank == 0) {
            myRankText.text = Translation.GetStr(4185);     // 집계되지 않음
        }
        else {
            myRankText.text = string.Format(Translation.GetStr(4186), EpicTales.s_Instance.m_MyArenaRank);      // {0}위
        }
    }

    /// <summary>
    /// Builds three random opponents only while partners is null, so repeated calls keep the first
    /// set. Integer Random.Range excludes its maximum, giving hero numbers 1–19, power 1000–9999,
    /// ranks 1–999 and name suffixes 1–99.
    /// </summary>
    void ShowDummyUI()
    {
        if (partners == null) {
            partners = new ArenaPartnerInfo[3];
            for (int i = 0; i < partners.Length; ++i) {
                partners[i] = new ArenaPartnerInfo();
            }
            for (int i = 0; i < partners.Length; i++) {
                partners[i].herosIdx[0] = Random.Range(1, 20);
                partners[i].herosIdx[1] = Random.Range(1, 20);
                partners[i].herosIdx[2] = Random.Range(1, 20);
                partners[i].herosIdx[3] = Random.Range(1, 20);
                partners[i].herosIdx[4] = Random.Range(1, 20);
                partners[i].herosIdx[5] = Random.Range(1, 20);
            }
            DBG.Log("refresh all matching partner");
            for (int i = 0; i < partners.Length; ++i) {
                partners[i].portraitIdx = partners[i].herosIdx[0];
                partners[i].battlePower = Random.Range(1000, 10000);

                // 아레나
                partners[i].ranking = Random.Range(1, 1000);
                partners[i].partnerName = Translation.GetStr(452) + " " + Random.Range(1, 100).ToString();//"거인"

            }

            // Cell Layout
            for (int i = 0; i < battlePartnerStore.Length; ++i) {
                // Opponent i goes into slot i; both arrays hold three entries.
                battlePartnerStore[i].LayoutCellInfo(partners[i]);
            }
        }
    }

    public void RefreshChallCnt()
    {
        // The cap is the fixed number 5, so a count of 3 shows "3/5".
        arenaChallenge.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_ArenaChallengeCount, 5);
    }

    public void Refresh()
    {
        // Fighting Spirit
        if (EpicTales.s_Instance.m_ArenaDefenceCharVnum.Length == 0) {
            // Both branches clear the entry cells first, so heroes from a previous party never
            // remain visible.
            AllVoid();
        }
        else {
            AllVoid();
            int totalBattlePower = 0;
            int index = 0;
            for (int i = 0; i < EpicTales.s_Instance.m_ArenaDefenceCharVnum.Length; ++i) {
                // Zero vnums are gaps and are skipped, so heroes pack from slot 0. For example,
                // [0, 12, 0, 7] fills slot 0 with 12 and slot 1 with 7, and the power total is the
                // sum of those two heroes.
                if (EpicTales.s_Instance.m_ArenaDefenceCharVnum[i] == 0) {
                    continue;
                }

                entryParty[index++].SetHeroIcon(EpicTales.s_Instance.m_ArenaDefenceCharVnum[i]);
                totalBattlePower += EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_ArenaDefenceCharVnum[i]].GetBattlePower();

            }
            entryPartyPower.SetSpriteNumber((int)totalBattlePower, false);
        }

        // Coin Setting
        coinText.text = EpicTales.s_Instance.coinExchangeDic[2].ExchangeCoin.ToString("n0");

        // Refill Time Setting
        SetRefillTime();

        // Every Refresh clears the chosen opponent, so the player must pick again before starting
        // a battle.
        clickPartnerIdx = -1;
        selectFrame.SetActive(false);

        SettingEvent();
    }

    /// <summary>
    /// Does nothing while EpicTales exists and event 0 is not playing.
    /// </summary>
    void Update()
    {
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.IsEventPlaying(0) == false)
            return;

        SetRefillTime();

        // 전투상대 새로고침 비활성화
        if (this.partnerRefreshCoolTime > 0F) {
            // Worked example: a refresh at t=50 gives 0.6 at t=50.4, so the button stays disabled
            // at half alpha. At t=51.2 the value is -0.2, and the next frame restores the button.
            partnerRefreshCoolTime = 1F - (TimeManager.realtimeSinceStartup - lastRefreshPartnerTime);
            refreshPartnerButton.interactable = false;
            refreshParterButtonText.color = new Color(refreshParterButtonText.color.r, refreshParterButtonText.color.g, refreshParterButtonText.color.b, 0.5f);
        }
        else {
            refreshPartnerButton.interactable = true;
            refreshParterButtonText.color = new Color(refreshParterButtonText.color.r, refreshParterButtonText.color.g, refreshParterButtonText.color.b, 1.0f);
        }
    }

    /// <summary>
    /// Shows "MAX" at the 5-challenge cap. Otherwise it shows the seconds left until
    /// m_ArenaExtraTime, truncated toward zero (125.7 becomes 125), formatted by
    /// RemainTimeToString3. It also rewrites the count text on each call.
    /// </summary>
    void SetRefillTime()
    {
        if (EpicTales.s_Instance == null) {
            return;
        }

        if (EpicTales.s_Instance.m_ArenaChallengeCount == 5) {
            refillTimeText.text = "MAX";
        }
        else {
            refillTimeText.text = EpicTales.s_Instance.RemainTimeToString3((int)(EpicTales.s_Instance.m_ArenaExtraTime - TimeManager.realtimeSinceStartup));
        }
        arenaChallenge.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_ArenaChallengeCount, 5);
    }

    /// <summary>
    /// With challenges left, the reset button is hidden. At zero challenges the display depends on
    /// the refill timer: an expired timer hides the countdown and shows "1/1"; a running timer
    /// shows the countdown, "0/1" and the reset button.
    /// </summary>
    void SetResetTimeAndBtn()
    {
        if (EpicTales.s_Instance == null) {
            return;
        }

        if (EpicTales.s_Instance.m_ArenaChallengeCount > 0) {
            resetBtnObj.SetActive(false);
            arenaChallenge.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_ArenaChallengeCount, 5);
        }
        else {
            float remainTimeSec = EpicTales.s_Instance.m_ArenaExtraTime - TimeManager.realtimeSinceStartup;
            if (remainTimeSec <= 0) {
                resetBtnObj.SetActive(false);
                refillTimeText.gameObject.SetActive(false);
                arenaChallenge.text = "1/1";
            }
            else {
                refillTimeText.gameObject.SetActive(true);
                refillTimeText.text = EpicTales.s_Instance.RemainTimeToString3((int)remainTimeSec);

                arenaChallenge.text = "0/1";

                resetBtnObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Server reply for the opponent list. A nonzero retCode goes to ArenaErrorCheck and leaves the
    /// cells, the cooldown and m_ArenaPartner untouched.
    /// </summary>
    public void RefreshArenaParterInfo(sbyte retCode, List<ArenaSystem.Arena> newPartners)
    {
        DBG.Log("RefreshArenaParterInfo");
        if (retCode != 0) {
            EpicTales.s_Instance.ArenaErrorCheck(retCode);
            return;
        }
        this.lastRefreshPartnerTime = TimeManager.realtimeSinceStartup;
        // 1000 is only a positive marker. Update replaces it on its next run, so the actual
        // lockout is about one second.
        this.partnerRefreshCoolTime = 1000F;

        // 똑같은 파트너로 디비 갱신을 방지 하기 위하여 저장
        EpicTales.s_Instance.m_ArenaPartner.Clear();

        string temp = string.Empty;
        if (newPartners.Count != 0 && battlePartnerStore.Length == 0) {
            partnerLayoutTransform.gameObject.SetActive(true);
            battlePartenerCell_top.SetActive(false);
            for (int i = 0; i < newPartners.Count; ++i) {
                EpicTales.s_Instance.m_ArenaPartner.Add(newPartners[i]);

                var go = (GameObject)Instantiate(exam);
                go.transform.SetParent(partnerLayoutTransform);
                battlePartnerStore[i].gameObject.SetActive(true);
                battlePartnerStore[i] = go.GetComponent<ArenaPartnerCell>();
                battlePartnerStore[i].LayoutCellInfo(newPartners[i]);

                temp += newPartners[i].Id;
                if (i < newPartners.Count) {
                    temp += ",";
                }
            }
        }
        // 지역변수로 렌더러 재활용
        else if (newPartners.Count != 0) {
            partnerLayoutTransform.gameObject.SetActive(true);
            battlePartenerCell_top.SetActive(false);
            // Walks the three fixed slots. Slots beyond the reply's count are hidden, so two
            // opponents leave slot 2 hidden.
            for (int i = 0; i < 3; i++) {
                if (newPartners.Count <= i) {
                    battlePartnerStore[i].gameObject.SetActive(false);
                    continue;
                };

                EpicTales.s_Instance.m_ArenaPartner.Add(newPartners[i]);
                DBG.Log("new Partners ID: "+newPartners[i].Id);

                // An empty slot gets a fresh cell from the prefab, parented to the layout at unit
                // scale. Later replies reuse that cell.
                if (battlePartnerStore[i] == null) {
                    var go = (GameObject)Instantiate(exam);
                    go.transform.SetParent(partnerLayoutTransform);
                    go.transform.localScale = Vector3.one;
                    battlePartnerStore[i] = go.GetComponent<ArenaPartnerCell>();
                }

                battlePartnerStore[i].LayoutCellInfo(newPartners[i]);

                temp += newPartners[i].Id;
                if (i < newPartners.Count) {
                    temp += ",";
                }
            }
        }
        else if(newPartners.Count == 0) { // 대전 상대가 없을 경우 처리
            // The opponent layout is hidden and battlePartenerCell_top is shown in its place.
            partnerLayoutTransform.gameObject.SetActive(false);
            battlePartenerCell_top.SetActive(true);
        }

        DBG.Log("New Partner : " + newPartners.Count);
    }


    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.ArenaMenu, false);
    }

    // Show / Hide
    public override void Hide()
    {
        // Closes the help panel before the base hide, so it is closed when the menu next appears.
        ShowHelpHeroArena(false);
        base.Hide();
    }

    public void ShowVictoryCoinShop()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.CoinExchangeMenu);
        // The tab index is set before SettingMenu, so the menu is built with tab 1 selected.
        UIManager.s_Instance.m_CoinExchangeMenu.currentBtnNum = 1;
        UIManager.s_Instance.m_CoinExchangeMenu.SettingMenu();
    }

    public void ShowHistory()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ArenaLogListPopup, false);
    }

    public void ShowBattleRanking()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.RankingListPopup, false);
    }

    public void ShowHelpHeroArena(bool isActive)
    {
        helpPopup.SetActive(isActive);
    }

    /// <summary>
    /// Button handler that is ignored while the cooldown is still positive.
    /// </summary>
    public void RefreshBattleMatching()
    {
        if (this.partnerRefreshCoolTime <= 0F) {
            GoRefreshMathcing();
        }
    }

    public void RefreshArenaInfos()
    {
        // Hides every opponent cell until the rank-then-opponent callback chain lays them out
        // again.
        for (int i = 0; i < battlePartnerStore.Length; i++)
        {
            battlePartnerStore[i].gameObject.SetActive(false);
        }

        StartCoroutine(ArenaMgr.s_Instance.getMyArenaRankOPR(1, RefreshMyRank));
    }

    /// <summary>
    /// Outside event 0, only battlePartenerCell_top is shown and nothing is requested. Online, the
    /// opponent reply goes to RefreshArenaParterInfo.
    /// </summary>
    public void GoRefreshMathcing()
    {
        if (EpicTales.s_Instance.IsEventPlaying(0) == false) {
            battlePartenerCell_top.SetActive(true);
            return;
        }

        if (NetworkMgr.IsConnected()) {
            // 네트워크 매칭
            StartCoroutine(ArenaMgr.s_Instance.getArenaTargetOPR(1, true, RefreshArenaParterInfo));
        }
        else {
            // DEBUG 매칭
            DBG.Log("refresh all matching partner");
            // The offline path builds partners through ShowDummyUI when they do not exist yet.
            if (partners == null) {
                ShowDummyUI();
            }
            // Every offline call re-rolls all three opponents with the same ranges ShowDummyUI
            // uses, then lays them into the cells.
            for (int i = 0; i < partners.Length; ++i) {
                partners[i].herosIdx[0] = Random.Range(1, 20);
                partners[i].herosIdx[1] = Random.Range(1, 20);
                partners[i].herosIdx[2] = Random.Range(1, 20);
                partners[i].herosIdx[3] = Random.Range(1, 20);
                partners[i].herosIdx[4] = Random.Range(1, 20);
                partners[i].herosIdx[5] = Random.Range(1, 20);

                partners[i].portraitIdx = partners[i].herosIdx[0];
                partners[i].battlePower = Random.Range(1000, 10000);

                // 아레나
                partners[i].ranking = Random.Range(1, 1000);
                partners[i].partnerName = Translation.GetStr(452) + " " + Random.Range(1, 100).ToString();//"거인"
            }

            // Cell Layout
            if (partners != null && partners.Length > 0) {
                for (int i = 0; i < battlePartnerStore.Length; ++i) {
                    battlePartnerStore[i].LayoutCellInfo(partners[i]);
                }
            }
        }
    }

    // Control All To Void
    private void AllVoid()
    {
        for (int i = 0; i < entryParty.Length; ++i) {
            entryParty[i].SetHeroIcon(-1);
        }
    }

    /// <summary>
    /// Whether event 0 is playing decides everything here. If it is, the battle, refresh and record
    /// buttons are enabled at full text alpha; if not, they are disabled with text at half alpha.
    /// </summary>
    void SettingEvent()
    {
        float a = EpicTales.s_Instance.IsEventPlaying(0) ? 1f : 0.5f;
        bool b = EpicTales.s_Instance.IsEventPlaying(0);

        battleBtn.interactable = b;
        battleBtnText.color = new Color(battleBtnText.color.r, battleBtnText.color.g, battleBtnText.color.b, a);

        refreshPartnerButton.interactable = b;
        refreshParterButtonText.color = new Color(refreshParterButtonText.color.r, refreshParterButtonText.color.g, refreshParterButtonText.color.b, a);

        recordBtn.interactable = b;
        recordBtnText.color = new Color(recordBtnText.color.r, recordBtnText.color.g, recordBtnText.color.b, a);
    }

    public void ClickHeroSelectList()
    {
        // Builds the grade-sorted hero list only when it is empty, so an existing list is reused.
        if (EpicTales.s_Instance.mlst_BaseObj.Count == 0)
            EpicTales.s_Instance.setGradeSortBaseObjList();

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);

        EpicTales.s_Instance.stageInfo.stageType = eStageType.None;
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    // Reset Btn
    public void ClickResetBtn()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ArenaResetPopup, false);
        UIManager.s_Instance.m_ArenaResetPopup.SettingPopup(ArenaResetPopupKind_E.Arena);
    }

    /// <summary>
    /// Runs three checks in order: an opponent is chosen, at least one challenge is left, and there
    /// is no battle cooldown. The first failing check shows its notice and stops.
    /// </summary>
    public void ClickStartMatch()
    {
        if (UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx == -1) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4415));       // 상대를 선택해주세요
            return;
        }

        if (EpicTales.s_Instance.m_ArenaChallengeCount <= 0) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(401));        // 도전 횟수가 없습니다.
            return;
        }

        if (EpicTales.s_Instance.m_MyArenaBattleCooltime > 0) {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(402));        // 도전이 취소되었습니다.
            return;
        }

        battlePartnerStore[clickPartnerIdx].StartArenaBattle();
    }
}
