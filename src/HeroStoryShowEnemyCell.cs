/*
 * HeroStoryShowEnemyCell draws one enemy slot of a hero story stage from a HeroPanelInfo:
 * portrait, upgrade frame, rank, level, grade, class, race, and a marker showing whether the
 * hero's race is superior or inferior to the current stage's main race. Hero table data is looked
 * up by charVNum. SetEmptyCell clears the slot and drops the stored info, so pressing an empty
 * slot shows no tooltip. On press, PrefareDownEvent chooses the arena hero, common hero or stage
 * monster tooltip. HeroStoryStageCellInfo carries a stage index and HeroPanelInfo carries one
 * hero's display data.
 */
using UnityEngine;
using UnityEngine.UI;

//=====================================================================
// HeroStoryStageCellInfo
//=====================================================================
public class HeroStoryStageCellInfo {
    /// <summary>
    /// Index into the stage list of hero story table 4001; the UI shows it as idx + 1.
    /// </summary>
    public int  idx;
}

//=====================================================================
// HeroStoryShowEnemyCell
//=====================================================================
public class HeroStoryShowEnemyCell : ToolTipButton {
    //=======================================================
    // 변수
    //=======================================================
    
    // image
    public Image iconImage;
    public Image frameImage;
    /// <summary>
    /// Draws the level with sprite digits rather than text.
    /// </summary>
    public AutoMakeSpriteNumber levelImage;
    public Text  gradeText;
    public Image raceImage;
    public Image rankImage;
    public Image classImage;
    
    // 상성관계 boost 이미지
    public Image raceCheckImage;
    
    // star
    public GameObject starImage;

    // 영웅이 없을 경우 활성화하는 외곽선 표시 이미지
    public GameObject emptyImage;
 
    // info
    HeroPanelInfo myInfo;

    //=====================================================================
    // 함수 public
    //=====================================================================
    
    //=====================================================================
    // SettingCell
    //=====================================================================
    public void SettingCell( HeroPanelInfo info ) {

        // The outline image is optional; it is hidden here because the slot now holds a hero.
        if ( emptyImage != null ) {
            emptyImage.SetActive( false );
        }
        // info
        myInfo = info;
        // The star is shown on every filled slot and hidden again by SetEmptyCell.
        starImage.SetActive( true );
        
        // set char image
        SetCharImage();
        
        // set image Frame
        SetFrame();
        
        //set Rank Image
        SetRankImage();

        //set level
        SetLevelSprite();
        
        //set grade Text
        SetGradeText();
        
        //set ClassImage
        SetClassImage();
        
        //set Race Mark
        SetRaceImage();
    }
    
