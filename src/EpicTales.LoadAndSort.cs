/*
 * Sets up the persistent EpicTales singleton: Awake keeps one instance across scene loads,
 * restores option flags from PlayerPrefs and, outside the logo and character-load scenes, loads
 * planning data at once through LoadMgrData. LoadMgrData builds the hero table baseObjDic from
 * prototype data, and TestCode then seeds those heroes and, depending on the active scene, preset
 * player values or a battle lineup. The sort methods rebuild display lists from baseObjDic or
 * soulStoneInven on demand, while Update regenerates timed resources each frame against
 * TimeManager.realtimeSinceStartup. The battle setup methods fill m_battleHeroInfo slot by slot
 * from m_heroVnum, either sharing objects held in baseObjDic or creating new ones.
 */
using Locus;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sort orders for the hero selection list, numbered 0 to 8; Max (9) is the count and has no
/// comparer, so passing it leaves the list unsorted.
/// </summary>
public enum HeroSelectSort_E
{
    Pow = 0,
    Att,
    Def,
    Hp,
    Level,
    Rare,
    Star,
    Pos,
    Type,
    Max,
};

public partial class EpicTales : MonoBehaviour {

	void Awake()
	{
        Application.targetFrameRate = 30; // 모바일을 대응해서 30으로 고정

        // A second copy arriving with a newly loaded scene destroys itself and returns before
        // touching any state, so settings and data stay owned by the first instance.
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        s_Instance = this;
		// Keeps this component and its children alive across scene loads; the data managers
		// parented under it in LoadMgrData survive with it.
		DontDestroyOnLoad(this);

        if (Application.isEditor) // 게임패스 때문에 백그라운드 재생 가능
        {
            Application.runInBackground = true;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep; // 스크린 슬립모드로 들어가지 않기
        Input.multiTouchEnabled = false; // 멀티터치 해제

        mg_NetWorkCircleLoading.SetActive(false); // 네트워트 통신시 대기 아이콘 비 활성화
        tutorialMgr.gameObject.SetActive(false);
        tutorialTouchMgr.gameObject.SetActive(false);

        // Each option below follows the same pattern: a stored int converts to true when non-zero,
        // and a missing key is written with its default so later runs find it.
        if (PlayerPrefs.HasKey("BgmSound"))
        {
            int tmpValue = PlayerPrefs.GetInt("BgmSound");
            m_bBgmSoundPaly = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("BgmSound", 1);
            m_bBgmSoundPaly = true;
        }

        if (PlayerPrefs.HasKey("EnvSound"))
        {
            int tmpValue = PlayerPrefs.GetInt("EnvSound");
            m_bEnvSoundPaly = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("EnvSound", 1);
            m_bEnvSoundPaly = true;
        }

        if (PlayerPrefs.HasKey("Vibrate"))
        {
            int tmpValue = PlayerPrefs.GetInt("Vibrate");
            m_bVibrate = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            // Vibration is the one option that defaults to off (0); every other option here
            // defaults to 1.
            PlayerPrefs.SetInt("Vibrate", 0);
            m_bVibrate = false;
        }

        if (PlayerPrefs.HasKey("Display"))
        {
            int tmpValue = PlayerPrefs.GetInt("Display");
            m_bDisplay = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("Display", 1);
            m_bDisplay = true;
        }

        if (PlayerPrefs.HasKey("LocalPush"))
        {
            int tmpValue = PlayerPrefs.GetInt("LocalPush");
            m_bLocalPush = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("LocalPush", 1);
            m_bLocalPush = true;
        }

        if (PlayerPrefs.HasKey("CameraShake"))
        {
            int tmpValue = PlayerPrefs.GetInt("CameraShake");
            m_bCameraShake = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("CameraShake", 1);
            m_bCameraShake = true;
        }

        if (PlayerPrefs.HasKey("DamageEff"))
        {
            int tmpValue = PlayerPrefs.GetInt("DamageEff");
            m_bDamageEff = System.Convert.ToBoolean(tmpValue);
        }
        else
        {
            PlayerPrefs.SetInt("DamageEff", 1);
            m_bDamageEff = true;
        }

        // Only the logo scene allocates the lineup arrays: 9 hero slots, 9 monster slots, 6 main
        // characters, 9 arena defence slots and 20 point monsters.
        if (SceneDefine.IsScene("LogoScene"))
        {
            m_heroVnum = new int[9];
            m_monsterVnum = new int[9];
            m_mainCharVnum = new int[6];
            m_ArenaDefenceCharVnum = new int[9];
            m_PointMonsterVnum = new int[20];

			m_audioBoxMgr.PlayBgm(eBaseBGM.LogoScene, true);
        }

        // Scenes other than the logo and character-load scenes initialize patching and load the
        // planning data immediately from Awake.
        if (SceneDefine.IsScene("LogoScene") == false &&
            SceneDefine.IsScene("CharLoadScene") == false)
        {
            BundleResources.PatchProgress patchProgress = BundleResources.InitializePatch(string.Empty, false);
            LoadMgrData();
        }
	}
	
    public void LoadMgrData()
    {
        // The flag is set before any loading, so repeated calls return at once; a load that fails
        // partway still leaves the flag set and is not retried by later calls.
        if(bLoadMgrDate)
        {
            return;
        }
        bLoadMgrDate = true;

        // The component is taken from the loaded asset without instantiating it, so the change to
        // iOpenAbyss below is made on that loaded object.
        m_contentOpenMgr = (BundleResources.Load("PlanData/ContentOpenMgr") as GameObject).GetComponent<ContentOpenMgr>();

        // Test builds (below Publish) open all abyss floors: the opening value is forced to 100.
        if (NetworkMgr.GetBuildType() < eBuildType.Publish)
        {
            m_contentOpenMgr.iOpenAbyss = 100;
        }

        // These managers are instantiated and parented under this object so they persist with it
        // across scenes.
        GameObject tmpProtoDataMgr = (GameObject)Instantiate(BundleResources.Load("PlanData/ProtoDataMgr"));
        tmpProtoDataMgr.transform.SetParent(this.transform);
        m_protoDataMgr = tmpProtoDataMgr.GetComponent<ProtoDataMgr>();

        GameObject tmpProtoDialogueMgr = (GameObject)Instantiate(BundleResources.Load("PlanData/ProtoDialogueMgr"));
        tmpProtoDialogueMgr.transform.SetParent(this.transform);
        m_protoDialogueMgr = tmpProtoDialogueMgr.GetComponent<ProtoDialogueMgr>();

        GameObject tmpProtoLordMemoryMgr = (GameObject)Instantiate(BundleResources.Load("PlanData/ProtoLordMemoryMgr"));
        tmpProtoLordMemoryMgr.transform.SetParent(this.transform);
        m_protoLordMemoryMgr = tmpProtoLordMemoryMgr.GetComponent<ProtoLordMemoryMgr>();

        GameObject tmpTranslation = BundleResources.Load("PlanData/TranslationPrefab") as GameObject;
        // The translation data is installed and converted to its dictionary form before
        // InitLanguage runs below, which keeps the language setup after the translation table is
        // ready.
        Translation.s_Instance = tmpTranslation.GetComponent<Translation>();
        Translation.s_Instance.translationData.ConvertListToDictionary();

        if (RootSingleTone.s_Instance != null)
        {
            RootSingleTone.s_Instance.InitLanguage();
        }

        GameObject tmpProtoSlangMgr = (GameObject)Instantiate(BundleResources.Load("PlanData/ProtoSlangMgr"));
		tmpProtoSlangMgr.transform.SetParent(this.transform);
		m_protoSlangMgr = tmpProtoSlangMgr.GetComponent<ProtoSlangMgr>();
		
		// Every listed word is registered in the slang filter with "*" as its replacement, and the
		// name list goes into the separate slangName filter.
		for( int i = 0; i < m_protoSlangMgr.SlangList.Count; i++ ) {
			slang.addSlang(m_protoSlangMgr.SlangList[i], "*");
		}

        for (int i = 0; i < m_protoSlangMgr.nameList.Count; i++)
        {
            slangName.addSlang(m_protoSlangMgr.nameList[i], "*");
        }

        // The keys are copied to a list first because baseObjDic is filled while iterating, and
        // only keys that IsHero accepts become entries.
        List<int> iKeyList = new List<int>(m_protoDataMgr.heroElementDic.Keys);

        for (int i = 0; i < iKeyList.Count; ++i)
        {
            if (s_Instance.IsHero(iKeyList[i]))
            {
                BaseObj baseObj = new BaseObj(iKeyList[i]);

                // 장비 슬롯 기본 지급 //
                HeroElement heroElement = m_protoDataMgr.heroElementDic[baseObj.m_iVnum];
                // Each of the four equipment slots that still has Vnum 0 receives the hero's
                // default item from equipSlot1 to equipSlot4; slots already holding an item are
                // left as they are.
                if (baseObj.equipSlot[0].Vnum == 0)
                {
                    baseObj.equipSlot[0] = new ProtoEquip(heroElement.equipSlot1);
                }

                if (baseObj.equipSlot[1].Vnum == 0)
                {
                    baseObj.equipSlot[1] = new ProtoEquip(heroElement.equipSlot2);
                }

                if (baseObj.equipSlot[2].Vnum == 0)
                {
                    baseObj.equipSlot[2] = new ProtoEquip(heroElement.equipSlot3);
                }

                if (baseObj.equipSlot[3].Vnum == 0)
                {
                    baseObj.equipSlot[3] = new ProtoEquip(heroElement.equipSlot4);
                }

                // Add throws on a duplicate key, but the keys come from a dictionary and the guard
                // flag keeps this loop from running twice.
                baseObjDic.Add(baseObj.m_iVnum, baseObj);
            }
        }
        // Indexes hero 14001 directly, so that hero must be present in the prototype data or a
        // KeyNotFoundException is thrown here.
        CharObj charBaseObj = m_protoDataMgr.GetCharObj(baseObjDic[14001].heroElement.heroID);

        GetFontSprite();

        // Hero and equipment icon sprites are loaded here on every platform except iPhone.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            GetHeroIconSprite(); // 캐릭터 아이콘을 폴더 집어 넣었으
            GetEquipIconSprite();
		}

        TestCode();
    }

