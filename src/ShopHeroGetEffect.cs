/*
 * Plays the reveal of one summoned hero. HeroGetSetting has to run first: it stores the reward and
 * hero data, then lights the star that matches the reward count. Update waits for heroPos to
 * become active and then starts CoVictory a single time. CoVictory plays a sound, fills the info
 * panel through HeroInfo, and runs the victory animation before returning the hero to its stand
 * pose. ShowTouchBg shows the background and, for evolutions, replaces the info panels with a
 * before/after grade view. NewHero pauses the reveal clip while a tutorial dialogue runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class ShopHeroGetEffect : MonoBehaviour
{
    public Animation anim;

	public GameObject heroPos;

    //이펙트별 별갯수
    public List<GameObject> starList;

    public GameObject bg;
    public GameObject touchBg;

    //영웅진화창
    public GameObject jinhwasunggongObj;

    public GameObject heroInfo;
    public Text heroName;
    public Image heroRank;
    public GameObject heroSeedInfo;
    public Text mt_SummonMsg;
    public UIProgressBar m_SoulStoneBar;
    public Text mt_SoulStoneCount;

    public UIEffBgBtn hideBtn;

    public GameObject heroGradeUp;
    public HeroStateInfo m_BeforeInfo;
    public HeroStateInfo m_NextInfo;

    int iVnum = 0;
    /// <summary>
    /// Latch that lets Update start CoVictory at most once, even though heroPos stays active on
    /// later frames.
    /// </summary>
    bool mb_Victory = false;

    /// <summary>
    /// Starts as a default instance so getType checks work before HeroGetSetting replaces it; until
    /// then getType holds the enum's default value.
    /// </summary>
    ShopReward shopReward = new ShopReward();
    /// <summary>
    /// Set only by HeroGetSetting; ShowTouchBg and HeroInfo dereference it.
    /// </summary>
    BaseObj baseObj;

    private void Awake()
    {
        // Every panel starts hidden; CoVictory and ShowTouchBg switch on the ones the reward type
        // needs.
        bg.SetActive(false);
        touchBg.SetActive(false);
        heroInfo.SetActive(false);
        heroSeedInfo.SetActive(false);
        jinhwasunggongObj.SetActive(false);
        heroGradeUp.SetActive(false);
    }

    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (mb_Victory == true)
            return;

        // heroPos becoming active is what triggers the victory sequence.
        if(heroPos.activeSelf == true)
        {
            mb_Victory = true;
            StartCoroutine("CoVictory");
        }
	}

    //백그라운드 터치
    public void ShowTouchBg()
    {
        bg.SetActive(true);
        touchBg.SetActive(true);

        //영웅진화
        if (shopReward.getType == CharSummonType_E.Evolution)
        {
            heroInfo.SetActive(false);
            heroSeedInfo.SetActive(false);
            jinhwasunggongObj.SetActive(false);
            
            // Refreshes the level from the global table keyed by vnum, so the grade-up panels show
            // the current value and not the one captured when the reward was set.
            baseObj.m_iHeroLevel = EpicTales.s_Instance.baseObjDic[baseObj.m_iVnum].m_iHeroLevel;

            // The before panel takes oldGrade and the next panel takes Cnt, so in the evolution
            // case Cnt acts as the new grade.
            m_BeforeInfo.SettingGradeUpInfo(true, baseObj, shopReward.oldGrade);
            m_NextInfo.SettingGradeUpInfo(false, baseObj, shopReward.Cnt);

            heroGradeUp.SetActive(true);
        }
	}

    //튜토리얼
    public void NewHero()
    {
        if (shopReward.getType == CharSummonType_E.FirstGet)
        {
            StartCoroutine(SetDialogue());
        }
    }

    IEnumerator SetDialogue()
    {
        // Only heroes with an entry in the dialogue table get the tutorial; any other hero leaves
        // the animation running.
        if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(shopReward.Vnum) == false)
            yield break;

        // Speed 0 freezes the clip where it is; it is restored to 1 once the tutorial manager's
        // object deactivates.
        if (anim != null)
            anim["Gacha_Hero_get"].speed = 0f;

        EpicTales.s_Instance.tutorialMgr.SetDialogueData(shopReward.Vnum, false);

        // Polls once per frame until the dialogue closes.
        while (EpicTales.s_Instance.tutorialMgr.gameObject.activeSelf == true)
        {
            yield return null;
        }

        if (anim != null)
            anim["Gacha_Hero_get"].speed = 1f;
    }

    public void HeroGetSetting(ShopReward reward, BaseObj obj, GameObject destroyObj)
    {
        //데이터셋팅
        shopReward = reward;
        baseObj = obj;

        //어디갈지 
        if(destroyObj != null)
            hideBtn.destroyObj = destroyObj;
        else
            hideBtn.destroyObj = this.gameObject;

        //별갯수셋팅
        for (int i = 0; i < starList.Count; i++)
        {
            // Only the star at index Cnt-1 is shown; for example, Cnt 3 lights starList[2]. If Cnt
            // is 0 or larger than the list, no star is lit.
            if (i == reward.Cnt - 1)
            {
                starList[i].SetActive(true);
            }
            else
            {
                starList[i].SetActive(false);
            }
        }
    }

    IEnumerator CoVictory()
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound( 15, -1, false );

		// Evolution shows the success object plus seed info, HaveGet shows seed info only, and
		// every other type shows just the name and rank.
		if( shopReward.getType == CharSummonType_E.Evolution )
		{
            jinhwasunggongObj.SetActive(true);
            HeroInfo(true);
        }
        else if (shopReward.getType == CharSummonType_E.HaveGet)
        {
            HeroInfo(true);
        }
        else
        {  
            HeroInfo(false);
        }


        // Without a hero model under heroPos, the animation part is skipped.
        if (heroPos.transform.childCount > 0)
        {
            Transform tHero = heroPos.transform.GetChild(0);
            float fVictoryAniTime = 0f;

            CharObj m_CharObj = tHero.GetComponent<CharObj>();
            RuntimeAnimAdder m_runAnimObj = tHero.GetComponent<RuntimeAnimAdder>();
                    
            // Play returns the clip length, which becomes the wait time below.
            fVictoryAniTime = m_runAnimObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
               
            // Defaults to the main hero's animator, so the later stand-pose call also works when
            // there is no second model.
            RuntimeAnimAdder m_runAnimEmilyObj = m_runAnimObj;

            //프롤레진 & 아리아나는 에밀리도 승리포즈 해줌
            if (m_CharObj.m_iVnum == 12019 || 
                m_CharObj.m_iVnum == 13033 || 
                m_CharObj.m_iVnum == 15023)
            {
                Transform tEmilyHero = heroPos.transform.GetChild(1);

                CharObj m_EmilyCharObj = tEmilyHero.GetComponent<CharObj>();
                m_runAnimEmilyObj = tEmilyHero.GetComponent<RuntimeAnimAdder>();

                fVictoryAniTime = m_runAnimEmilyObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
            }

                   

            yield return new WaitForSeconds(fVictoryAniTime);

            //anim에 넣어둔 history문제가있어 clip안써야함
            if (heroPos.activeSelf && (m_runAnimObj != null))
            {
                m_runAnimObj.PlayNow(EnumNames.GetName(AnimState.stand_pose), 0f);

                if (m_CharObj.m_iVnum == 12019 || 
                    m_CharObj.m_iVnum == 13033 || 
                    m_CharObj.m_iVnum == 15023)
                {
                    m_runAnimEmilyObj.PlayNow(EnumNames.GetName(AnimState.stand_pose), 0f);
                }
            }
        }
    }

    public void HeroInfo(bool bShowSeedInfo)
    {
        //히어로 정보
        heroName.text = Translation.GetStr(baseObj.heroElement.heroNameID);
        heroRank.sprite = EpicTales.s_Instance.getHeroRank_B_Icon(baseObj.heroElement.heroRank);

        heroInfo.SetActive(true);

        // With no seed info requested, the method returns before it reads any piece counts from
        // shopReward.
        if( bShowSeedInfo == false )
        {
            heroSeedInfo.SetActive(false);
            return;
        }

        //씨앗 얼마나 필요한지 
        mt_SummonMsg.text = string.Format(Translation.GetStr(121), shopReward.HeroPiece);

        //필요한 갯수넣기
        IntRankEvolutionElementDic protoRankDic = EpicTales.s_Instance.GetRankEvolutionDic(baseObj.heroElement.heroRank);

        //등급이하(무시) 등급과 같으면 다음등급에 필요한 갯수(best), 큰놈도(무시)
        int neededCount = 0;

        int checkMinGrade = 0;
        // Uses the larger of oldGrade and Cnt; for example, oldGrade 3 and Cnt 2 give 3.
        if (shopReward.oldGrade >= shopReward.Cnt)
        {
            checkMinGrade = shopReward.oldGrade;
        }
        else
        {
            checkMinGrade = shopReward.Cnt;
        }

        /*
        #1. 영웅 최초 획득 
		Grade = min in seed table
		#2. 이미 보유한 영웅 획득 시
		Grade가 100(max)이 아니면 Grade + 1에 필요한 씨앗 개수
		Grade가 100(max)이면 "MAX"
		*/

        if (checkMinGrade <= 0)
        {
            // A grade of 0 or less means the hero has no grade yet, so the cost is read from the
            // hero's startGrade entry.
            neededCount = protoRankDic[baseObj.heroElement.startGrade].Seed;
        }
        else
        if (checkMinGrade >= baseObj.heroElement.endGrade)
        {
            // At or above endGrade no further grade exists; 1 is stored and later displayed as
            // MAX.
            neededCount = 1;
        }
        else
        {
            // Otherwise the cost of the next grade is shown; for example, grade 4 reads
            // protoRankDic[5].
            neededCount = protoRankDic[checkMinGrade + 1].Seed;
        }

        //최대총합
        if (neededCount == 1)
        {
            mt_SoulStoneCount.text = string.Format("{0}/{1}", shopReward.TotalHeroPiece, "MAX");
        } else {
            mt_SoulStoneCount.text = string.Format("{0}/{1}", shopReward.TotalHeroPiece, neededCount);
        }

        // Fill fraction: 15 pieces against 30 needed gives 0.5. In the MAX case the divisor is 1,
        // so the value equals TotalHeroPiece.
        m_SoulStoneBar.Value = (float)shopReward.TotalHeroPiece / (float)neededCount;
        heroSeedInfo.SetActive(true);
    }
}