    //=====================================================================
    // SetCharImage
    //=====================================================================
    void SetCharImage() {
        iconImage.gameObject.SetActive( true );
        // The icon name comes from the hero table entry for charVNum, so charVNum has to be a key
        // of heroElementDic.
        iconImage.sprite  = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum].heroIcon);
    }
  
    //=====================================================================
    // SetFrame
    //=====================================================================
    void SetFrame() {
        frameImage.gameObject.SetActive(true);
        // A partner's arena hero upgrade takes precedence; table-based enemies use upgrade, which
        // HeroStoryStageCell sets equal to the grade.
        if(myInfo.arenaHero != null)
        {
           frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(myInfo.arenaHero.HeroUpGrade);
        }
        else
        {
           frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(myInfo.upgrade);
        }
    }
    
    //=====================================================================
    // SetRankImage
    //=====================================================================
    void SetRankImage() {
        rankImage.gameObject.SetActive(true);
        rankImage.sprite =  EpicTales.s_Instance.getHeroRankIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum].heroRank);
    }
    
    //=====================================================================
    // SetLevelSprite
    //=====================================================================
    void SetLevelSprite() {
        levelImage.gameObject.SetActive(true);
        // The level is drawn with the second argument set to false.
        levelImage.SetSpriteNumber(myInfo.level, false);
    }
    
    //=====================================================================
    // SetGradeText
    //=====================================================================
    void SetGradeText() {
        gradeText.gameObject.SetActive(true);
        // The grade is shown as a plain number.
        gradeText.text = myInfo.grade.ToString();
    }
    
    //=====================================================================
    // SetClassImage
    //=====================================================================
    void SetClassImage() {
        classImage.gameObject.SetActive(true);
        classImage.sprite = EpicTales.s_Instance.getHeroClassIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum].heroClass);
    }
    
    //=====================================================================
    // SetRaceImage
    //=====================================================================
    void SetRaceImage() {
        raceImage.gameObject.SetActive(true);
        // The race is read once and used for both the race icon and the superiority check below.
        eHeroRace raceType = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum].heroRace;
        
        raceImage.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(raceType);

        // The marker image is optional; without it the stage data is never read.
        if(raceCheckImage == null)
        {
            return;
        }

        StageElement stageElement = null;
        eHeroRace myStageMainRace = eHeroRace.None;
        // The stage's main race depends on the stage type: Adventure and Dungeon read mainRace,
        // Abyss takes the race of the first shown enemy, and GoldenIslands uses the stored solo
        // race. For any other type stageElement stays null and the marker remains hidden.
        switch ( EpicTales.s_Instance.stageInfo.stageType ) {
            case eStageType.Adventure: {
                stageElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                myStageMainRace = stageElement.mainRace;
            }
            break;
            case eStageType.Dungeon: {
                stageElement = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                myStageMainRace = stageElement.mainRace;
            }
            break;
            case eStageType.Abyss: {
                stageElement = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                myStageMainRace = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[stageElement.ShowEnemyList[0]].heroRace;
            }
            break;
            case eStageType.GoldenIslands: {
                stageElement = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
                myStageMainRace = EpicTales.s_Instance.m_goldenIslandSoloRaceType;
            }
            break;
        }
        
        // Hidden first, so a neutral match or an unhandled stage type leaves no marker from an
        // earlier call.
        raceCheckImage.gameObject.SetActive(false);
        if ( stageElement != null ) {
            // The stage's main race is passed first and this hero's race second; the marker
            // sprites are borrowed from NineUnitSelectPopup.
            eSuperiorityType superType = UIManager.s_Instance.GetSuperiorityType(myStageMainRace, raceType);
            if ( superType == eSuperiorityType.Superiority) {
                raceCheckImage.gameObject.SetActive(true);
                raceCheckImage.sprite =  UIManager.s_Instance.m_NineUnitSelectPopup.superioritySprite;
            }
            else if( superType == eSuperiorityType.Inferiority) {
                raceCheckImage.gameObject.SetActive(true);
                raceCheckImage.sprite =  UIManager.s_Instance.m_NineUnitSelectPopup.inferioritySprite;
            }
        }
    }

    //=====================================================================
    // SetEmptyCell
    //=====================================================================
    public void SetEmptyCell() {
        // Clearing the info makes PrefareDownEvent set isShowActive to false for this slot.
        myInfo = null;

        if ( emptyImage != null ) {
            emptyImage.SetActive( true );
        }

        iconImage.gameObject.SetActive(false);
        frameImage.gameObject.SetActive(false);
        levelImage.gameObject.SetActive(false);
        gradeText.gameObject.SetActive(false);
        raceImage.gameObject.SetActive(false);
        rankImage.gameObject.SetActive(false);
        classImage.gameObject.SetActive(false);
        starImage.SetActive( false );
    }
    
    /// <summary>
    /// Shows a tooltip only for a slot whose charVNum is not 0. Partner heroes use the arena hero
    /// tooltip; otherwise IsHero chooses between the common hero tooltip and the stage monster
    /// tooltip, both using the hero table entry.
    /// </summary>
    protected override void PrefareDownEvent()
    {
        if ( myInfo != null && myInfo.charVNum != 0 )
        {
            isShowActive = true;
            if(myInfo.arenaHero != null)
            {
                // The tooltip takes an ArenaHero, so the story DTO's id, level, grade, upgrade and
                // skill are copied into a new one.
                ArenaSystem.ArenaHero arenaHero = new ArenaSystem.ArenaHero();
                arenaHero.HeroId = myInfo.arenaHero.HeroId;
                arenaHero.HeroLevel = myInfo.arenaHero.HeroLevel;
                arenaHero.HeroGrade = myInfo.arenaHero.HeroGrade;
                arenaHero.HeroUpGrade = myInfo.arenaHero.HeroUpGrade;
                arenaHero.HeroSkill = myInfo.arenaHero.HeroSkill;
                ToolTipWindowMgr.getToolTip.ArenaHeroInfo(arenaHero);
            }
            else
            {
                if(EpicTales.s_Instance.IsHero(myInfo.charVNum) == true)
                {
                    ToolTipWindowMgr.getToolTip.CommonHeroInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum]) ;
                }
                else
                {
                    ToolTipWindowMgr.getToolTip.StageMonsterInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.charVNum]) ;
                }
            }
        }
        else
        {
            isShowActive = false;
        }
    }
}
//=====================================================================
// HeroPanelInfo
//=====================================================================
public class HeroPanelInfo {
    /// <summary>
    /// Key into heroElementDic; a value of 0 means the slot shows no tooltip.
    /// </summary>
    public int  charVNum;
    public int  idx;
    public int  level;
    public int  grade;
    /// <summary>
    /// Used for the frame only when arenaHero is null.
    /// </summary>
    public int  upgrade;
    /// <summary>
    /// Set only for heroes taken from a matching arena partner; it then decides the frame and
    /// tooltip.
    /// </summary>
    public ArenaSystem.ArenaStoryHeroDTO  arenaHero;
}