    void TestCode()
    {
        if (SceneDefine.IsScene("LogoScene") == false)
        {
            // 어드레서블 선적용 처리 
            
            if (SceneDefine.IsScene("CharLoadScene") == false)
            {
                BundleResources.PatchProgress patchProgress = BundleResources.InitializePatch(string.Empty, false);
            }
         

            // baseobj배열을 돌면서 캐릭터리스트에 있는 기본적인 데이터를 어빌리티에 세팅해준다.
            const int CHARACTER_GRADE = 1;             //프로토 데이터상 무조건 1입력한다.
            // Every hero is reset to its prototype start grade with upgrade and hero level 1,
            // which overwrites any values the heroes held before this runs.
            List<int> iKeyList = new List<int>(baseObjDic.Keys);
            for (int i = 0; i < iKeyList.Count; ++i)
            {
                BaseObj tempObj = baseObjDic[iKeyList[i]];

                int startLevel = tempObj.heroElement.startGrade;
                tempObj.m_iGrade = startLevel;
                tempObj.m_iUpgrade = CHARACTER_GRADE;
                tempObj.m_iHeroLevel = CHARACTER_GRADE;
            }

            // In the main scene the player gets preset currencies, skill points and lord level 50,
            // which replaces the 1 set a few lines earlier.
            if (SceneDefine.IsScene("MainScene"))
            {
                m_heroVnum = new int[9];
                m_monsterVnum = new int[9];
                m_ArenaDefenceCharVnum = new int[9];
                m_iLordLevel = 1;
                m_iBlackStone = 300;
                m_iGem = 80000;
                m_iGold = 8000000;
				m_iSkillPoint = 300;
				
                m_playerName = "Lanberex";
                m_iLordLevel = 50;

                // 로비씬이 될때 모든 스테이지 다 클리어 한 상태로 만들기 레벨업 하면서 경험치 얻어서 1렙에 멈춘 상태면 아예 저렙 스테이지 공격 못해서 레벨업 안돌어감 그래서 11연승 못하고 멈춤
                IntAdventureElementDic tmpDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
                List<int> iKeyList2 = new List<int>(tmpDic.Keys);
                // Sorting the chapter keys makes stages get marked in ascending chapter order;
                // every stage ends with one clear, three stars and one challenge.
                iKeyList2.Sort();

                for (int i = 0; i < iKeyList2.Count; ++i)
                {
                    List<StageElement> tempStageList = tmpDic[iKeyList2[i]].stageElement;
                    for (int j = 0; j < tempStageList.Count; ++j)
                    {
                        tempStageList[j].ClearCount = 1;
                        tempStageList[j].ClearStar = 3;
                        tempStageList[j].ChallengeCount = 1;
                    }
                }

                // Returns before the battle setup below, so the main scene never builds
                // m_battleHeroInfo here.
                return;
            }

            // One battle slot is created per lineup entry; slots whose vnum is 0 stay null.
            m_battleHeroInfo = new BaseObj[m_heroVnum.Length];

            for (int i = 0; i < m_heroVnum.Length; ++i)
            {
                if (m_heroVnum[i]  == 0)
                {
                    continue;
                }

                // Vnums strictly between 5000 and 6000 get a new BaseObj at grade 1 that is not
                // taken from baseObjDic; for example 5500 is created fresh, while 5000 and 6000
                // take the other branch.
                if(m_heroVnum[i] > 5000 && m_heroVnum[i] < 6000 )
                {
                    m_battleHeroInfo[i] = new BaseObj(m_heroVnum[i]);
                    m_battleHeroInfo[i].m_iGrade = CHARACTER_GRADE;
                }
                else
                {
                    // Other heroes are raised to their end grade with upgrade 6 and level
                    // endGrade*10+10, so an end grade of 5 gives level 60; the slot holds the same
                    // object as baseObjDic, so these changes show in hero lists too.
                    baseObjDic[m_heroVnum[i]].m_iGrade = baseObjDic[m_heroVnum[i]].heroElement.endGrade;
                    baseObjDic[m_heroVnum[i]].m_iUpgrade = 6;
                    baseObjDic[m_heroVnum[i]].m_iHeroLevel = (baseObjDic[m_heroVnum[i]].heroElement.endGrade * 10) + 10;
                    m_battleHeroInfo[i] = baseObjDic[m_heroVnum[i]];
                }

                // Stats are recomputed after grade and level are set so the battle values reflect
                // them.
                m_battleHeroInfo[i].SetUpdateCharStat();
                m_battleHeroInfo[i].m_iObjType = (int)eBattleObjType.HERO;
            }

            if (SceneDefine.IsScene("BattleScene"))
            {
                // The battle scene loads main-chapter stage 100101 with three boxes; other scenes
                // copy m_iRCnt (3) into the box count.
                s_Instance.stageInfo.SetStageInfo(eStageChapterMode.Main, 100101);
                s_Instance.stageInfo.iBoxCnt = 3;
            }
            else
            {
                m_iRCnt = 3;
                s_Instance.stageInfo.iBoxCnt = m_iRCnt;
            }
        }
    }

