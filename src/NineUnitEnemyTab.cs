/*
 * Draws one enemy slot of the nine-unit panel and drives its tooltip, with the content chosen by
 * the current stage type. SettingTabImage stores the cell info in myInfo first, because the rank
 * and race helpers and PrefareDownEvent read its charVNum. For most stage types it reads enemy
 * grade and level lists from the stage table or from the last round and indexes them by the cell's
 * idx. It then styles heroes and monsters differently and, in hero story stages, shows HP or a
 * death mark using panelIdx. SettingEnemyEmptyImage clears myInfo, which turns the tooltip off.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NineUnitEnemyTab : ToolTipButton
{
    public Image iconImage;
    public Image frameImage;
    public Image starImage;
    public Text gradeText;
    public AutoMakeSpriteNumber spriteLevelNum;
    public Image myEmptyImage;
    public Image classImage;
    public Image raceImage;
    public Image rankImage;

    public Transform progressTrans;
    public Image hpProgress;
    public Image dieImage;

    //System
    NineUnitPanelCellInfo myInfo;

    //Pos
    float heroRacePosY = -56f;
    /// <summary>
    /// Race icon y offsets, applied by SetRaceImage.
    /// </summary>
    float monsterRacePosY = -48f;

    /// <summary>
    /// Public but hidden in the Inspector. In hero story stages it indexes HeroStoryMonsterHpList,
    /// unlike info.idx, which indexes the grade and level lists.
    /// </summary>
    [HideInInspector]
    public int panelIdx = 0;

    public void SettingTabImage(NineUnitPanelCellInfo info)
    {
        // myInfo must be set before SetRankImage and SetRaceImage run, since both read
        // myInfo.charVNum.
        myInfo = info;
        myEmptyImage.gameObject.SetActive(false);
        frameImage.gameObject.SetActive(true);
        iconImage.gameObject.SetActive(true);

        // Dungeon, golden island, treasure hunting and point exchange stages skip the detailed
        // badges and use the plain layout in the final else.
        if (EpicTales.s_Instance.stageInfo.stageType != eStageType.Dungeon && EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands && EpicTales.s_Instance.stageInfo.stageType != eStageType.TreasureHunting &&
			EpicTales.s_Instance.stageInfo.stageType != eStageType.PointExchange)
        {
            List<int> gradeList = null;
            List<int> levelList = null;

            // The grade and level lists come from the adventure or hunting island table for the
            // current stage; any other type uses the last entry of stageInfo.roundInfo.
            if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
            {
                StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                gradeList = currentStageInfo.ShowEnemyGradeList;
                levelList = currentStageInfo.ShowEnemyLevelList;
            }
            else if(EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
            {
                StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                gradeList = currentStageInfo.ShowEnemyGradeList;
                levelList = currentStageInfo.ShowEnemyLevelList;
            }
            else
            {
                gradeList = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyGrade;
                levelList = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyLevel;
            }

            spriteLevelNum.gameObject.SetActive(true);
            // Both lists are indexed by info.idx, so they need an entry for every slot that
            // receives a cell.
            SetLevelSprite(levelList[info.idx]);
            classImage.gameObject.SetActive(true);
            raceImage.gameObject.SetActive(true);
            // Class and race come from the hero table entry for charVNum, so that vNum must be a
            // table key.
            SetClassImage(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.charVNum].heroClass);
            SetRaceImage(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.charVNum].heroRace);

            //히어로인경우에는 직접넣어준 히어로 정보를 찾는다.
            //몬스터인경우에는 테이블에 있는 몬스터 정보를
            int currentHeroVNum = info.charVNum;

            // Heroes show a star, a rank and an upgrade-based frame; the else branch gives
            // monsters a grade-based monster frame and hides those badges.
            if(EpicTales.s_Instance.IsHero(currentHeroVNum))
            {
                starImage.gameObject.SetActive(true);
                SetStarImage(gradeList[info.idx]);
                rankImage.gameObject.SetActive(true);
                SetRankImage();

                // Grade 0 hides the number; grade 3 shows "3" next to the star.
                if (gradeList[info.idx] == 0)
                {
                    gradeText.gameObject.SetActive(false);
                }
                else
                {
                    gradeText.gameObject.SetActive(true);
                    SetGradeText(gradeList[info.idx]);
                }

                iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[currentHeroVNum].heroIcon);

                // The frame's upgrade level comes from gradeList in adventure and unlisted stage
                // types, from the arena hero's HeroUpGrade in arena, and from the partner record
                // in hero story stages.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                {
					frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(gradeList[info.idx]);
                }
                else
                {
                    switch (EpicTales.s_Instance.stageInfo.stageType)
                    {
                        case eStageType.Arena:
                            {
								frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(info.arenaHero.HeroUpGrade);
                            }
                            break;
                        case eStageType.HeroStory:
                            {
                                //영웅전인경우에는 파트너로서 등록되어있을수있으니까 파트너정보를 확인한다.
                                StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                                // Finds the partner group whose Id equals the stage's GroupNo,
                                // then the hero whose LocNo equals info.idx; with no matching
                                // group the frame falls back to gradeList. If the group exists but
                                // no LocNo matches, frameImage.sprite is left unchanged.
                                int currentArrayIdx = -1;
                           
                                for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
                                {
                                    if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == currentStageInfo.GroupNo)
                                    {
                                        currentArrayIdx = i;
                                        break;
                                    }
                                }
                                
                                if (currentArrayIdx > -1)
                                {
                                    List<ArenaSystem.ArenaStoryHeroDTO> currentPartnerInfo = EpicTales.s_Instance.m_ArenaStoryPartner[currentArrayIdx].heroList;

                                    for (int i = 0; i < currentPartnerInfo.Count; i++)
                                    {
                                        if (currentPartnerInfo[i].LocNo == info.idx)
                                        {
											frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(currentPartnerInfo[i].HeroUpGrade);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
									frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(gradeList[info.idx]);
                                }
                            }
                            break;
                        default:
                            {
								frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(gradeList[info.idx]);
                            }
                            break;
                    }
                }
            }
            else
            {
                iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.charVNum].heroIcon);
                // Monster frames are picked by grade, using the same gradeList entry that sets a
                // hero's star.
                frameImage.sprite = EpicTales.s_Instance.getMonsterFrameBG(gradeList[info.idx]);

                starImage.gameObject.SetActive(false);
                gradeText.gameObject.SetActive(false);
                rankImage.gameObject.SetActive(false);
            }

            // HP is shown only in hero story stages; other types hide both the death mark and the
            // bar.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
            {
                StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                // A value of 0 or less counts as dead. dieImage and progressTrans may be
                // unassigned, so each is checked before use.
                if (currentStageInfo.HeroStoryMonsterHpList[panelIdx] <= 0)
                {
                    //죽음
                    if (dieImage)
                    {
                        dieImage.gameObject.SetActive(true);
                    }

                    if (progressTrans)
                    {
                        progressTrans.gameObject.SetActive(false);
                    }
                }
                else
                {
                    //살아있음
                    if (dieImage)
                    {
                        dieImage.gameObject.SetActive(false);
                    }

                    if (progressTrans)
                    {
                        progressTrans.gameObject.SetActive(true);
                        // HP is read as a percentage: 45 fills the bar to 0.45, and SetProgress
                        // clamps anything above 100 to a full bar.
                        SetProgress(currentStageInfo.HeroStoryMonsterHpList[panelIdx] / 100f);
                    }
                }
            }
            else
            {
                if (dieImage)
                {
                    dieImage.gameObject.SetActive(false);
                }

                if (progressTrans)
                {
                    progressTrans.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // The plain layout shows only the icon and a monster frame for grade 1, whatever the
            // enemy is; dieImage and progressTrans are not changed here.
            starImage.gameObject.SetActive(false);
            gradeText.gameObject.SetActive(false);
            classImage.gameObject.SetActive(false);
            spriteLevelNum.gameObject.SetActive(false);
            iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[info.charVNum].heroIcon);
            frameImage.sprite = EpicTales.s_Instance.getMonsterFrameBG(1);
            raceImage.gameObject.SetActive(false);
            rankImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears myInfo so a later press shows no tooltip; flag only toggles the empty marker and
    /// leaves the icon and frame as they were.
    /// </summary>
    public void SettingEnemyEmptyImage(bool flag)
    {
        myInfo = null;
        myEmptyImage.gameObject.SetActive(flag);

        if (progressTrans)
        {
            progressTrans.gameObject.SetActive(false);
        }
    }

    void SetLevelSprite(int level)
    {
        spriteLevelNum.SetSpriteNumber(level, false);
    }

    void SetRankImage()
    {
        // Reads myInfo, so it must only run after SettingTabImage has stored the cell.
        rankImage.sprite = EpicTales.s_Instance.getHeroRankIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum].heroRank);
    }

    void SetStarImage(int grade)
    {
        starImage.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(grade);
    }

    void SetGradeText(int grade)
    {
        gradeText.text = grade.ToString();
    }

    void SetRaceImage(eHeroRace heroRace)
    {
        raceImage.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(heroRace);
        // Keeps x and moves y to heroRacePosY or monsterRacePosY, so heroes sit at -56 and
        // monsters at -48.
        raceImage.rectTransform.anchoredPosition = new Vector3(raceImage.rectTransform.anchoredPosition.x, EpicTales.s_Instance.IsHero(myInfo.charVNum) ? heroRacePosY : monsterRacePosY);
    }

    void SetClassImage(eHeroClass heroClass)
    {
        classImage.sprite = EpicTales.s_Instance.getHeroClassIcon(heroClass);
    }

    void SetProgress(float ratioHp)
    {
        hpProgress.fillAmount = Mathf.Clamp01(ratioHp);
    }

    /// <summary>
    /// Chooses the tooltip content from myInfo: heroes by stage type, monsters through the
    /// stage-monster view of the hero table. With no myInfo, isShowActive is false.
    /// </summary>
    protected override void PrefareDownEvent()
    {
        if(myInfo != null)
        {
            isShowActive = true;

            //히어로인경우에는 파라미터로 넘어온 히어로 정보로
            //몬스터인경우에는 테이블에 있는 정보로..

            if(EpicTales.s_Instance.IsHero(myInfo.charVNum))
            {
                // Arena uses the hero data carried in myInfo, the listed stage types show the
                // table entry, and stage types without a case make no tooltip call.
                switch(EpicTales.s_Instance.stageInfo.stageType)
                {
                    case eStageType.Arena:
                        ToolTipWindowMgr.getToolTip.ArenaHeroInfo(myInfo.arenaHero);
                    break;

                    case eStageType.Adventure:
                    case eStageType.Dungeon:
                    case eStageType.HuntingIsland:
                    case eStageType.VolcanoIsland:
					case eStageType.TreasureHunting:
					case eStageType.PointExchange:
                        ToolTipWindowMgr.getToolTip.CommonHeroInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum]);
                    break;

                    case eStageType.HeroStory:
                    {
                        //영웅전인경우에는 파트너로서 등록되어있을수있으니까 파트너정보를 확인한다.
                        StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                        int currentArrayIdx = -1;

                        // Same partner lookup as in SettingTabImage: the group by GroupNo, then
                        // the hero whose LocNo equals myInfo.idx.
                        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
                        {
                            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == currentStageInfo.GroupNo)
                            {
                                currentArrayIdx = i;
                                break;
                            }
                        }

                        if (currentArrayIdx > -1)
                        {
                            List<ArenaSystem.ArenaStoryHeroDTO> currentPartnerInfo = EpicTales.s_Instance.m_ArenaStoryPartner[currentArrayIdx].heroList;

                            for (int i = 0; i < currentPartnerInfo.Count; i++)
                            {
                                if (currentPartnerInfo[i].LocNo == myInfo.idx)
                                {
                                    // Copies the id, level, grade, upgrade and skill from the
                                    // partner record into a new ArenaHero so the arena tooltip can
                                    // show it.
                                    ArenaSystem.ArenaHero currentArenaHero = new ArenaSystem.ArenaHero();
                                    currentArenaHero.HeroId = currentPartnerInfo[i].HeroId;
                                    currentArenaHero.HeroLevel = currentPartnerInfo[i].HeroLevel;
                                    currentArenaHero.HeroGrade = currentPartnerInfo[i].HeroGrade;
                                    currentArenaHero.HeroUpGrade = currentPartnerInfo[i].HeroUpGrade;
                                    currentArenaHero.HeroSkill = currentPartnerInfo[i].HeroSkill;

                                    ToolTipWindowMgr.getToolTip.ArenaHeroInfo(currentArenaHero);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without a partner group, the hero table entry is shown.
                            ToolTipWindowMgr.getToolTip.CommonHeroInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum]);
                        }
                    }
                    break;
                }
            }
            else
            {
                ToolTipWindowMgr.getToolTip.StageMonsterInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum]);
            }
        }
        else
        {
            isShowActive = false;
        }
    }
}
