/*
 * Shows the end-of-battle result screen and applies the rewards that go with it. A caller runs
 * RewardInit directly, or runs one of the mode-specific wrappers, which fill their own panel
 * first. RewardInit hides the battle panels and picks the win or lose panels, music and effect
 * prefab from the stage type in EpicTales.s_Instance.stageInfo, then starts SecondUIStart. After
 * 2.5 seconds that coroutine reveals buttons, destroys battle characters and, for ordinary wins,
 * fills reward slots, commits lord exp, hero exp and gold, and starts one exp-bar animation per
 * hero. Each animation reports to EndAction, and once every filled hero slot has reported,
 * CoHeroLevelUp sets the final buttons and may chain into CoStartAdventure or CoStartDungeon for
 * the next repeated run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJson;
using Locus.NetMessage;

public class RewardUIMgr : MonoBehaviour
{
    /// <summary>
    /// Hidden at the start of RewardInit and shown only when SecondUIStart resumes after its delay.
    /// </summary>
    public GameObject secondUI;

    /// <summary>
    /// Mode-specific result panels; RewardInit or one of the wrappers activates the one that
    /// matches the stage type.
    /// </summary>
    public RewardWin rewardWin;
    public RewardLose rewardLose;
    public ArenaTopRankRewardPopup arenaWin;
    public RewardHeroStoryWin hsWin;
    public RewardAbyssWin abyssWin;
    public RewardGoldenIsland goldenIslandWin;
    public RewardBossRaid bossRaidWin;

    /// <summary>
    /// Shown instead of rewardLose when a loss happens with timeExpire set.
    /// </summary>
    public GameObject timeOut;

    public GameObject battleAdventureWin; // 스테이지 클리어 후 뜨는 스페셜 연출(몹)
    public GameObject battleAdventureHeroWin; // 스테이지 클리어 후 뜨는 스페셜 연출(보스)
    /// <summary>
    /// Effect prefab instantiated for boss raid wins and for wins that fall through to the last
    /// branch of RewardInit (Arena, HeroStory, Abyss, Dungeon, VolcanoIsland and any other type);
    /// battleLost is the loss counterpart.
    /// </summary>
    public GameObject battleWin;
    public GameObject battleLost;

    public RewardBattleLog battleLog;
    public RequestFriendPopup requestFriendPopup;
    public RankEventResultPopup rankEventResultPopup;

    public EventBossRaidResult eventBossResult;
    public TreasureRewardOpenPopup treasureRewardPopup;

    /// <summary>
    /// Win and lose headers; RewardInit turns on at most one of them, and some modes
    /// (GoldenIslands, boss raids) hide both.
    /// </summary>
    public GameObject winObj;
    public GameObject loseObj;

    public Text getTitleText;

    /// <summary>
    /// Every button below is hidden by RewardInit and re-enabled per stage type by SecondUIStart or
    /// CoHeroLevelUp.
    /// </summary>
    public GameObject btnGrid;
    public GameObject homeBtn;
    public GameObject worldMapBtn;
    public GameObject replayBtn;
    public GameObject backBtn;
    public GameObject nextStageBtn;

    public GameObject heroCheckBtn;

    /// <summary>
    /// Set from outside; SecondUIStart uses these two in place of the stageInfo rewards only on
    /// Adventure stages.
    /// </summary>
    public int iRewardHeroExp;
    public int iRewardGold;
    /// <summary>
    /// Count shown in an extra first reward slot on VolcanoIsland wins when above zero.
    /// </summary>
    public int iBoostItem;

    /// <summary>
    /// Box rewards listed first in the slots on TreasureHunting wins and handed to
    /// treasureRewardPopup.
    /// </summary>
    public List<SvrRewardItem> m_rewardBoxInfo = new List<SvrRewardItem>();

    public GameObject endBg;

    /// <summary>
    /// Battle panels hidden as soon as the result screen opens.
    /// </summary>
    public GameObject[] hidePanel;

    /// <summary>
    /// Number of EndAction callbacks received in the current round; reset to zero when the round
    /// completes.
    /// </summary>
    private int m_CheckExpCount = 0;
    
    /// <summary>
    /// Stored by RewardInit so SecondUIStart, which runs 2.5 seconds later, can choose the lose or
    /// win button set.
    /// </summary>
    private eRewardType rewardType = eRewardType.Normal;
    /// <summary>
    /// Hero vnums reported above zero by EndAction; CoHeroLevelUp passes them to the level-up
    /// effect.
    /// </summary>
    private List<int> vnums = new List<int>();

    /// <summary>
    /// When set on an Adventure win, eventBossResult is shown with the rewards and its encounter
    /// label appears in CoHeroLevelUp.
    /// </summary>
    public bool encounterBoss = false;
    /// <summary>
    /// Read only on a loss: it swaps the rewardLose panel for the timeOut object.
    /// </summary>
    public bool timeExpire = false;

    void Start()
    {
    }

    void Update()
    {
    }

    
    /// <summary>
    /// Opens the result screen. star picks the reward clip only on Adventure, HuntingIsland,
    /// TreasureHunting and PointExchange wins: 1, 2 or 3 selects "Reword_1star" to "Reword_3star",
    /// and any other value plays the clip already set on the Animation. The method ends by hiding
    /// all buttons and scheduling SecondUIStart, so every path waits for that coroutine to reveal
    /// navigation.
    /// </summary>
    public void RewardInit(eRewardType rewardType, int star)
    {
        // Background goes up and the battle panels and fade panel go down before any result
        // content is shown.
        endBg.SetActive(true);
        for (int i = 0; i < hidePanel.Length; i++)
            hidePanel[i].SetActive(false);
        BattleMgr.s_Instance.fadePanel.SetActive(false);
        // Reopens the chat window when the game-wide flag says it was showing.
        if (EpicTales.s_Instance.onShowChatwindow)
            EpicTales.s_Instance.chatCanvas.ShowChatWindow();

        // Saved for SecondUIStart, which runs after a delay and cannot see this parameter.
        this.rewardType = rewardType;
        if (rewardType == eRewardType.Lose)
        {
            // Boss raid losses skip rewardLose because their wrappers have already activated
            // bossRaidWin or eventBossResult.
            if (timeExpire)
                timeOut.SetActive(true);
            else
            {
                timeOut.SetActive(false);
                if (EpicTales.s_Instance.stageInfo.stageType != eStageType.EventBossRaid && EpicTales.s_Instance.stageInfo.stageType != eStageType.BossRaid)
                    rewardLose.gameObject.SetActive(true);
            }

            // The loss effect clone is not kept; only its Animation is started here.
            GameObject obj = Instantiate(battleLost) as GameObject;
            Animation anim = obj.GetComponent<Animation>();
            anim.Play();
            // EventBossRaid keeps loseObj hidden as well, leaving eventBossResult as the only loss
            // display.
            if (EpicTales.s_Instance.stageInfo.stageType != eStageType.EventBossRaid)
                loseObj.SetActive(true);
            winObj.SetActive(false);

            
            // Marks the battle as lost on the shared game object before the loss music starts.
            EpicTales.s_Instance.m_BattleLose = true;
            EpicTales.s_Instance.m_audioBoxMgr.PlayBgm((int)eAudioBGMType.BattleLose);
        }
        else
        {
            // Vibration happens only when the player setting is on and the won stage is Adventure
            // or Dungeon.
            if (EpicTales.s_Instance.m_bVibrate)
            {
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
                {
                    Handheld.Vibrate();
                }
            }

            loseObj.SetActive(false);
            winObj.SetActive(true);
            // Adventure wins show rewardWin plus a star-graded effect prefab.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
            {
                rewardWin.gameObject.SetActive(true);

                if (encounterBoss)
                    eventBossResult.gameObject.SetActive(true);


                // iBattleType below 2 uses battleAdventureWin, anything else
                // battleAdventureHeroWin. Both prefabs must have a child named "Battle_Reword"
                // carrying an Animation with the three star clips. For example, star 2 on
                // iBattleType 0 plays "Reword_2star" on the battleAdventureWin clone.
                if (EpicTales.s_Instance.stageInfo.iBattleType < 2)
                {
                    GameObject winEffect = Instantiate(battleAdventureWin) as GameObject;
                    Animation animWinEffect = winEffect.transform.FindChild("Battle_Reword").GetComponent<Animation>();
                    if (star == 1)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_1star");
                        animWinEffect.clip = clip;
                    }
                    else if (star == 2)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_2star");
                        animWinEffect.clip = clip;
                    }
                    else if (star == 3)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_3star");
                        animWinEffect.clip = clip;
                    }
                    animWinEffect.Play();
                }
                else
                {
                    GameObject winEffect = Instantiate(battleAdventureHeroWin) as GameObject;
                    Animation animWinEffect = winEffect.transform.FindChild("Battle_Reword").GetComponent<Animation>();
                    if (star == 1)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_1star");
                        animWinEffect.clip = clip;
                    }
                    else if (star == 2)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_2star");
                        animWinEffect.clip = clip;
                    }
                    else if (star == 3)
                    {
                        AnimationClip clip = animWinEffect.GetClip("Reword_3star");
                        animWinEffect.clip = clip;
                    }
                    animWinEffect.Play();
                }
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                // GoldenIslands shows only the goldenIslandWin panel prepared by
                // GoldenIslandRewardInit, so the win header is hidden.
                winObj.SetActive(false);
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
                // The clone is only created; boss raid results rely on the panels the wrappers
                // already filled.
                GameObject winEffect = Instantiate(battleWin) as GameObject;
                winObj.SetActive(false);
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
            {
                // These modes reuse the star-graded effect, but always from battleAdventureWin,
                // whatever the battle type.
                rewardWin.gameObject.SetActive(true);
                GameObject winEffect = Instantiate(battleAdventureWin) as GameObject;
                Animation animWinEffect = winEffect.transform.FindChild("Battle_Reword").GetComponent<Animation>();
                if (star == 1)
                {
                    AnimationClip clip = animWinEffect.GetClip("Reword_1star");
                    animWinEffect.clip = clip;
                }
                else if (star == 2)
                {
                    AnimationClip clip = animWinEffect.GetClip("Reword_2star");
                    animWinEffect.clip = clip;
                }
                else if (star == 3)
                {
                    AnimationClip clip = animWinEffect.GetClip("Reword_3star");
                    animWinEffect.clip = clip;
                }
                animWinEffect.Play();
            }
            else
            {
                // HeroStory and Abyss fill their own panels here. Dungeon and VolcanoIsland use
                // rewardWin, and Arena shows only the panel set by ArenaRewardInit. All of them
                // then get the plain battleWin effect.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                {
                    hsWin.gameObject.SetActive(true);
                    hsWin.Setting();
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                {
                    abyssWin.gameObject.SetActive(true);
                    abyssWin.SettingReward();
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                {
                    rewardWin.gameObject.SetActive(true);
                }

                GameObject winEffect = Instantiate(battleWin) as GameObject;
            }
            // Victory music plays for every non-lose reward type, including the Perfect type used
            // by the wrappers.
            EpicTales.s_Instance.m_audioBoxMgr.PlayBgm((int)eAudioBGMType.BattleVictory);
        }



        // The screen is shown with the second stage and every button off; SecondUIStart turns the
        // correct ones back on.
        this.gameObject.SetActive(true);
        secondUI.SetActive(false);
        homeBtn.SetActive(false);
        worldMapBtn.SetActive(false);
        replayBtn.SetActive(false);
        nextStageBtn.SetActive(false);
        backBtn.SetActive(false);
        heroCheckBtn.SetActive(false);
        // The tooltip must exist before the coroutine fills reward slots that may rely on it.
        SetToolTip();
        StartCoroutine(SecondUIStart());
    }

    /// <summary>
    /// Created lazily on the first SetToolTip call and reused by later calls.
    /// </summary>
    private SubInfoTooltip toolTip;
    /// <summary>
    /// On the first call, instantiates the shared ItemInfo prefab and parents it under this screen.
    /// The scale is reset because SetParent keeps the world scale by default. Every call then
    /// reinitialises the tooltip.
    /// </summary>
    public void SetToolTip()
    {
        if (toolTip == null)
        {
            GameObject prefab = EpicTales.s_Instance.ItemInfo;
            GameObject thisObject = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = thisObject.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }

        toolTip.InitTooltip();
    }

    /// <summary>
    /// Fills the arena panel and then opens the screen as a win; Arena falls into the last win
    /// branch of RewardInit, so the star value of 3 has no visible effect.
    /// </summary>
    public void ArenaRewardInit(int beforeRank, int currentRank, int rewardGem, int rewardGold, int arenaCoin)
    {
        arenaWin.gameObject.SetActive(true);
        arenaWin.SetRewardValue(beforeRank, currentRank, rewardGem, rewardGold, arenaCoin);
        RewardInit(eRewardType.Perfect, 3);
    }

    /// <summary>
    /// Sets the golden island score panel first; RewardInit then hides winObj for this mode so only
    /// that panel shows.
    /// </summary>
    public void GoldenIslandRewardInit(bool playSuccess = true)
    {
        goldenIslandWin.gameObject.SetActive(true);
        goldenIslandWin.SetPoint(playSuccess);
        RewardInit(eRewardType.Perfect, 3);
    }

    /// <summary>
    /// The result panel gets !lose as its win flag. Star 0 is passed because neither boss raid
    /// branch uses stars.
    /// </summary>
    public void EventBossRaidRewardInit(bool lose, long gainDmg, long totDmg, int killCnt)
    {
        eventBossResult.gameObject.SetActive(true);
        eventBossResult.ShowResult(!lose, gainDmg, totDmg, killCnt);

        if (lose)
            RewardInit(eRewardType.Lose, 0);
        else
            RewardInit(eRewardType.Perfect, 0);
    }

    /// <summary>
    /// Same pattern as the event raid: the panel gets the remaining and maximum HP before
    /// RewardInit picks win or loss.
    /// </summary>
    public void BossRaidRewardInit(bool lose, float hp, float maxHp)
    {
        bossRaidWin.gameObject.SetActive(true);
        bossRaidWin.SetPoint(hp, maxHp);

        if (lose)
            RewardInit(eRewardType.Lose, 0);
        else
            RewardInit(eRewardType.Perfect, 0);
    }


    /// <summary>
    /// Same teardown as CharDestroy, but run as a coroutine after a five second wait.
    /// </summary>
    IEnumerator CoCharDestroy()
    {
        yield return new WaitForSeconds(5.0f);
        // 캐릭터 풀
        for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; i++)
        {
            CharObj obj = BattleMgr.s_Instance.m_HeroCharList[i];
            if (obj == null)
                continue;

            for (int j = 0; j < obj.summonList.Count; j++)
            {
                DestroyObject(obj.summonList[j].gameObject);
            }
            DestroyObject(obj.gameObject);
        }
        for (int i = 0; i < BattleMgr.s_Instance.m_EnemyCharList.Length; i++)
        {
            CharObj obj = BattleMgr.s_Instance.m_EnemyCharList[i];
            if (obj == null)
                continue;

            for (int j = 0; j < obj.summonList.Count; j++)
            {
                DestroyObject(obj.summonList[j].gameObject);
            }
            DestroyObject(obj.gameObject);
        }
    }

    /// <summary>
    /// Destroys every hero and enemy character object along with each of its summons, skipping null
    /// entries. The arrays themselves are left as they are.
    /// </summary>
    void CharDestroy()
    {
        // 캐릭터 풀
        for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; i++)
        {
            CharObj obj = BattleMgr.s_Instance.m_HeroCharList[i];
            if (obj == null)
                continue;

            for (int j = 0; j < obj.summonList.Count; j++)
            {
                DestroyObject(obj.summonList[j].gameObject);
            }
            DestroyObject(obj.gameObject);
        }
        for (int i = 0; i < BattleMgr.s_Instance.m_EnemyCharList.Length; i++)
        {
            CharObj obj = BattleMgr.s_Instance.m_EnemyCharList[i];
            if (obj == null)
                continue;

            for (int j = 0; j < obj.summonList.Count; j++)
            {
                DestroyObject(obj.summonList[j].gameObject);
            }
            DestroyObject(obj.gameObject);
        }
    }

    /// <summary>
    /// After 2.5 seconds, reveals the second stage of the result screen. Losses get navigation
    /// buttons immediately. Arena, HeroStory, Abyss, HuntingIsland and boss raid wins also get
    /// their buttons here. The remaining win types fill rewards and start hero exp animations, and
    /// their buttons come later from CoHeroLevelUp via EndAction.
    /// </summary>
    IEnumerator SecondUIStart()
    {
        yield return new WaitForSeconds(2.5f);
        secondUI.SetActive(true);
        btnGrid.SetActive(true);
        // Home is always offered on a loss. Listed modes add a back button, and other types such
        // as Adventure and GoldenIslands offer world map and replay instead.
        if (rewardType == eRewardType.Lose)
        {
            homeBtn.SetActive(true);
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
            {
                backBtn.SetActive(true);
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
                backBtn.SetActive(true);
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
            {
                backBtn.SetActive(true);
                // A loss in Abyss also closes the StartAbyss tutorial step if it is still pending.
                if (EpicTales.IsTutorial((int)eTutorialCheck.StartAbyss))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial((int)eTutorialCheck.StartAbyss));
            }
            else
            {
                worldMapBtn.SetActive(true);
                replayBtn.SetActive(true);
            }
            // Characters are removed only after the delay, so the battle scene stays visible under
            // the first stage of the result screen.
            CharDestroy();
        }
        else
        {
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
            {
                homeBtn.SetActive(true);
                backBtn.SetActive(true);
                CharDestroy();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
            {
                homeBtn.SetActive(true);
                backBtn.SetActive(true);
                CharDestroy();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
            {
                homeBtn.SetActive(true);
                backBtn.SetActive(true);
                // Abyss applies rewards here because it never reaches the exp animation flow
                // below.
                EpicTales.s_Instance.SetApplyReward();
                CharDestroy();
                if (EpicTales.IsTutorial((int)eTutorialCheck.StartAbyss))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial((int)eTutorialCheck.StartAbyss));
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                // GoldenIslands gets no buttons from this branch; only the end label is hidden.
                BattleMgr.s_Instance.goldenIslandEndLabel.gameObject.SetActive(false);
                CharDestroy();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
            {
                // HuntingIsland keeps only the item grid: exp, gold and summon bars are hidden and
                // the grid x is set to 0, keeping its y and z.
                homeBtn.SetActive(true);
                backBtn.SetActive(true);
                rewardWin.expBar.SetActive(false);
                rewardWin.goldBar.SetActive(false);
                rewardWin.heroSummon.SetActive(false);

                rewardWin.rewardGrid.transform.localPosition = new Vector3(0, rewardWin.rewardGrid.transform.localPosition.y, rewardWin.rewardGrid.transform.localPosition.z);

                // Slot i shows reward item i while items remain and is hidden otherwise. For
                // example, 5 slots and 3 items fill slots 0 to 2 and hide slots 3 and 4.
                for (int i = 0; i < rewardWin.itemInfo.Length; i++)
                {
                    if (i < EpicTales.s_Instance.m_rewardItemInfo.Count)
                    {
                        rewardWin.itemInfo[i].setRewardItem(EpicTales.s_Instance.m_rewardItemInfo[i]);
                    }
                    else
                        rewardWin.itemInfo[i].gameObject.SetActive(false);
                }
                EpicTales.s_Instance.SetApplyReward();
                CharDestroy();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
                homeBtn.SetActive(true);
                backBtn.SetActive(true);
                CharDestroy();
            }
            else
            {
                // Ordinary win flow (Adventure, Dungeon, VolcanoIsland, TreasureHunting,
                // PointExchange and any other type) starts by drawing the party portraits.
                SetHeroReplace();
                // Defaults come from stageInfo, and Adventure overrides them with the values set
                // on this component.
                int RewardHeroExp = EpicTales.s_Instance.stageInfo.iRewardHeroExp;
                int RewardGold = EpicTales.s_Instance.stageInfo.iRewardGold;
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                {
                    RewardHeroExp = iRewardHeroExp;
                    RewardGold = iRewardGold;
                }
                rewardWin.lordExpText.text = string.Format(Translation.GetStr(6056), EpicTales.s_Instance.stageInfo.iRewardLordExp);
                // "n0" formats with group separators and no decimals, so 12345 becomes "12,345"
                // under a culture that groups with commas.
                rewardWin.lordGoldText.text = string.Format(Translation.GetStr(6057), RewardGold.ToString("n0"));

                // Offset of the regular reward items: 1 when the boost item occupies slot 0,
                // otherwise 0.
                int iBosstItem = 0;
                if (iBoostItem > 0 && EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                {
                    SvrRewardItem rewardItem = new SvrRewardItem();
                    rewardItem.Vnum = (int)eItemKind.InvenExpand;
                    rewardItem.Cnt = iBoostItem;

                    RewardItem reward = new RewardItem(rewardItem);
                    reward.totalCnt = rewardItem.Cnt;
                    rewardWin.itemInfo[0].setRewardItem(reward);

                    iBosstItem = 1;
                }

                
                // TreasureHunting lists box rewards first. It then places the first FriendShip
                // item into the slot right after them, re-enabling that slot because the first
                // loop may have hidden it. For example, 2 box rewards put the friendship item in
                // slot 2. The popup receives both lists.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
                {
                    int iCnt = 0;
                    for (int i = 0; i < rewardWin.itemInfo.Length; i++)
                    {
                        if (i < m_rewardBoxInfo.Count)
                        {
                            RewardItem reward = new RewardItem(m_rewardBoxInfo[i]);
                            rewardWin.itemInfo[i].setRewardItem(reward);
                            iCnt++;
                        }
                        else
                            rewardWin.itemInfo[i].gameObject.SetActive(false);
                    }
                    for (int i = 0; i < EpicTales.s_Instance.m_rewardItemInfo.Count; i++)
                    {
                        if (TYPE_COMMON.FindType(EpicTales.s_Instance.m_rewardItemInfo[i].vnum) == eItemKind.FriendShip)
                        {
                            rewardWin.itemInfo[iCnt].setRewardItem(EpicTales.s_Instance.m_rewardItemInfo[i]);
                            rewardWin.itemInfo[iCnt].gameObject.SetActive(true);
                            break;
                        }
                    }
                    treasureRewardPopup.SettingPopup(m_rewardBoxInfo, EpicTales.s_Instance.m_rewardItemInfo);
                }
                else
                {
                    // Regular items are shifted by the boost offset. With iBosstItem 1, slot 1
                    // shows item 0 and slot 2 shows item 1, while slot 0 keeps the boost item set
                    // above.
                    for (int i = 0; i < rewardWin.itemInfo.Length; i++)
                    {
                        if (i < iBosstItem)
                            continue;

                        if (i - iBosstItem < EpicTales.s_Instance.m_rewardItemInfo.Count)
                        {
                            rewardWin.itemInfo[i].setRewardItem(EpicTales.s_Instance.m_rewardItemInfo[i - iBosstItem]);
                        }
                        else
                            rewardWin.itemInfo[i].gameObject.SetActive(false);
                    }
                }
                
                

                // Lord exp is committed before the hero animations start.
                EpicTales.s_Instance.SetLordExp(EpicTales.s_Instance.stageInfo.iRewardLordExp);

                // One exp bar animates for each expObj slot that has a matching non-zero hero
                // vnum. The bar is given level and exp read from baseObjDic before SetHeroExp
                // below runs. Each bar calls EndAction when done, which is how the flow moves on.
                for (int i = 0; i < rewardWin.expObj.Length; i++)
                {
                    if (i >= EpicTales.s_Instance.m_heroVnum.Length)
                        continue;

                    if (EpicTales.s_Instance.m_heroVnum[i] == 0)
                        continue;

                    int iHeroID = EpicTales.s_Instance.m_heroVnum[i];

                    rewardWin.expObj[i].StartAnimation(EpicTales.s_Instance.baseObjDic[iHeroID].m_iHeroLevel,
                        EpicTales.s_Instance.baseObjDic[iHeroID].m_iHeroExp, 
                        RewardHeroExp, 
                        EndAction, 
                        0.5f, 
                        EpicTales.s_Instance.baseObjDic[iHeroID]);
                }

                // Hero exp, gold and the general reward are committed right after the animations
                // are started, without waiting for them to finish.
                EpicTales.s_Instance.SetHeroExp(RewardHeroExp);
                EpicTales.s_Instance.AddGold(RewardGold);
                EpicTales.s_Instance.SetApplyReward();
            }
        }
    }

    /// <summary>
    /// Draws one party tab per userTabs entry: an empty image for vnum 0, otherwise the hero
    /// portrait built from a cell info holding the vnum. m_heroVnum must be at least as long as
    /// userTabs.
    /// </summary>
    void SetHeroReplace()
    {
        for (int i = 0; i < rewardWin.userTabs.Length; i++)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] == 0)
            {
                rewardWin.userTabs[i].SettingUserEmptyImage();
                continue;
            }

            NineUnitPanelCellInfo cellInfo = new NineUnitPanelCellInfo();
            cellInfo.charVNum = EpicTales.s_Instance.m_heroVnum[i];
            if (cellInfo.charVNum != 0)
                rewardWin.userTabs[i].SettingTabImage(cellInfo);
            else
                rewardWin.userTabs[i].SettingUserEmptyImage();
        }
    }

    /// <summary>
    /// Callback from each hero exp bar. The expected number of calls is the tab count minus empty
    /// hero slots. For example, 5 tabs with 1 empty slot expect 4 calls, and the fourth call resets
    /// the counter, destroys the battle characters and starts CoHeroLevelUp.
    /// </summary>
    public void EndAction(int vnum)
    {
        int count = rewardWin.userTabs.Length;
        for (int i = 0; i < rewardWin.userTabs.Length; i++)
        {
            if(EpicTales.s_Instance.m_heroVnum[i] == 0)
            {
                count--;
            }
        }
        m_CheckExpCount++;

        // Only a positive vnum is recorded, which CoHeroLevelUp treats as a hero that needs the
        // level-up effect.
        if(vnum > 0)
            vnums.Add(vnum);

        if (m_CheckExpCount >= count)
        {
            m_CheckExpCount = 0;
            CharDestroy();
            // Started by method name, the string overload of StartCoroutine.
            StartCoroutine("CoHeroLevelUp");
        }
    }

    /// <summary>
    /// After one second, optionally shows the hero level-up effect, then sets the final buttons for
    /// the ordinary win types and either chains into the next repeated run or runs any first-clear
    /// dialogues and popups.
    /// </summary>
    IEnumerator CoHeroLevelUp()
    {
        yield return new WaitForSeconds(1.0f);

        // The level-up effect plays only when some hero reported a vnum and no repeat run count is
        // set. The loop waits until the effect object is destroyed, which makes the Unity object
        // test false.
        if (vnums.Count > 0 && EpicTales.s_Instance.m_iRepeatCnt == 0)
        {
            GameObject levelUp = Instantiate(BundleResources.Load("Prefabs/UI/UIEff/Hero_Level_Up"), Vector3.zero, Quaternion.identity) as GameObject;
            HeroLevelUpMgr mgr = levelUp.GetComponent<HeroLevelUpMgr>();
            mgr.SetHeroLevelUp(vnums);
            while (levelUp)
            {
                yield return null;
            }
        }

        homeBtn.SetActive(true);
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
        {
            worldMapBtn.SetActive(true);
            // While repeat runs remain, home is hidden and CoStartAdventure counts down into the
            // next battle.
            if (EpicTales.s_Instance.m_iNowRepeatCnt < EpicTales.s_Instance.m_iRepeatCnt)
            {
                homeBtn.SetActive(false);
                rewardWin.battleLogBtn.SetActive(true);
                StartCoroutine(CoStartAdventure());
            }
            else
            {
                // Replay is offered for battle types below 2, or when the stage's stored ClearStar
                // is still under 3.
                if (EpicTales.s_Instance.stageInfo.iBattleType < 2 || 
                    EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ClearStar < 3)
                {
                    replayBtn.SetActive(true);
                }

                // Also sets nextStageBtn; a true result means a chapter-end dialogue was started
                // and must finish before any popup appears.
                bool bRet = GetNextStage();

                // A pending saved-menu state always hides the next-stage button, overriding
                // GetNextStage.
                if (EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData)
                    nextStageBtn.SetActive(false);

                if (bRet)
                {
                    while (!EpicTales.s_Instance.tutorialMgr.dialogueEnd)
                        yield return null;
                }
                // A positive friend id means the battle used another player's hero, so the friend
                // request popup is offered and awaited until it closes.
                if(BattleMgr.s_Instance.m_lfriendId > 0)
                {
                    ShowRequestFriendPopup();
                }

                if(requestFriendPopup != null && requestFriendPopup.gameObject.activeSelf)
                {
                    while(requestFriendPopup.gameObject.activeSelf)
                    {
                        yield return null;
                    }
                }

                if(encounterBoss)
                {
                    eventBossResult.showEncounterLabel();
                }
                rewardWin.battleLogBtn.SetActive(true);

                // Only one of the two tutorial checks can end a tutorial per result.
                if (EpicTales.IsTutorial((int)eTutorialCheck.FirstAdventure))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
                else if (EpicTales.IsTutorial((int)eTutorialCheck.FirstAbyss))
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
        {
            backBtn.SetActive(true);
            rewardWin.battleLogBtn.SetActive(true);
            // Dungeon repeats mirror Adventure: with runs left, home is hidden and CoStartDungeon
            // begins.
            if (EpicTales.s_Instance.m_iNowRepeatCnt < EpicTales.s_Instance.m_iRepeatCnt)
            {
                homeBtn.SetActive(false);
                StartCoroutine(CoStartDungeon());
            }
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland) // 랭킹 이벤트
        {
            ShowRankEventResultPopup();
            backBtn.SetActive(true);
            rewardWin.battleLogBtn.SetActive(true);
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
            EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            backBtn.SetActive(true);
            // A first-time dialogue plays only when three checks pass: the current stage number is
            // the last stage of some map, the current stage's ClearCount is exactly 1, and no
            // other map has a cleared last stage.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
            {
                List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.treasureElementDic.Keys);
                bool bRet = false;
                for (int i = 0; i < keys.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[keys[i]].stageElement[EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[keys[i]].stageElement.Count - 1].StageNum == EpicTales.s_Instance.stageInfo.iStageIdx)
                    {
                        bRet = true;
                        break;
                    }
                }
                if(bRet && EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ClearCount == 1)
                {
                    bool bRet2 = true;
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (keys[i] == EpicTales.s_Instance.stageInfo.iMapIdx)
                            continue;
                        
                        if (EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[keys[i]].stageElement[EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[keys[i]].stageElement.Count - 1].ClearCount > 0)
                        {
                            bRet2 = false;
                            break;
                        }
                    }
                    if(bRet2)
                    {
                        int iDialogueNum = (int)eDialogueList.First_Treasure;
                        if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(iDialogueNum))
                        {
                            EpicTales.s_Instance.tutorialMgr.SetDialogueData(iDialogueNum, false);
                            while (!EpicTales.s_Instance.tutorialMgr.dialogueEnd)
                                yield return null;
                        }
                    }

                }
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
            {
                // Same first-clear check as TreasureHunting, against the point exchange maps and
                // their own dialogue.
                List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic.Keys);
                bool bRet = false;
                for (int i = 0; i < keys.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[keys[i]].stageElement[EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[keys[i]].stageElement.Count - 1].StageNum == EpicTales.s_Instance.stageInfo.iStageIdx)
                    {
                        bRet = true;
                        break;
                    }
                }

                if (bRet && EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ClearCount == 1)
                {
                    bool bRet2 = true;
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (keys[i] == EpicTales.s_Instance.stageInfo.iMapIdx)
                            continue;

                        if (EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[keys[i]].stageElement[EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[keys[i]].stageElement.Count - 1].ClearCount > 0)
                        {
                            bRet2 = false;
                            break;
                        }
                    }
                    if (bRet2)
                    {
                        int iDialogueNum = (int)eDialogueList.First_PointExchange;
                        if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(iDialogueNum))
                        {
                            EpicTales.s_Instance.tutorialMgr.SetDialogueData(iDialogueNum, false);
                            while (!EpicTales.s_Instance.tutorialMgr.dialogueEnd)
                                yield return null;
                        }
                    }

                }
            }
            if(BattleMgr.s_Instance.m_lfriendId > 0)
            {
                ShowRequestFriendPopup();
            }
            // For TreasureHunting, the treasure popup waits until the friend popup is closed so
            // the two never show together.
            if(EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
            {
                if (requestFriendPopup != null && requestFriendPopup.gameObject.activeSelf)
                {
                    while (requestFriendPopup.gameObject.activeSelf)
                    {
                        yield return null;
                    }
                }

                treasureRewardPopup.gameObject.SetActive(true);
            }
            rewardWin.battleLogBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Sets nextStageBtn for an Adventure win, returning true only when it starts a chapter-end
    /// dialogue. Maps are searched in ascending key order for a stage whose StageNum equals the
    /// current stage index; iMapIdx is not used in the search. Otherwise iStageIdx moves to the
    /// following stage, and the button shows only if GetAdventureClear reports None for it. If no
    /// map holds the stage, the current stage itself is checked.
    /// </summary>
    public bool GetNextStage()
    {
        int iMapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int iStageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;

        List<int> mapKeys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        mapKeys.Sort();

        bool bRet = false;
        for (int i = 0; i < mapKeys.Count; i++)
        {
            List<StageElement> stageElementList = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapKeys[i]].stageElement;
            for (int j = 0; j < stageElementList.Count; j++)
            {
                if (stageElementList[j].StageNum == iStageIdx)
                {
                    // Last stage of a map: no next button. A first clear with BattleType 0 may
                    // start a dialogue.
                    if (j == (stageElementList.Count - 1))
                    {
                        nextStageBtn.SetActive(false);
                        if (stageElementList[j].BattleType == 0 && stageElementList[j].ClearCount == 1)
                        {
                            // Dialogue id is 600 plus the last three digits of the map key; a map
                            // key of 2005 gives 605.
                            int iDialogueNum = 600 + (mapKeys[i] % 1000);

                            if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(iDialogueNum))
                            {
                                EpicTales.s_Instance.tutorialMgr.SetDialogueData(iDialogueNum, false);
                                return true;
                            }
                        }
                        return false;
                    }

                    iStageIdx = stageElementList[j + 1].StageNum;
                    bRet = true;
                    break;
                }
            }
            if (bRet)
                break;
        }

        eAdventureClear ClearRate = EpicTales.s_Instance.GetAdventureClear(iMapIdx, iStageIdx);

        if (ClearRate == eAdventureClear.None)
        {
            nextStageBtn.SetActive(true);
        }
        else
        {
            nextStageBtn.SetActive(false);
        }
        return false;
    }

    /// <summary>
    /// Shows the friend request popup and lets it fill itself; CoHeroLevelUp polls its active state
    /// to know when it is closed.
    /// </summary>
    public void ShowRequestFriendPopup()
    {
        requestFriendPopup.gameObject.SetActive(true);
        requestFriendPopup.SettingPopup();
    }

    /// <summary>
    /// Shows the ranking event result, used after VolcanoIsland wins.
    /// </summary>
    public void ShowRankEventResultPopup()
    {
        rankEventResultPopup.gameObject.SetActive(true);
        rankEventResultPopup.SettingPopup();
    }

    /// <summary>
    /// Counts down five seconds, then asks the game server to start the same Adventure stage again
    /// with the current party. Each frame the timer text shows the next run number (m_iNowRepeatCnt
    /// + 1), the total m_iRepeatCnt and the seconds left, truncated to whole seconds, so 3.7 shows
    /// as 3.
    /// </summary>
    public IEnumerator CoStartAdventure()
    {
        rewardWin.repeatTimer.gameObject.SetActive(true);
        float fTime = 5.0f;
        rewardWin.repeatTimer.text = string.Format(Translation.GetStr(6087), EpicTales.s_Instance.m_iNowRepeatCnt + 1, EpicTales.s_Instance.m_iRepeatCnt, EpicTales.s_Instance.RemainTimeToString((int)fTime));
        while(true)
        {
            fTime -= Time.deltaTime;
            rewardWin.repeatTimer.text = string.Format(Translation.GetStr(6087), EpicTales.s_Instance.m_iNowRepeatCnt + 1, EpicTales.s_Instance.m_iRepeatCnt, EpicTales.s_Instance.RemainTimeToString((int)fTime));
            if(fTime <= 0.0f)
                break;

            yield return null;
        }

        // Every party slot is sent, including zero vnums, each cast to short.
        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }
        SvrParty party = new SvrParty();
        party.StageType = (byte)EpicTales.s_Instance.stageInfo.stageType;
        // The party slot comes from the saved player preference, defaulting to 0.
        party.Slot = (byte)PlayerPrefsMgr.LoadValueInt("AdventurePartySlotNum", 0);
        party.HeroId = heroList;

        Response<int, int, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>> response = NetworkMgr.GameServer.SendOPREncrypted<int, int, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>(
            "sendStartAdventureOPR", false,
            EpicTales.s_Instance.stageInfo.stageType,
            party,
            EpicTales.s_Instance.stageInfo.iMapIdx,
            EpicTales.s_Instance.stageInfo.iStageIdx
            );
        // The coroutine waits behind the loading bar until the server reply arrives.
        yield return response.WaitUntilDoneWithLoadingBar();

        // On success, results go to their stores in order: Result1 is the box count, Result2 and
        // Result3 feed the black stone sync, Result4 and Result5 replace the hero and monster stat
        // tables. The stage entry count and m_iNowRepeatCnt grow by one before the battle scene
        // reloads.
        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.testTime = TimeManager.realtimeSinceStartup;

            DBG.Log("Start Treasure Cnt : " + response.Result1);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(response.Result1);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = response.Result4;
            EpicTales.s_Instance.monsterStatDic = response.Result5;
            EpicTales.s_Instance.SyncBlackStoneFromServer(response.Result2, response.Result3);
            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).TotalCnt++;
            EpicTales.s_Instance.m_iNowRepeatCnt++;
            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageEnter)
        {
            DBG.Log(ErrorCode.NoStageEnter.ToString() + " : " + response.ReturnCode);

            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughMoney)
        {
            DBG.Log("Not enough BlackStone");
            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.MaxSoulStone)
        {
            EpicTales.s_Instance.m_bMaxSoulStoneInven = true;
            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.Delay)
        {
            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.FatigueEdge)
        {
            EpicTales.s_Instance.GoToAdventure();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Dungeon version of the repeat start: same five second countdown, with the party slot taken
    /// from the dungeon preference and the week interval added to the request.
    /// </summary>
    public IEnumerator CoStartDungeon()
    {
        rewardWin.repeatTimer.gameObject.SetActive(true);
        float fTime = 5.0f;
        rewardWin.repeatTimer.text = string.Format(Translation.GetStr(6087), EpicTales.s_Instance.m_iNowRepeatCnt + 1, EpicTales.s_Instance.m_iRepeatCnt, EpicTales.s_Instance.RemainTimeToString((int)fTime));
        while (true)
        {
            fTime -= Time.deltaTime;
            rewardWin.repeatTimer.text = string.Format(Translation.GetStr(6087), EpicTales.s_Instance.m_iNowRepeatCnt + 1, EpicTales.s_Instance.m_iRepeatCnt, EpicTales.s_Instance.RemainTimeToString((int)fTime));
            if (fTime <= 0.0f)
                break;
            yield return null;
        }

        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }
        SvrParty party = new SvrParty();
        party.StageType = (byte)EpicTales.s_Instance.stageInfo.stageType;
        party.Slot = (byte)PlayerPrefsMgr.LoadValueInt("DungeonPartySlotNum", 0);
        party.HeroId = heroList;

        Response<List<int>, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, float> response = NetworkMgr.GameServer.SendOPREncrypted<List<int>, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, float>(
            "sendStartDungeonOPR",
            EpicTales.s_Instance.stageInfo.stageType,
            party,
            EpicTales.s_Instance.stageInfo.iMapIdx,
            EpicTales.s_Instance.stageInfo.iStageIdx,
            EpicTales.s_Instance.m_IntervalWeek
            );
        yield return response.WaitUntilDoneWithLoadingBar();

        // Result1 is a list: entry 0 is the box count, entry 1 joins Result2 for the black stone
        // sync, and entry 2 joins Result5 for the per-dungeon sync chosen by map (gold dungeon,
        // giant dungeon, or the weekly one otherwise).
        if (response.IsSucceeded)
        {
            DBG.Log("Start Treasure Cnt : " + response.Result1[0]);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(response.Result1[0]);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = response.Result3;
            EpicTales.s_Instance.monsterStatDic = response.Result4;
            EpicTales.s_Instance.SyncBlackStoneFromServer(response.Result1[1], response.Result2);
            if (EpicTales.s_Instance.stageInfo.iMapIdx == (int)ePlaceList.GoldDungeon)
                EpicTales.s_Instance.SyncDungeonGoldFromServer(response.Result1[2], response.Result5);
            else if (EpicTales.s_Instance.stageInfo.iMapIdx == (int)ePlaceList.GiantDungeon)
                EpicTales.s_Instance.SyncDungeonGiantFromServer(response.Result1[2], response.Result5);
            else
                EpicTales.s_Instance.SyncDungeonWeekFromServer(response.Result1[2], response.Result5);
            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);
            // A dungeon start also advances the StartDungeon achievement before the run count
            // grows and the battle scene reloads.
            EpicTales.s_Instance.AchievementUpdate((int)eAchievementList.StartDungeon);
            EpicTales.s_Instance.m_iNowRepeatCnt++;
            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughCount.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageEnter)
        {
            DBG.Log(ErrorCode.NoStageEnter.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughMoney)
        {
            DBG.Log(ErrorCode.NotEnoughTime.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else if (response.ReturnCode == (int)ErrorCode.IsLowLevel)
        {
            DBG.Log(ErrorCode.IsLowLevel.ToString() + " : " + response.ReturnCode);
            EpicTales.s_Instance.GoToDungeon();
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }
}