    public void setGradeSortBaseObjList()
    {
        // Builds a new list from the dictionary values on each call, so earlier list contents and
        // order are discarded before the grade sort.
        mlst_BaseObj = new List<BaseObj>(baseObjDic.Values);
        mlst_BaseObj.Sort(new SortGradeBaseObj()); // 등급순 정렬
    }

    public void SortNowSelectHero()
    {
        // Re-applies whichever sort kind was last stored in m_HeroSelectSortKind.
        SortSelectHeroBaseObjList(m_HeroSelectSortKind); 
    }

    public void SortSelectHeroBaseObjList(HeroSelectSort_E Kind)
    {
        // Each case sorts a freshly copied list with its own comparer; the list holds the same
        // BaseObj instances as baseObjDic.
        mlst_BaseObj = new List<BaseObj>(baseObjDic.Values);
        switch (Kind)
        {
            case HeroSelectSort_E.Pow:
                mlst_BaseObj.Sort(new HeroSelectPower());
                break;
            case HeroSelectSort_E.Att:
                mlst_BaseObj.Sort(new HeroSelectAttack());
                break;
            case HeroSelectSort_E.Def:
                mlst_BaseObj.Sort(new HeroSelectDef());
                break;
            case HeroSelectSort_E.Hp:
                mlst_BaseObj.Sort(new HeroSelectHp());
                break;
            case HeroSelectSort_E.Level:
                mlst_BaseObj.Sort(new HeroSelectLevel());
                break;
            case HeroSelectSort_E.Rare:
                mlst_BaseObj.Sort(new HeroSelectRare());
                break;
            case HeroSelectSort_E.Star:
                mlst_BaseObj.Sort(new HeroSelectStar());
                break;
            case HeroSelectSort_E.Pos:
                mlst_BaseObj.Sort(new HeroSelectPos());
                break;
            case HeroSelectSort_E.Type:
                mlst_BaseObj.Sort(new HeroSelectType());
                break;
            default: // 실재론 실행 되지 않는다.
                break;
        }
    }

