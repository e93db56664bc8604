/*
 * Gathers shared helpers on the EpicTales partial class: sprite getters, translated labels,
 * countdown text, scene-change shortcuts and server syncs of regenerating resources. Every sprite
 * getter builds a bundle path from its argument. It loads the sprite on the first request and
 * keeps the result in its own m_* dictionary. The Sync methods write counts, full amounts and
 * timestamps, and GetDungeonCnt and GetBasicDungeonCnt read the dungeon counts back by map number.
 * Most text lookups map an enum or an int to a string through Translation.GetStr and return an
 * empty string for unlisted values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class EpicTales : MonoBehaviour {
    
    /// <summary>
    /// Returns the hero background for an icon id by loading "Texture/HeroBackBg/&lt;id&gt;"
    /// through BundleResources on the first request. Whatever that load returns is cached under the
    /// id, so later calls with the same id skip the load. The sprite getters below follow the same
    /// check, add and return steps, each with its own dictionary and path.
    /// </summary>
    public Sprite getHeroBG(int HeroIcon)
    {
        if(!m_HeroBGDic.ContainsKey(HeroIcon))
        {
            m_HeroBGDic.Add(HeroIcon, BundleResources.Load<Sprite>("Texture/HeroBackBg/" + HeroIcon));
        }
		return m_HeroBGDic[HeroIcon];
    }
    
    /// <summary>
    /// The path is built as MonsterFrame_0 followed by the grade, so grade 3 loads MonsterFrame_03.
    /// </summary>
    public Sprite getMonsterFrameBG(int Grade)
    {
        if(!m_MonsterFrameDic.ContainsKey(Grade))
        {
            m_MonsterFrameDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/MonsterFrame_0" + Grade));
        }
        return m_MonsterFrameDic[Grade];
    }

	public Sprite getActIcon(int actNum)
	{
		if(!m_ActIconDic.ContainsKey(actNum))
		{
			m_ActIconDic.Add(actNum, BundleResources.Load<Sprite>("Texture/ActIcon/" + actNum));
		}		
		return m_ActIconDic[actNum];
	}

    /// <summary>
    /// Uses the same zero-prefixed naming as getMonsterFrameBG: grade 5 loads ItemFrame_05 from the
    /// common UI folder.
    /// </summary>
    public Sprite getItemFrame(int Grade)
    {
        if(!m_ItemFrameDic.ContainsKey(Grade))
        {
            m_ItemFrameDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/ItemFrame_0" + Grade));
        }
        return m_ItemFrameDic[Grade];
    }
    
    /// <summary>
    /// Unlike the frame getters, the grade is appended with no leading zero, so grade 5 loads
    /// GradeRibbon_5.
    /// </summary>
    public Sprite getGradeRibbon(int Grade)
    {
        if(!m_GradeRibbonDic.ContainsKey(Grade))
        {
            m_GradeRibbonDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/GradeRibbon_" + Grade));
        }
        return m_GradeRibbonDic[Grade];
    }

    /// <summary>
    /// Also appends the grade unpadded (NonDecoFrame_4), but keeps its own cache apart from the
    /// ribbon cache even though both take a grade.
    /// </summary>
    public Sprite getUpGradeNonFrame(int Grade)
    {
        if(!m_GradeNonFrameDic.ContainsKey(Grade))
        {
            m_GradeNonFrameDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/NonDecoFrame_" + Grade));
        }
        return m_GradeNonFrameDic[Grade];
    }

	public Sprite getGuildMarkIcon(int markNum)
	{
		if(!m_GuildMarkDic.ContainsKey(markNum))
		{
			m_GuildMarkDic.Add(markNum, BundleResources.Load<Sprite>("Texture/GuildIcon/" + markNum));
		}
		return m_GuildMarkDic[markNum];
	}

	/// <summary>
	/// Boss pictures have a 0 before the icon number, so 2 loads AbyssBoss02.
	/// </summary>
	public Sprite getBossRaidPic(int IconNum)
	{
		if (!m_BossIconDic.ContainsKey (IconNum)) {
			m_BossIconDic.Add( IconNum , BundleResources.Load<Sprite>("Texture/UI/AbyssUI/AbyssBoss0" + IconNum));
		}
		return m_BossIconDic [IconNum];
	}
    
    /// <summary>
    /// Counts the evolution stones the player holds for a rank by walking a list built from the
    /// inventory values. It skips every item whose type is not EvolStone and compares the item's
    /// grade, cast to eRankType, with the requested rank. It returns 0 when no stack matches.
    /// </summary>
    public int getHaveRankStoneCount(eRankType type)
    {
        var itemList = new List<ProtoItem>(itemInven.Values);
        for(int i=0; i<itemList.Count; i++){
            if(itemList[i].itemElement.ItemType != eItemType.EvolStone){
                continue;
            }
            // The first matching stack found is returned, so with several stacks for the same rank
            // only that one stack's Count is reported.
            if(type == (eRankType)itemList[i].itemElement.ItemGrade){
                return itemList[i].Count;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Evolution costs (seeds, evolution stones, gold) for heroes of the given rank, keyed by
    /// the grade reached; the data table holds one such dictionary per rank.
    /// </summary>
    public IntRankEvolutionElementDic GetRankEvolutionDic(eRankType rank)
    {
        // The list is indexed by the rank's integer value, so the table's order has to follow
        // eRankType.
        return m_protoDataMgr.rankEvolutionList[(int)rank];
    }

    /// <summary>
    /// Finds the item id of the evolution stone for a rank by scanning the item definitions rather
    /// than the inventory. It matches on ItemUseRank, whereas getHaveRankStoneCount matches on
    /// ItemGrade, and returns 0 when no definition matches.
    /// </summary>
    public int getHaveRankStoneVnum(eRankType type)
    {
        var itemElementList = new List<ItemElement>(m_protoDataMgr.itemElementDic.Values);
        for(int i=0; i<itemElementList.Count; i++){
            if(itemElementList[i].ItemType != eItemType.EvolStone){
                continue;
            }
            if(type == itemElementList[i].ItemUseRank){
                return itemElementList[i].ItemId;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Grades 0 and 1 share the same string id; any grade outside 0..6 falls through the switch and
    /// returns the empty string set above.
    /// </summary>
    public string getGradeText(int grade){
        string gradeText = string.Empty;
        switch(grade)
        {
            case 0:
            case 1:
                gradeText = Translation.GetStr(10064);
                break;
            case 2:
                gradeText = Translation.GetStr(10065);
                break;
            case 3:
                gradeText = Translation.GetStr(10066);
                break;
            case 4:
                gradeText = Translation.GetStr(10067);
                break;
            case 5:
                gradeText = Translation.GetStr(10068);
                break;
            case 6:
                gradeText = Translation.GetStr(10069);
                break;
        }
        return gradeText;
    }
    
    public Color getGradeColor(int grade)
    {
        // The starting colour equals the grade 0/1 colour, so grades outside 0..6 get it too. Each
        // channel is a 0..255 value divided by 255 to fit Color's 0..1 range.
        Color color = new Color(215.0f/255.0f, 198.0f/255.0f, 161.0f/255.0f);
        switch(grade)
        {
            case 0:
            case 1:
                color = new Color(215.0f/255.0f, 198.0f/255.0f, 161.0f/255.0f); //일반등급
                break;
            case 2:
                color = new Color(63.0f/255.0f, 255.0f/255.0f, 140.0f/255.0f); //초록
                break;
            case 3:
                color = new Color(0.0f/255.0f, 204.0f/255.0f, 255.0f/255.0f); //파랑
                break;
            case 4:
                color = new Color(212.0f/255.0f, 42.0f/255.0f, 255.0f/255.0f); //보라
                break;
            case 5:
                color = new Color(255.0f/255.0f, 144.0f/255.0f, 0.0f/255.0f); //주황
                break;
            case 6:
                color = new Color(255.0f/255.0f, 216.0f/255.0f, 0.0f/255.0f); //노랑
                break;
        }
        return color;
    }

    public Sprite getArenaRankerBadgeIcon(int Grade)
    {
        if(!m_ArenaRankerBadgeDic.ContainsKey(Grade))
        {
            // The badge name is a 0 prefix followed by the grade as text, so grade 2 loads
            // PVP_Emblem_02.
            m_ArenaRankerBadgeDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/ArenaUI/PVP_Emblem_0" + Grade.ToString()));
        }
        return m_ArenaRankerBadgeDic[Grade];
    }

	public Sprite getSoulStoneAffiliationIcon(int id){
		// The enum value is id minus one, so id 1 maps to the member with value 0, and that
		// member's name becomes the file name. The name is worked out on every call, even when the
		// sprite is already cached under the raw id.
		SoulStoneSet_E enumName = (SoulStoneSet_E)(id - 1) ;
		if(!m_SoulStoneAffiliationIconDic.ContainsKey(id))
		{
			m_SoulStoneAffiliationIconDic.Add(id, BundleResources.Load<Sprite>("Texture/UI/CommonUI/"+ EnumNames.GetName(enumName) ));
		}
        return m_SoulStoneAffiliationIconDic[id];
	}

	/// <summary>
	/// Ids are zero-based while the file numbers start at one: id 0 loads Magic_List_01.
	/// </summary>
	public Sprite getProductionSpellLvBG(int id){
		if(!m_ProductionSpeelLvBGDic.ContainsKey(id))
		{
			m_ProductionSpeelLvBGDic.Add(id,BundleResources.Load<Sprite>("Texture/UI/ProductionUI/Magic_List_0" + (id+1).ToString() ));
		}
        return m_ProductionSpeelLvBGDic[id];
	}

	public Sprite getAmuletIcon(int Slot){
		if(!m_SlotAmuletIconDic.ContainsKey(Slot)){
            m_SlotAmuletIconDic.Add(Slot, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Amulet_" + Slot.ToString()));
		}
        return m_SlotAmuletIconDic[Slot];
	}


	/// <summary>
	/// Crystal icons take the number as is (Crystal_3), while getAttributeCrystalIcon below pads it
	/// with a 0 (AttributePiece_03).
	/// </summary>
	public Sprite getCrystalIcon(int num){
		if(!m_CrystalIconDic.ContainsKey(num)){
            m_CrystalIconDic.Add(num, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Crystal_" + (num).ToString()));
		}
        return m_CrystalIconDic[num];
	}
	
	public Sprite getAttributeCrystalIcon(int num){
		if(!m_AttributeCrystalIconDic.ContainsKey(num)){
            m_AttributeCrystalIconDic.Add(num, BundleResources.Load<Sprite>("Texture/UI/CommonUI/AttributePiece_0" + (num).ToString()));
		}
        return m_AttributeCrystalIconDic[num];
	}
	
	/// <summary>
	/// Hands out the reward drops still owed for the stage, m_iRCnt, at pos through BattleMgr.
	/// Non-final calls may drop one at random, and the final call drops whatever remains.
	/// </summary>
	public void CheckRewardItemDrop(Vector3 pos, bool bFinal = false)
	{
		//다짐 모험일 경우엔...
		if(s_Instance.stageInfo.iBattleType >= 2)
        {
            // For battle types 2 and above nothing drops through this method, and m_iRCnt is left
            // as it is.
            return;
        }
		
		// Zero or a negative count owed means nothing happens, final or not.
		if(m_iRCnt > 0)
		{
			if(bFinal)
			{
				// The remainder is read and zeroed before the hand-off, so a later call finds
				// nothing left and the same drops are not given twice. For example, with 3 owed,
				// all 3 drop at pos in this one call.
				int iRCnt = m_iRCnt;
				m_iRCnt = 0;
				BattleMgr.s_Instance.SetRewardItemDrop(pos, iRCnt);
			}else{
				// Random.Range with int bounds excludes the maximum and gives 0..99, so rate < 20
				// is a 20% chance per call. For example, with 3 owed and two hits, 1 remains for
				// the final call.
				int rate = UnityEngine.Random.Range (0, 100);
				if(rate < 20)
				{
					m_iRCnt = m_iRCnt - 1;
					BattleMgr.s_Instance.SetRewardItemDrop(pos , 1);
				}
			}
		}		
	}	
	
	//이동처리를 한곳으로...함수 몰아넣기.
	public void GoToMain()
	{
		// Like the other GoTo methods, this only forwards to the matching call on the SceneManager
		// singleton and changes no state on this class.
		SceneManager.s_Instance.ChangeSceneAndMain ();
	}
	
	public void GoToAbyss()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToAbyss();
	}

	public void GoToHeroStory()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToHeroStory();
	}
	
	public void GoToAdventure()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToAdventure ();
	}

    public void GoToAdventureAndStage(bool isRepeat = false)
    {
        // isRepeat picks the retry scene change; the default false moves on to the next stage.
        if(isRepeat)
            SceneManager.s_Instance.ChangeSceneAndGoToAdventureRetry();
        else
            SceneManager.s_Instance.ChangeSceneAndGotoAdventureNextStage();
    }

	public void GoToDungeon()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToDungeon ();
	}
	

	
	public void GoToArena()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToArena();
	}

	public void GoToHeroCheck()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToHeroCheck();
	}
	
	public void GoToShop()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToShop();
	}
	
	/// <summary>
	/// Opens the support form (CustomerCenterPopup), whose ticket the board service takes as
	/// mail to the operators. With bFromOption the options popup is closed first; closing the
	/// form brings it back.
	/// </summary>
	public void OpenMail(bool bFromOption)
	{
		if (bFromOption)
			UIManager.s_Instance.HidePopup(POPUPNAME_E.OptionPopup);
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.CustomerCenterPopup);
		UIManager.s_Instance.m_CustomerCenterPopup.SettingPopup();
	}

	public void GoToPackage(){

		SceneManager.s_Instance.ChangeSceneAndGoToPackage();
	}

	public void GoToSummon()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToSummon();
	}
	
	public void GoToEquip()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToEquip();
	}
	
	public void GoToSkill()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToSkill();
	}
	
	public void GoToTraining()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToTraining ();
	}
	
	public void GoToUnity()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToUnity ();
	}
    
    /// <summary>
    /// Obsolete with error set to true, so any call to it fails to compile; the body does nothing.
    /// </summary>
    [System.Obsolete("Deprecate method", true)]
	public void GoToGoldenIsland(int goDepth = 0)
    {
	}

	public void GoToBlueIsland()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToBlueIsland ();			
	}

	public void GoToRedIsland()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToRedIsland ();			
	}

	public void GoToVolcanoIsland()
	{
		// The volcano island goes through the rank event scene change, not through a method named
		// after the island.
		SceneManager.s_Instance.ChangeSceneAndGoToRankEvent();			
	}
    
    public void GoToTreasureEvent()
    {
        SceneManager.s_Instance.ChangeSceneAndGoToTreasureEvent();
    }

    public void GoToEventBossRaid()
    {
        SceneManager.s_Instance.ChangeSceneAndGoToEventBossRaid();
    }

	//BlackStone
	public void SyncBlackStoneFromServer(LordInfo lordInfo)
	{	
		// Takes the count and the full amount from the server. The timestamp is set back by the
		// time already passed, so regeneration continues from the server's point. For example, 500
		// s since startup with 120 s passed gives 380.
		m_iBlackStone = lordInfo.BlackStone;
		m_iBasicBlackStone = lordInfo.MaxBlackStone;
		m_fBlackStoneTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.BlackStoneTimePassed;
	}

	public void SyncBlackStoneFromServer(int BlackStoneCnt, float fTimePassed)
	{
		// This overload changes only the count and the timestamp and keeps the full amount from
		// the last LordInfo sync.
		m_iBlackStone = BlackStoneCnt;
		m_fBlackStoneTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}
	
	public void SyncSkillGemFromServer(LordInfo lordInfo)
	{	
		// Skill gems have no full amount in either overload; only the count and the regeneration
		// timestamp are stored.
		m_iSkillPoint = lordInfo.SkillGem;
		m_fSkillPointTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.SkillGemTimePassed;
	}
	
	public void SyncSkillGemFromServer(int SkillGemCnt, float fTimePassed)
	{
		m_iSkillPoint = SkillGemCnt;
		m_fSkillPointTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}
	
	public void SyncAbyssFromServer(LordInfo lordInfo)
	{
		m_iAbyssTicket = lordInfo.AbyssTicket;
		m_iBasicAbyss = lordInfo.MaxAbyssTicket;
		m_fAbyssTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.AbyssTimePassed;
	}
	
	//CommonPlay Info
	public void SyncAbyssFromServer(byte AbyssCnt, float fTimePassed)
	{
		// The count arrives as a byte, unlike the other count-only overloads; the full amount is
		// kept from the last LordInfo sync.
		m_iAbyssTicket = AbyssCnt;
		m_fAbyssTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}

	public void SyncDungeonGoldFromServer(LordInfo lordInfo)
	{
		// The gold, giant and weekly dungeons each keep their own count, full amount and
		// timestamp, and GetDungeonCnt and GetBasicDungeonCnt pick among them by map number.
		m_iDungeonGold = lordInfo.DungeonGold;
		m_iBasicDungeonGold = lordInfo.MaxDungeonGold;
		m_fDungeonGoldTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.DungeonGoldTimePassed;
	}
	
	//CommonPlay Info
	public void SyncDungeonGoldFromServer(int DungeonCnt, float fTimePassed)
	{
		m_iDungeonGold = DungeonCnt;
		m_fDungeonGoldTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}

	public void SyncDungeonGiantFromServer(LordInfo lordInfo)
	{
		m_iDungeonGiant = lordInfo.DungeonGiant;
		m_iBasicDungeonGiant = lordInfo.MaxDungeonGiant;
		m_fDungeonGiantTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.DungeonGiantTimePassed;
	}
	
	//CommonPlay Info
	public void SyncDungeonGiantFromServer(int DungeonCnt, float fTimePassed)
	{
		m_iDungeonGiant = DungeonCnt;
		m_fDungeonGiantTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}

	public void SyncDungeonWeekFromServer(LordInfo lordInfo)
	{
		m_iDungeonWeek = lordInfo.DungeonWeek;
		m_iBasicDungeonWeek = lordInfo.MaxDungeonWeek;
		m_fDungeonWeekTimeStamp = TimeManager.realtimeSinceStartup - lordInfo.DungeonWeekTimePassed;
	}
	
	//CommonPlay Info
	public void SyncDungeonWeekFromServer(int DungeonCnt, float fTimePassed)
	{
		m_iDungeonWeek = DungeonCnt;
		m_fDungeonWeekTimeStamp = TimeManager.realtimeSinceStartup - fTimePassed;
	}

	/// <summary>
	/// Tries left for a dungeon map: 2001 is the gold dungeon, 2002 the giant dungeon, any other
	/// map the weekly dungeon.
	/// </summary>
	public int GetDungeonCnt(int mapNum)
	{
		return mapNum == 2001 ? m_iDungeonGold : mapNum == 2002 ? m_iDungeonGiant : m_iDungeonWeek;
	}

	/// <summary>
	/// Full number of tries of a dungeon map, split as in GetDungeonCnt.
	/// </summary>
	public int GetBasicDungeonCnt(int mapNum)
	{
		return mapNum == 2001 ? m_iBasicDungeonGold : mapNum == 2002 ? m_iBasicDungeonGiant : m_iBasicDungeonWeek;
	}
	
	
	/// <summary>
	/// Formats seconds with truncation into two fields chosen by size. 90061 s gives 1:01
	/// (days:hours), 3725 s gives 1:02 (hours:minutes), and 125 s gives 2:05. Under a minute only
	/// the bare seconds appear, e.g. 45.
	/// </summary>
	public string RemainTimeToString(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			// Over a day the variables named hour and minute hold days and leftover hours: 90061 /
			// 86400 = 1 and 3661 / 3600 = 1.
			int hour = secTime / (60*60*24);
			int minute = (secTime - hour*60*60*24) / 3600 ;
			return string.Format("{0}:{1:00}", hour,minute);
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			int minute = (secTime - hour*60*60) / 60 ;
			return string.Format("{0}:{1:00}", hour,minute);
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			int sec = secTime - min * 60 ;
			return string.Format("{0}:{1:00}", min,sec);
		}else{
			// Zero and negative inputs end up here, because integer division truncates toward
			// zero, so -30 prints as -30.
			return string.Format("{0}",secTime);
		}
	}
	
	/// <summary>
	/// Uses the same splits and truncation as RemainTimeToString, but each range has its own
	/// translated format string, which gets two arguments, or only the seconds below a minute.
	/// </summary>
	public string RemainTimeToString2(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			int hour = secTime / (60*60*24);
			int minute = (secTime - hour*60*60*24) / 3600 ;
			return string.Format(Translation.GetStr(10060), hour,minute);
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			int minute = (secTime - hour*60*60) / 60 ;
			return string.Format(Translation.GetStr(10061), hour,minute);
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			int sec = secTime - min * 60 ;
			return string.Format(Translation.GetStr(10062), min,sec);
		}else{
			return string.Format(Translation.GetStr(10063),secTime);
		}
	}

	/// <summary>
	/// Shows every unit down to seconds: 90061 s becomes 1:01:01:01 (day, hour, minute, second) and
	/// 3725 s becomes 1:02:05.
	/// </summary>
	public string RemainTimeToString3(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			int day = secTime / (60*60*24);
			int hour = (secTime - day*60*60*24) / 3600 ;
			// Each smaller unit is what is left after the larger ones are taken off: (90061 -
			// 86400 - 3600) / 60 = 1 minute, leaving 1 second.
			int minute = (secTime - (day*60*60*24) - (hour * 60 * 60)) / 60 ;
			int second = secTime - (day*60*60*24) -hour * 60 * 60 - minute * 60 ;
			return string.Format("{0}:{1:00}:{2:00}:{3:00}", day,hour,minute,second);
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			int minute = (secTime - hour*60*60) / 60 ;
			int second = secTime - hour * 60 * 60 - minute * 60 ;
			return string.Format("{0}:{1:00}:{2:00}", hour,minute,second);
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			int sec = secTime - min * 60 ;
			return string.Format("{0}:{1:00}", min,sec);
		}else{
			return string.Format("{0}",secTime);
		}
	}

	/// <summary>
	/// Matches RemainTimeToString except under a minute, where it still prints two fields: 45 s
	/// becomes 0:45.
	/// </summary>
	public string RemainTimeToString4(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			int hour = secTime / (60*60*24);
			int minute = (secTime - hour*60*60*24) / 3600 ;
			return string.Format("{0:0}:{1:00}", hour,minute);
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			int minute = (secTime - hour*60*60) / 60 ;
			return string.Format("{0:0}:{1:00}", hour,minute);
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			int sec = secTime - min * 60 ;
			return string.Format("{0:0}:{1:00}", min,sec);
		}else{
            return string.Format("{0:0}:{1:00}", 0, secTime);
		}
	}
	
	/// <summary>
	/// Gives the day and hour splits of RemainTimeToString3 through translated templates. Below an
	/// hour it reuses the minute and second string ids of RemainTimeToString2.
	/// </summary>
	public string RemainTimeToString5(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			int day = secTime / (60*60*24);
			int hour = (secTime - day*60*60*24) / 3600 ;
			int minute = (secTime - (day*60*60*24) - (hour * 60 * 60)) / 60 ;
			int second = secTime - (day*60*60*24) -hour * 60 * 60 - minute * 60 ;
			return string.Format(Translation.GetStr(10159), day,hour,minute,second);
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			int minute = (secTime - hour*60*60) / 60 ;
			int second = secTime - hour * 60 * 60 - minute * 60 ;
			return string.Format(Translation.GetStr(10160), hour,minute,second);
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			int sec = secTime - min * 60 ;
			return string.Format(Translation.GetStr(10062), min,sec);
		}else{
			return string.Format(Translation.GetStr(10063),secTime);
		}
	}

	/// <summary>
	/// Shows only the largest whole unit plus its translated suffix and drops the rest: 90061 s
	/// counts as 1 day and 7199 s as 1 hour.
	/// </summary>
	public string RemainTimeToString6(int secTime)
	{
		if(secTime / (60*60*24) > 0 )
		{
			int day = secTime / (60*60*24);
			return string.Format("{0}{1}", day, Translation.GetStr(10250));
		}else if(secTime / 3600 > 0 )
		{
			int hour = secTime / 3600;
			return string.Format("{0}{1}", hour, Translation.GetStr(10251));
		}else if(secTime / 60 > 0 ){
			int min = secTime / 60;
			return string.Format("{0}{1}", min, Translation.GetStr(10252));
		}else{
			return string.Format("{0}{1}",secTime, Translation.GetStr(10253));
		}
	}

    /// <summary>
    /// Over a day it passes day, hour and minute to its own template, so 90061 s gives 1, 1, 1.
    /// Below a day it gives the same output as RemainTimeToString2.
    /// </summary>
    public string RemainTimeToString7(int secTime)
    {
        if(secTime / (60*60*24) > 0 )
        {
            int day = secTime / (60*60*24);
            int hour = (secTime - day*60*60*24) / 3600 ;
            int min = (secTime - day*60*60*24 - hour * 60 * 60) / 60 ;
            return string.Format (Translation.GetStr(10297), day, hour, min);
        }else if(secTime / 3600 > 0 )
        {
            int hour = secTime / 3600;
            int minute = (secTime - hour*60*60) / 60 ;
            return string.Format (Translation.GetStr(10061), hour, minute);
        }else if(secTime / 60 > 0 ){
            int min = secTime / 60;
            int sec = secTime - min * 60 ;
            return string.Format (Translation.GetStr(10062), min, sec);
        }else{
            return string.Format (Translation.GetStr(10063),secTime);
        }
    }

	public string GetConnectedTime(TimeSpan ts){

		string TimeElapse = string.Empty;

		// Whole weeks come from the TimeSpan's Days, so 16 days gives 2. Under 7 days it falls
		// back to days, then to the Hours component (0..23), then to Minutes. So 0 days, 0 hours
		// and 45 minutes shows 45 with the minute suffix.
		int weakCal = ts.Days/7;
		
		if(weakCal > 0)
			TimeElapse = string.Format("{0}{1}",weakCal,Translation.GetStr(10147));
		else if(ts.Days > 0)
		{
			TimeElapse = string.Format("{0}{1}",ts.Days,Translation.GetStr(10148));
		}
		else if(ts.Hours > 0)
		{
			TimeElapse = string.Format("{0}{1}",ts.Hours,Translation.GetStr(10149));
		}
		else
		{
			TimeElapse = string.Format("{0}{1}",ts.Minutes,Translation.GetStr(10150));
		}

		// The chosen amount is put after a translated label and " : ".
		return string.Format("{0} : {1}",Translation.GetStr(10146),TimeElapse);
	}



	/// <summary>
	/// Maps the three inventory slot kinds to translated names; any other slot gives an empty
	/// string.
	/// </summary>
	public string getInvenSlot(eInvenSlot invenSlot)
	{
		switch(invenSlot){
			case eInvenSlot.EquipMaterials:
				return Translation.GetStr(10001);
			case eInvenSlot.SpellMaterials:
				return Translation.GetStr(10002);
			case eInvenSlot.FunctionItem:
				return Translation.GetStr(10003);
			default :
				return string.Empty;
		}
	}

	/// <summary>
	/// Each listed item type has its own string id; unlisted types, EvolStone among them, return an
	/// empty string.
	/// </summary>
	public string getItemType(eItemType itemType)
	{
		switch(itemType){
			case eItemType.Sword:
				return Translation.GetStr(10008);
			case eItemType.Blunt:
				return Translation.GetStr(10009);
			case eItemType.Bow:
				return Translation.GetStr(10010);
			case eItemType.Wand:
				return Translation.GetStr(10011);
			case eItemType.Stick:
				return Translation.GetStr(10012);
			case eItemType.Helmet:
				return Translation.GetStr(10013);
			case eItemType.Armor:
				return Translation.GetStr(10014);
			case eItemType.Bottom:
				return Translation.GetStr(10015);
			case eItemType.Boots:
				return Translation.GetStr(10016);
			case eItemType.Gloves:
				return Translation.GetStr(10017);
			case eItemType.Necklace:
				return Translation.GetStr(10018);
			case eItemType.Ring:
				return Translation.GetStr(10019);
			case eItemType.Belt:
				return Translation.GetStr(10020);
			case eItemType.Earring:
				return Translation.GetStr(10021);
			case eItemType.LegendEquip:
				return Translation.GetStr(10022);
			case eItemType.LegendEquipMaterial:
				return Translation.GetStr(10023);
			case eItemType.ExpMaterial:
				return Translation.GetStr(10024);
			case eItemType.BookPiece:
				return Translation.GetStr(10025);
			case eItemType.BuyItem:
				return Translation.GetStr(10026);	
			case eItemType.EquipUpgradeMaterial:
				return Translation.GetStr(10027);
			case eItemType.Crystal:
				return Translation.GetStr(10028);
			case eItemType.LegendEquipItem:
				return Translation.GetStr(10304);
			case eItemType.LegendEquipUpgradeMaterial:
				return Translation.GetStr(10305);
			default :
				return string.Empty;
		}
	}

	/// <summary>
	/// eHeroRace.All has its own label; values outside the five cases return an empty string.
	/// </summary>
	public string getRaceText(eHeroRace hr){
		switch(hr){
			case eHeroRace.Human:
				return Translation.GetStr(10029);
			case eHeroRace.Spirit:
				return Translation.GetStr(10030);
			case eHeroRace.Beast:
				return Translation.GetStr(10031);
			case eHeroRace.Devil:
				return Translation.GetStr(10032);
			case eHeroRace.All:
				return Translation.GetStr(10033);
			default :
				return string.Empty;
		}
	}
	/// <summary>
	/// Rank codes are fixed letters that are not translated: Rank_D gives N, up to Rank_SS giving
	/// SSR.
	/// </summary>
	public string getRankText(eRankType rt)
	{
		switch(rt)
		{
			case eRankType.Rank_D:
				return "N";
			case eRankType.Rank_C:
				return "HN";
			case eRankType.Rank_B:
				return "R";
			case eRankType.Rank_A:
				return "HR";
			case eRankType.Rank_S:
				return "SR";
			case eRankType.Rank_SS:
				return "SSR";
			default:
				return string.Empty;
		}
	}

	public string getCCTypeText(BasicCCType cctype)
	{
		switch(cctype){
			case BasicCCType.Stun:
				return Translation.GetStr(10174);
			case BasicCCType.Paralyze:
				return Translation.GetStr(10175);
			case BasicCCType.Freeze:
				return Translation.GetStr(10176);
			case BasicCCType.Captivate :
				return Translation.GetStr(10177);
			case BasicCCType.Silence:
				return Translation.GetStr(10178);
			default :
				return string.Empty;
		}
	}

	/// <summary>
	/// None has its own label instead of falling through to the empty default.
	/// </summary>
	public string getBattlePosition(eBattlePosition bp){
		switch(bp){
			case eBattlePosition.None:
				return Translation.GetStr(10070);
			case eBattlePosition.Front:
				return Translation.GetStr(10071);
			case eBattlePosition.Center:
				return Translation.GetStr(10072);
			case eBattlePosition.Rear:
				return Translation.GetStr(10073);
			case eBattlePosition.Free:
				return Translation.GetStr(10074);
			default :
				return string.Empty;
		}
	}

	public string getClass(eHeroClass bt)
	{
		switch(bt){
			case eHeroClass.Fight:
				return Translation.GetStr(10034);
			case eHeroClass.Defense:
				return Translation.GetStr(10035);
			case eHeroClass.Bombing:
				return Translation.GetStr(10036);
			case eHeroClass.Support:
				return Translation.GetStr(10037);
			case eHeroClass.Control:
				return Translation.GetStr(10038);
			case eHeroClass.All:
				return Translation.GetStr(10039);
			default :
				return string.Empty;
		}
	}
	public string getBattleType(eBattleType bp)
	{
		switch(bp)
		{
			case eBattleType.Short:
				return Translation.GetStr(10040);
			case eBattleType.Long:
				return Translation.GetStr(10041);
			default:
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Fifteen ability types have labels; any other type returns an empty string.
	/// </summary>
	public string getAbility(eAbilityType at)
	{
		switch(at)
		{
			case eAbilityType.HitPoint:
				return Translation.GetStr(10042);
			case eAbilityType.AttackDamage:
				return Translation.GetStr(10043);
			case eAbilityType.AbilityPower:
				return Translation.GetStr(10044);
			case eAbilityType.Armor:
				return Translation.GetStr(10045);
			case eAbilityType.Resistance:
				return Translation.GetStr(10046);
			case eAbilityType.HPRecovery:
				return Translation.GetStr(10047);
			case eAbilityType.MPRecovery:
				return Translation.GetStr(10048);
			case eAbilityType.CriticalChance :
				return Translation.GetStr(10049);
			case eAbilityType.CriticalDamage:
				return Translation.GetStr(10050);
			case eAbilityType.ArmorPenetration:
				return Translation.GetStr(10051);
			case eAbilityType.ResistReduction:
				return Translation.GetStr(10052);
			case eAbilityType.Dodge:
				return Translation.GetStr(10053);
			case eAbilityType.HPSteal:
				return Translation.GetStr(10054);
			case eAbilityType.HPGrow:
				return Translation.GetStr(10055);
			case eAbilityType.Hit:
				return Translation.GetStr(10056);
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Affiliation is a 1-based number from 1 to 9; 0 and anything above 9 return an empty string.
	/// </summary>
	public string getAffiliation(int Affiliation)
	{
		switch(Affiliation)
		{
			case 1:
				return Translation.GetStr(10076);
			case 2:
				return Translation.GetStr(10077);
			case 3:
				return Translation.GetStr(10078);
			case 4:
				return Translation.GetStr(10079);
			case 5:
				return Translation.GetStr(10080);
			case 6:
				return Translation.GetStr(10081);
			case 7:
				return Translation.GetStr(10082);
			case 8:
				return Translation.GetStr(10083);
			case 9:
				return Translation.GetStr(10084);
			default :
				return string.Empty;
		}
	}

	/// <summary>
	/// Option grades are zero-based, 0 to 2; other values return an empty string.
	/// </summary>
	public string getOptionAbilityGrade(int Grade){
		switch(Grade)
		{
			case 0:
				return Translation.GetStr(10057);
			case 1:
				return Translation.GetStr(10058);
			case 2:
				return Translation.GetStr(10059);
			default :
				return string.Empty;
		}
	} 

	/// <summary>
	/// Only the five crystal vnums 63001 to 63005 have names; any other vnum returns an empty
	/// string.
	/// </summary>
	public string getCrystalName(int Vnum){
		switch(Vnum){
            case 63001:
                return Translation.GetStr(275);
            case 63002:
                return Translation.GetStr(276);
            case 63003:
                return Translation.GetStr(277);
            case 63004:
                return Translation.GetStr(278);
            case 63005:
                return Translation.GetStr(279);
            default :
                return string.Empty;
        }
    }
}
