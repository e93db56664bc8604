/*
 * Runs the shop summon animation for single or 11-hero draws, chosen by shopSummonType.
 * SetShopReward must be called with the rewards first. For HeroSummon11 it spawns a gold or silver
 * book per reward, prepares the matching hero info panels with rank effects, and creates a shared
 * tooltip. The player opens books one at a time through TouchBook and CoTouchBook, or opens the
 * rest at once through AllOpen. Each single opening raises bBookSummon, and Update then either
 * shows the closing background or returns to book selection. Single draws hand their reward to
 * UIManager through HideSkip. OnDestroy clears the shop flags on EpicTales.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShopHeroSummonEffect : MonoBehaviour
{
    /// <summary>
    /// Chooses which animation clip Skip jumps in, whether the book flow in Update and
    /// SetShopReward runs, and whether HideSkip opens the reward popup.
    /// </summary>
    public eShopHeroSummonType shopSummonType;
    public Animation anim;
    public GameObject skipBtn;

    public GameObject bg;
    public GameObject touchBg;

    //책위치
    public List<GameObject> bookPos;

    //책 터치오브젝트 
    public GameObject touchBookObj;

    //책선택버튼
    public List<Button> btnList;

    //히어로정보창
    public List<GachaHeroInfo> heroInfoList;

	//책화면 전체
	public GameObject bookSelectBg;

	//모두열기
	public GameObject allOpen;


    public GameObject rainbowEff;
    public GameObject goldEff;
    /// <summary>
    /// Raised at the end of each CoTouchBook and consumed by the next Update, which then decides
    /// the next screen.
    /// </summary>
    bool bBookSummon = false;
    SubInfoTooltip toolTip;
    /// <summary>
    /// Index i refers to the same reward in this list and in bookPos, btnList, heroInfoList and
    /// bookObj.
    /// </summary>
    List<ShopReward> shopRewardList = new List<ShopReward>();
    /// <summary>
    /// Filled in reward order by SetShopReward.
    /// </summary>
    List<GameObject> bookObj = new List<GameObject>();
    /// <summary>
    /// Indices the player opened one by one; AllOpen skips them and Update counts them.
    /// </summary>
    List<int> selectBookList = new List<int>();

    void Awake()
    {
        if (bg != null)
        {
            bg.SetActive(false);
        }

        if (touchBg != null)
        {
            touchBg.SetActive(false);
        }

        // Unlike the other objects, skipBtn and heroInfoList are used without a null check, so
        // they must be assigned.
        skipBtn.SetActive(true);

        if (touchBookObj != null)
        {
            touchBookObj.SetActive(false);
        }

		if (bookSelectBg != null) 
		{
			bookSelectBg.SetActive (false);
		}

		if (allOpen != null)
		{
			allOpen.SetActive(false);
		}

        for (int i = 0; i < heroInfoList.Count; i++)
        {
            heroInfoList[i].gameObject.SetActive(false);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (shopSummonType == eShopHeroSummonType.HeroSummon11)
        {
            if (bBookSummon)
            {
                bBookSummon = false;

                // Once all 11 books have been opened one by one, the closing background appears
                // instead of the selection screen.
                if (selectBookList.Count >= 11)
                {
                    bg.SetActive(true);
                    touchBg.SetActive(true);
                }
                else
                {
                    touchBookObj.SetActive(true);

					//책전체보기
					if( bookSelectBg != null )
					{
						bookSelectBg.SetActive(true);
					}

					//모두열기
					if( allOpen != null )
					{
						allOpen.SetActive(true);
					}
                    
                }
            }
        }
    }

    public void SetShopReward(List<ShopReward> list)
    {
        shopRewardList = list;

        if (shopSummonType == eShopHeroSummonType.HeroSummon11)
        {
            for (int i = 0; i < shopRewardList.Count; i++)
            {
                //책을 랜덤으로 뺌
                bool bGoldBook = false;

                HeroElement heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[shopRewardList[i].Vnum];
                // SS heroes always get a gold book. S heroes get one when a roll from 0 to 100 is
                // at most 60, about 60 percent of the time. Every other rank gets silver.
                if (heroElement.heroRank == eRankType.Rank_SS)
                {
                    bGoldBook = true;
                }
                else if(heroElement.heroRank == eRankType.Rank_S)
                {
                    float fRand = UnityEngine.Random.Range(0f, 100f);

                    if (fRand <= 60)
                    {
                        bGoldBook = true;
                    }
                }

                GameObject tBookObj = null;

                if (bGoldBook)
                {
                    tBookObj =
                        (GameObject)Instantiate(
                        BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_book_low_gold"),
                        Vector3.zero, Quaternion.identity);
                }
                else
                {
                    tBookObj =
                        (GameObject)Instantiate(
                        BundleResources.Load<GameObject>("prefabs/UI/UIEff/Gacha_book_low_silver"),
                        Vector3.zero, Quaternion.identity);
                }

                // Each book is parented to its slot and given a reset local transform so it sits
                // exactly on the slot; bookPos needs at least as many entries as there are
                // rewards.
                tBookObj.transform.SetParent(bookPos[i].transform);
                tBookObj.transform.localPosition = Vector3.zero;
                tBookObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                tBookObj.transform.localScale = Vector3.one;

                bookObj.Add(tBookObj);

                // The panel is filled now but stays hidden, as set in Awake, until its book is
                // opened.
                heroInfoList[i].SettingHero(shopRewardList[i]);
                // The rainbow or gold effect depends only on rank, not on the book roll, so an S
                // hero can still appear from a silver book.
                if (heroElement.heroRank == eRankType.Rank_SS)
                {
                    GameObject tRainBowObj =
                        (GameObject)Instantiate(rainbowEff,
                        Vector3.zero, Quaternion.identity);
                    tRainBowObj.transform.SetParent(heroInfoList[i].gameObject.transform);
                    tRainBowObj.transform.localPosition = Vector3.zero;
                    tRainBowObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    tRainBowObj.transform.localScale = Vector3.one;
                }
                else if (heroElement.heroRank == eRankType.Rank_S)
                {
                    GameObject tGoldObj =
                        (GameObject)Instantiate(goldEff,
                        Vector3.zero, Quaternion.identity);
                    tGoldObj.transform.SetParent(heroInfoList[i].gameObject.transform);
                    tGoldObj.transform.localPosition = Vector3.zero;
                    tGoldObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    tGoldObj.transform.localScale = Vector3.one;
                }
            }

            //툴팁
            if (toolTip == null)
            {
                GameObject itemInfo = EpicTales.s_Instance.ItemInfo;
                GameObject itemTooltip = Instantiate(itemInfo, Vector3.zero, Quaternion.identity) as GameObject;

                toolTip = itemTooltip.GetComponent<SubInfoTooltip>();
                toolTip.transform.SetParent(heroInfoList[0].gameObject.transform.parent);
                toolTip.transform.localScale = Vector3.one;
            }
            toolTip.InitTooltip();
        }
    }
    void OnDestroy()
    {
        // Cleanup runs only while bShopTouch is set, and clearing it first keeps the block from
        // running again.
        if (EpicTales.s_Instance.bShopTouch)
        {
            EpicTales.s_Instance.bShopTouch = false;

            if (!EpicTales.s_Instance.bSteelIslandSummon)
            {
                EpicTales.s_Instance.bAchievementNotice = true;
            }

            EpicTales.s_Instance.bShopSummon = false;

            if (GoodsCanvas.s_Instance != null && !EpicTales.s_Instance.bSteelIslandSummon)
                GoodsCanvas.s_Instance.bNotClickEscape = false;

            // If the background music was muted for the summon, it is unmuted and the secondary UI
            // sound is stopped.
            if (EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute)
            {
                EpicTales.s_Instance.m_audioBoxMgr.m_BGM.mute = false;
                EpicTales.s_Instance.m_audioBoxMgr.StopUI2Sound();
            }
        }
    }

    public void TouchBook(int idx)
    {
        DBG.Log("Book Touch");

        // Without a UIManager the touch is ignored and the book stays selectable.
        if (UIManager.s_Instance != null)
        {
            // Disabling the button stops the same book from being picked twice, and the selection
            // UI stays hidden until Update restores it.
            btnList[idx].interactable = false;

            touchBookObj.SetActive(false);

			//책전체보기
			if( bookSelectBg != null )
			{
				bookSelectBg.SetActive(false);
			}

			//모두열기
			if( allOpen != null )
			{
				allOpen.SetActive(false);
			}

            selectBookList.Add(idx);

            StartCoroutine(CoTouchBook(idx));
        }
    }

    IEnumerator CoTouchBook(int idx)
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(10, -1, false);

        // Shows only the first child of the book and hides the rest.
        for (int i = 0; i < bookObj[idx].transform.childCount; i++)
        {
            if (i == 0)
            {
                bookObj[idx].transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                bookObj[idx].transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        // One second passes before the hero panel appears, and another before the reward popup.
        yield return new WaitForSeconds(1f);

		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(14, -1, false);

        heroInfoList[idx].gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        // HaveGet rewards get no popup. Other rewards open one with a null target, so closing it
        // destroys only the popup itself.
        if (shopRewardList[idx].getType != CharSummonType_E.HaveGet)
        {
            UIManager.s_Instance.ShopHeroGetEff(shopRewardList[idx], null);
        }

        // Signals Update that this book's sequence has finished.
        bBookSummon = true;
    }

    public void ShowBookObj()
    {
        if (touchBookObj != null)
        {
            touchBookObj.SetActive(true);
        }

		if (bookSelectBg != null) 
		{
			bookSelectBg.SetActive (true);
		}

		if (allOpen != null)
		{
			allOpen.SetActive(true);
		}
    }

    public void HideSkip()
    {
        skipBtn.SetActive(false);


        // For single draws, this effect is passed as the popup's target, so closing the popup also
        // removes the summon effect.
        if (shopSummonType != eShopHeroSummonType.HeroSummon11)
        {
            if (UIManager.s_Instance != null)
            {
                // Reads the first reward, so SetShopReward must have been called with a non-empty
                // list.
                UIManager.s_Instance.ShopHeroGetEff(shopRewardList[0], this.gameObject);
            }
        }

    }

    public void Skip()
    {
        DBG.Log("Skip");

        EpicTales.s_Instance.m_audioBoxMgr.StopUISound();

        // Setting time on the clip's state jumps the playing animation forward to that position in
        // seconds.
        if (shopSummonType == eShopHeroSummonType.HeroSummonGold1)
        {
            AnimationClip clip = anim.GetClip("Gacha_single_gold");
            anim[clip.name].time = 10.5f;
        }
        else if (shopSummonType == eShopHeroSummonType.HeroSummonSilver1)
        {
            AnimationClip clip = anim.GetClip("Gacha_single_silver");
            anim[clip.name].time = 10.5f;
        }
        else if (shopSummonType == eShopHeroSummonType.HeroSummon11)
        {
            AnimationClip clip = anim.GetClip("Gacha11");
            anim[clip.name].time = 9.0f;
        }
    }

	public void AllOpen()
	{
		StartCoroutine ("CoAllOpen");
	}

	IEnumerator CoAllOpen()
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(10, -1, false);

		// The loop is fixed at 11, so btnList, bookObj and heroInfoList each need at least 11
		// entries.
		for (int i = 0; i < 11; i++) 
		{
			// Books the player already opened individually are left as they are.
			if( selectBookList.Contains(i) == false )
			{
				btnList[i].interactable = false;
				
				for (int j = 0; j < bookObj[i].transform.childCount; j++)
				{
					if (j == 0)
					{
						bookObj[i].transform.GetChild(j).gameObject.SetActive(true);
					}
					else
					{
						bookObj[i].transform.GetChild(j).gameObject.SetActive(false);
					}
				}
			}
		}
		
		touchBookObj.SetActive(false);
		
		//책전체보기
		if( bookSelectBg != null )
		{
			bookSelectBg.SetActive(false);
		}
		
		//모두열기
		if( allOpen != null )
		{
			allOpen.SetActive(false);
		}
		
		// The timing matches CoTouchBook: books first, then panels after one second.
		yield return new WaitForSeconds(1f);
		
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(14, -1, false);
		 		
		for (int i = 0; i < 11; i++) 
		{
			if( selectBookList.Contains(i) == false )
			{
				heroInfoList[i].gameObject.SetActive(true);
			}
		}
		
		yield return new WaitForSeconds(1f);	
		
		// The closing background is shown directly rather than through bBookSummon, and no reward
		// popups open for these books.
		bg.SetActive (true);
		touchBg.SetActive (true);
	}
}