    public void setQualitySortSoulStoneInvenList()
    {
        // Rebuilds the soul stone list from the inventory and sorts it with the quality comparer;
        // the method below does the same with the low-first comparer.
        mlst_SoulStoneInven = new List<ProtoSoulStone>(soulStoneInven.Values);
		mlst_SoulStoneInven.Sort(new SortQualityProtoSoulStone()); // 등급순 정렬
    }

    public void setQualitySortSoulStoneInvenListLowSort()
    {
        mlst_SoulStoneInven = new List<ProtoSoulStone>(soulStoneInven.Values);
        mlst_SoulStoneInven.Sort(new SortQualityProtoSoulStoneLow()); // 낮은 등급순 정렬
    }

    public void SetSortAdventureHeroBaseObjList()
    {
        // Fills the adventure list from baseObjDic and applies the same grade comparer that
        // setGradeSortBaseObjList uses, kept in a separate list.
        adventureBaseObjList = new List<BaseObj>(baseObjDic.Values);
        adventureBaseObjList.Sort(new SortGradeBaseObj()); // 등급순 정렬
    }

    void Update()
    {
        // 블랙스톤 회복.
        if (m_iBlackStone < m_iBasicBlackStone)
        {
            bool bChange = false;
            // Remaining time is regen time minus the time elapsed since the stamp; for example
            // regen 300, stamp 0 and now 650 give -350.
            m_fBlackStoneTime = m_fBlackStoneRegenTime - (TimeManager.realtimeSinceStartup - m_fBlackStoneTimeStamp);

            // Each pass grants one point and moves the stamp forward by one regen period instead
            // of to the current time, so leftover time carries over: from the example, stamps 300
            // and 600 grant two points and leave 250 remaining.
            while (m_fBlackStoneTime <= 0 && m_iBlackStone < m_iBasicBlackStone)
            {
                bChange = true;
                m_iBlackStone++;
                m_fBlackStoneTimeStamp = m_fBlackStoneTimeStamp + m_fBlackStoneRegenTime;
                m_fBlackStoneTime = m_fBlackStoneRegenTime - (TimeManager.realtimeSinceStartup - m_fBlackStoneTimeStamp);
            }

            if(bChange && GoodsCanvas.s_Instance != null)
            {
                GoodsCanvas.s_Instance.RefreshMain(false);
            }
        }
        else
        {
            // At or above the cap the stamp keeps following the current time, so the first regen
            // period starts only after a point is spent.
            m_fBlackStoneTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 스킬포인트 회복.
        if (m_iSkillPoint < m_iBasicSkillPoint)
        {
            bool bChange = false;
            m_fSkillPointTime = m_fSkillPointRegenTime - (TimeManager.realtimeSinceStartup - m_fSkillPointTimeStamp);

            while (m_fSkillPointTime <= 0 && m_iSkillPoint < m_iBasicSkillPoint)
            {
                bChange = true;
                m_iSkillPoint++;
                m_fSkillPointTimeStamp = m_fSkillPointTimeStamp + m_fSkillPointRegenTime;
                m_fSkillPointTime = m_fSkillPointRegenTime - (TimeManager.realtimeSinceStartup - m_fSkillPointTimeStamp);
            }

            if (bChange && GoodsCanvas.s_Instance != null)
            {
                GoodsCanvas.s_Instance.RefreshMain(false);
            }
        }
        else
        {
            m_fSkillPointTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 어비스티켓 회복.
        if (m_iAbyssTicket < m_iBasicAbyss)
        {
            bool bChange = false;
            m_fAbyssTime = m_fAbyssRegenTime - (TimeManager.realtimeSinceStartup - m_fAbyssTimeStamp);

            while (m_fAbyssTime <= 0 && m_iAbyssTicket < m_iBasicAbyss)
            {
                bChange = true;
                m_iAbyssTicket++;
                m_fAbyssTimeStamp = m_fAbyssTimeStamp + m_fAbyssRegenTime;
                m_fAbyssTime = m_fAbyssRegenTime - (TimeManager.realtimeSinceStartup - m_fAbyssTimeStamp);
            }

            if (bChange && GoodsCanvas.s_Instance != null)
            {
                GoodsCanvas.s_Instance.RefreshMain(false);
            }
        }
        else
        {
            m_fAbyssTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 던전골드 회복.
        if (m_iDungeonGold < m_iBasicDungeonGold)
        {
            // The three dungeon resources share m_fDungeonRegenTime but keep separate stamps, and
            // unlike the resources above they do not refresh GoodsCanvas when they change.
            m_fDungeonGoldTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonGoldTimeStamp);

            while (m_fDungeonGoldTime <= 0 && m_iDungeonGold < m_iBasicDungeonGold)
            {
                m_iDungeonGold++;
                m_fDungeonGoldTimeStamp = m_fDungeonGoldTimeStamp + m_fDungeonRegenTime;
                m_fDungeonGoldTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonGoldTimeStamp);
            }
        }
        else
        {
            m_fDungeonGoldTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 던전용암 회복.
        if (m_iDungeonGiant < m_iBasicDungeonGiant)
        {
            m_fDungeonGiantTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonGiantTimeStamp);

            while (m_fDungeonGiantTime <= 0 && m_iDungeonGiant < m_iBasicDungeonGiant)
            {
                m_iDungeonGiant++;
                m_fDungeonGiantTimeStamp = m_fDungeonGiantTimeStamp + m_fDungeonRegenTime;
                m_fDungeonGiantTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonGiantTimeStamp);
            }
        }
        else
        {
            m_fDungeonGiantTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 던전주사위 회복.
        if (m_iDungeonWeek < m_iBasicDungeonWeek)
        {
            m_fDungeonWeekTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonWeekTimeStamp);

            while (m_fDungeonWeekTime <= 0 && m_iDungeonWeek < m_iBasicDungeonWeek)
            {
                m_iDungeonWeek++;
                m_fDungeonWeekTimeStamp = m_fDungeonWeekTimeStamp + m_fDungeonRegenTime;
                m_fDungeonWeekTime = m_fDungeonRegenTime - (TimeManager.realtimeSinceStartup - m_fDungeonWeekTimeStamp);
            }
        }
        else
        {
            m_fDungeonWeekTimeStamp = TimeManager.realtimeSinceStartup;
        }

        // 티켓회복
        while(m_ArenaExtraTime - TimeManager.realtimeSinceStartup <= 0 && m_ArenaChallengeCount <5 )
        {
            m_ArenaChallengeCount++;
            m_ArenaExtraTime = 30 * 60 + TimeManager.realtimeSinceStartup;
        }

        // Shows at most one queued achievement per frame, in queue order, and only while the
        // manager reports no popup being added.
        if(achievementNoticeList.Count > 0 && bAchievementNotice && !achievementManager.bAdd)
        {
            achievementManager.AddPopupInfo(achievementNoticeList[0]);
            achievementNoticeList.RemoveAt(0);
        }
    }

    public void SetServerToBattleHeroInfo()
    {
        // Battle slots reference the objects in baseObjDic, so any non-zero vnum missing from that
        // dictionary throws here.
        m_battleHeroInfo = new BaseObj[m_heroVnum.Length];

        for (int i = 0; i < m_heroVnum.Length; ++i)
        {
            if (m_heroVnum[i] == 0)
            {
                continue;
            }

            m_battleHeroInfo[i] = baseObjDic[m_heroVnum[i]];

            // 서버에 데이터가 있다면 영웅 능력치를 서버에서 받아온 데이터로 세팅한다
            if (s_Instance.heroStatDic.ContainsKey(m_heroVnum[i]))
            {
                ProtoAbility tempAbility = s_Instance.heroStatDic[m_heroVnum[i]];
                m_battleHeroInfo[i].SetServerUpdateCharStat(tempAbility);
            }
            else // 반복을 돌렸는데 데이터가 없다면 프로토 데이터를 사용해서 능력치를 세팅한다.
            {
                DBG.Log("Not Receive HeroStat");
                m_battleHeroInfo[i].SetUpdateCharStat();
            }


            m_battleHeroInfo[i].m_iObjType = (int)eBattleObjType.HERO;
        }
    }

    // 영웅의 능력치를 받아오기 전 임시로 사용할 배틀 세팅부분 
    public void SetBattleHeroInfo()
    {
        // Same slot layout as the server version, but stats always come from the prototype data.
        m_battleHeroInfo = new BaseObj[m_heroVnum.Length];

        for (int i = 0; i < m_heroVnum.Length; ++i)
        {
            if (m_heroVnum[i] == 0)
            {
                continue;
            }

            m_battleHeroInfo[i] = baseObjDic[m_heroVnum[i]];

            m_battleHeroInfo[i].SetUpdateCharStat();

            m_battleHeroInfo[i].m_iObjType = (int)eBattleObjType.HERO;
        }
    }

    public void SetTutorialBattleHeroInfo()
    {
        // Fixed 3x3 tutorial lineup in which 0 marks an empty slot; it replaces m_heroVnum, so the
        // player's own lineup is overwritten.
        m_heroVnum = new int[] { 14001, 0, 15020,
                                 0, 14011, 14021,
                                 15001, 0, 14015 };
        m_battleHeroInfo = new BaseObj[m_heroVnum.Length];
        for (int i = 0; i < m_heroVnum.Length; ++i)
        {
            if (m_heroVnum[i] == 0)
            {
                continue;
            }

            // Tutorial heroes are new objects rather than baseObjDic entries, so the changes below
            // do not touch the player's hero table.
            m_battleHeroInfo[i] = new BaseObj(m_heroVnum[i]);

            // SS-rank heroes start at level 70 and all others at 60, at their end grade with
            // upgrade 6.
            if(m_battleHeroInfo[i].heroElement.heroRank == eRankType.Rank_SS)
            {
                m_battleHeroInfo[i].m_iHeroLevel = 70;
            }
            else
            {
                m_battleHeroInfo[i].m_iHeroLevel = 60;
            }

            m_battleHeroInfo[i].m_iGrade = m_battleHeroInfo[i].heroElement.endGrade;
            m_battleHeroInfo[i].m_iUpgrade = 6;

            int heroLevel = m_battleHeroInfo[i].m_iHeroLevel;
            // For each skill type the skill level is set to one less than the index of the first
            // required level above the hero level; if no requirement exceeds it, the slot keeps
            // its level.
            for (int j = 0; j < (int)eHeroSkillType.Max; ++j)
            {
                for (int k = 0; k < m_battleHeroInfo[i].skillSlot[j].m_arrSkillReqLevel.Count; k++) 
                {
                    int skillReqLevel = m_battleHeroInfo[i].skillSlot[j].m_arrSkillReqLevel[k];
                    if (skillReqLevel > heroLevel)
                    {
                        m_battleHeroInfo[i].skillSlot[j].m_iLevel = k - 1;
                        break;
                    }
                }
            }

            

            // Stats are recomputed last so they include the level, grade, upgrade and skill levels
            // set above.
            m_battleHeroInfo[i].SetUpdateCharStat();
            m_battleHeroInfo[i].m_iObjType = (int)eBattleObjType.HERO;
        }
    }

}
