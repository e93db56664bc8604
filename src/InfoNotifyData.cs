/*
 * Builds and queries per-hero notification flags and a few inventory-based indicators from the
 * shared EpicTales state. setNotify rebuilds a ProtoHeroNotify for every hero, or for one hero,
 * then refreshes the material-compose counts and the buy-item flag, and asks the goods canvas and
 * main menu to re-check their notices. The query methods read these cached flags. The cross-party
 * checks walk party places 0 to 2 and skip stage key 0 and six stage types. m_ProtoHeroNotify is
 * read through its indexer, so setNotify must have built a hero's entry before any query names
 * that hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoNotifyData {
	/// <summary>
	/// Flag sets keyed by hero vnum; setNotify adds or replaces entries but this class never
	/// removes one, so a hero that leaves baseObjDic keeps its last flags.
	/// </summary>
	private Dictionary<int, ProtoHeroNotify>	m_ProtoHeroNotify =  new Dictionary<int, ProtoHeroNotify>();
	/// <summary>
	/// Material item key mapped to how many times it could be crafted now; rebuilt by
	/// CheckMaterialComposeNotify.
	/// </summary>
	private Dictionary<int, int>				m_MaterialComposeDic =  new Dictionary<int, int>();
	private bool								mb_HaveBuyItem;
	/// <summary>
	/// Changed only through setSoulStoneNotify.
	/// </summary>
	private bool								mb_GetSoulStone;
	
	void Start () {
	
	}
	public InfoNotifyData () {

	}
	/// <summary>
	/// Copies the keys first and loops over that snapshot. Each hero gets a new ProtoHeroNotify
	/// that replaces any earlier one, and the material, buy-item and menu refreshes then run once
	/// for the whole pass.
	/// </summary>
	public void setNotify() {
		List<int> keys = new List<int>(EpicTales.s_Instance.baseObjDic.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			BaseObj baseObj = EpicTales.s_Instance.baseObjDic[keys[i]];
			int Vnum = baseObj.m_iVnum;
			ProtoHeroNotify protoHeroNotify = new ProtoHeroNotify(Vnum);
			if(m_ProtoHeroNotify.ContainsKey(Vnum) == false)
				m_ProtoHeroNotify.Add(Vnum, protoHeroNotify);
			else 
				m_ProtoHeroNotify[Vnum] = protoHeroNotify;
		}
		CheckMaterialComposeNotify();
		CheckBuyItem();
		RefreshGoodsMenuNotify();
	}
	/// <summary>
	/// Same as the full pass for one hero. A vnum missing from baseObjDic returns before anything
	/// is rebuilt, so the material and menu refreshes are skipped too.
	/// </summary>
	public void setNotify(int HeroVnum) {
		if (EpicTales.s_Instance.baseObjDic.ContainsKey (HeroVnum) == false)
			return;
		int vnum = HeroVnum;
		ProtoHeroNotify protoHeroNotify = new ProtoHeroNotify(vnum);
		if(m_ProtoHeroNotify.ContainsKey(vnum) == false)
			m_ProtoHeroNotify.Add(vnum, protoHeroNotify);
		else 
			m_ProtoHeroNotify[vnum] = protoHeroNotify;
		CheckMaterialComposeNotify();
		CheckBuyItem();
		RefreshGoodsMenuNotify();
	}
	/// <summary>
	/// Each target is null-checked, so calling this before those UI singletons exist just skips
	/// them.
	/// </summary>
	public void RefreshGoodsMenuNotify(){
		if( GoodsCanvas.s_Instance != null )
			GoodsCanvas.s_Instance.CheckHeroNotify();
		if( GoodsCanvas.s_Instance != null )	
			GoodsCanvas.s_Instance.CheckInvenNotify();
		if(MainMenuLowBtnManager.sInstance != null)
			MainMenuLowBtnManager.sInstance.CheckHeroPlaceNoti();
	}
	public void setAchievementNotify(){
		if( GoodsCanvas.s_Instance != null )
			GoodsCanvas.s_Instance.CheckAchievementNotify();
	}
	/// <summary>
	/// Throws KeyNotFoundException when setNotify has not built an entry for the vnum.
	/// </summary>
	public ProtoHeroNotify getProtoHeroNotify(int Vnum) {
		return m_ProtoHeroNotify[Vnum];
	}
	
	//개별
	public bool getHeroAllNotify(int Vnum) {
		// Checks every NotifyType_e value below Max and returns true at the first set flag,
		// ignoring EquipClac, SkillLv_0 and SkillLvUpRest. A hero with only those flags set, or
		// with all lists empty, gives false.
		for( int i = 0 ; i < ((int)NotifyType_e.Max) ; ++i )
		{
			for( int j = 0 ; j < m_ProtoHeroNotify[Vnum].getState((NotifyType_e)i).Count ; ++j )
			{
				if( i == (int)NotifyType_e.EquipClac)
					continue;
				if( i == (int)NotifyType_e.SkillLv_0)
					continue;
				if( i == (int)NotifyType_e.SkillLvUpRest)
					continue;
				if( m_ProtoHeroNotify[Vnum].getState((NotifyType_e)i)[j] == true )
					return true;					
			}
		}
		return false;
	}
	//파티별
	public bool getHeroPartyEquipNotify(eStageType StageType)
	{
		// Reads only the given stage's party; a HeroId of 0 marks an empty place and is skipped.
		// Returns true at the first EquipUpgrade flag set on any member.
		DicParty partyList = EpicTales.s_Instance.partyDic[(byte)StageType];
		
		for( byte j = 0 ; j < 3 ; ++j )
		{
			if( partyList.partyInfo.ContainsKey(j) == false )
				continue;
			for( int i = 0 ; i < partyList.partyInfo[j].HeroId.Count ; ++i )
			{
				int heroVnum = partyList.partyInfo[j].HeroId[i];
				if( heroVnum == 0 )
					continue;
				ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[heroVnum];
				for(int k = 0 ; k < protoHeroNotify.getState(NotifyType_e.EquipUpgrade).Count ; ++k )
				{
					if( protoHeroNotify.getState(NotifyType_e.EquipUpgrade)[k] == true )
						return true;
				}
			}
		}
		return false;
	}
	//파티별
	public bool getHeroPartySkillNotify(eStageType StageType)
	{		
		// With zero or fewer skill points, this returns false at the first non-empty member,
		// before any flag is read; a party with no members also gives false.
		DicParty partyList = EpicTales.s_Instance.partyDic[(byte)StageType];
		
		for( byte j = 0 ; j < 3 ; ++j )
		{
			if( partyList.partyInfo.ContainsKey(j) == false )
				continue;
			for( int i = 0 ; i < partyList.partyInfo[j].HeroId.Count ; ++i )
			{
				int heroVnum = partyList.partyInfo[j].HeroId[i];
				if( heroVnum == 0 )
					continue;
				
				if( EpicTales.s_Instance.m_iSkillPoint <= 0 )
					return false;
				ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[heroVnum];
				for(int k = 0 ; k < protoHeroNotify.getState(NotifyType_e.SkillLevelUp).Count ; ++k )
				{
					if( protoHeroNotify.getState(NotifyType_e.SkillLevelUp)[k] == true )
						return true;
				}
			}
		}
		return false;
	}
	public bool getHeroAllPartyHeroGradeUpNotify(int HeroVnum)
	{
		// A hero with grade 0 or less never notifies; otherwise any set HeroGradeUp flag gives
		// true. Party membership is not consulted here.
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[HeroVnum];
		for(int k = 0 ; k < protoHeroNotify.getState(NotifyType_e.HeroGradeUp).Count ; ++k )
		{
			if( protoHeroNotify.getState(NotifyType_e.HeroGradeUp)[k] == true )
				return true;
		}
		return false;
	}
	/// <summary>
	/// True only if the hero sits in some party outside key 0 and the six excluded stage types, and
	/// one of its equipment flags is set.
	/// </summary>
	public bool getHeroAllPartyEquipNotify(int HeroVnum) {
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			// These six stage types, like key 0, are left out by every method here that walks all
			// parties.
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[HeroVnum];
					for(int l = 0 ; l < protoHeroNotify.getState(NotifyType_e.EquipGradeUp).Count ; ++l )
					{
						if( protoHeroNotify.getState(NotifyType_e.EquipUpgrade)[l] == true )
							return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True when the hero appears in any counted party; grade 0 or less returns false without
	/// searching.
	/// </summary>
	public bool getHeroAllPartyJoinCheck(int HeroVnum) {
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					return true;
				}
			}
		}
		return false;
	}
	//파티별
	public int getHeroPartyEquipAndSkillVnum(eStageType StageType, HeroDataViewSubMenu_E Kind)
	{
		// Returns the first member of the stage's party that needs attention for the chosen
		// submenu; for Skill with no skill points, that is the first non-empty member. When
		// nothing matches, the result is the last HeroId read, which may be a member with no flag
		// set, or 0 if that place was empty. Any other Kind returns 0.
		DicParty partyList = EpicTales.s_Instance.partyDic[(byte)StageType];
		int vnum = 0;
		if( Kind == HeroDataViewSubMenu_E.Equip)
		{
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int i = 0 ; i < partyList.partyInfo[j].HeroId.Count ; ++i )
				{
					vnum = partyList.partyInfo[j].HeroId[i];
					if( vnum == 0 )
						continue;
					ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[vnum];
					for(int k = 0 ; k < protoHeroNotify.getState(NotifyType_e.EquipUpgrade).Count ; ++k )
					{
						if( protoHeroNotify.getState(NotifyType_e.EquipUpgrade)[k] == true )
							return vnum;
					}
				}
			}
		}
		else if( Kind == HeroDataViewSubMenu_E.Skill )
		{
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int i = 0 ; i < partyList.partyInfo[j].HeroId.Count ; ++i )
				{
					vnum = partyList.partyInfo[j].HeroId[i];
					if( vnum == 0 )
						continue;
					
					if( EpicTales.s_Instance.m_iSkillPoint <= 0 )
						return vnum;
					ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[vnum];
					for(int k = 0 ; k < protoHeroNotify.getState(NotifyType_e.SkillLevelUp).Count ; ++k )
					{
						if( protoHeroNotify.getState(NotifyType_e.SkillLevelUp)[k] == true )
							return vnum;
					}
				}
			}
		}
		return vnum;
	}
	//전투력정렬시만 체크
	public bool getHeroAllPartyLevelUpNotify(int HeroVnum) {
		// True when the hero is in a counted party and its hero level is below the lord level,
		// e.g. hero level 18 with lord level 20.
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					BaseObj baseObj = EpicTales.s_Instance.baseObjDic[HeroVnum];
					if( baseObj.m_iHeroLevel < EpicTales.s_Instance.m_iLordLevel)
						return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Reads the SkillLevelUp flags through the notify data held by EpicTales, keyed by the hero's
	/// m_iVnum, rather than through this object's field directly.
	/// </summary>
	public bool getHeroAllPartySkillNotify(int HeroVnum) {
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					BaseObj baseObj = EpicTales.s_Instance.baseObjDic[HeroVnum];
					
					List<bool> lSkillLevelUpList = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(baseObj.m_iVnum).getState(NotifyType_e.SkillLevelUp);
					for(int l = 0; l < lSkillLevelUpList.Count; ++l)
					{
						if(lSkillLevelUpList[l])
							return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True when the hero is in a counted party and its training value is below its hero level,
	/// e.g. training 4 at level 6.
	/// </summary>
	public bool getHeroAllPartyTrainingNotify(int HeroVnum) {
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
			    keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					BaseObj baseObj = EpicTales.s_Instance.baseObjDic[HeroVnum];
					if( baseObj.m_iTraining < baseObj.m_iHeroLevel)
						return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True when the hero is in a counted party and either has no soul stone entry at all or lacks
	/// a stone in any of slots 1 to 4; the vnum is cast to short for that lookup.
	/// </summary>
	public bool getHeroAllPartySoulStoneSlotNotify(int HeroVnum) {
		if( EpicTales.s_Instance.baseObjDic[HeroVnum].m_iGrade <= 0 )
			return false;
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i)
		{
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					if(HeroVnum != partyList.partyInfo[j].HeroId[k])
						continue;
					if( HeroVnum == 0 )
						continue;
					
					
					BaseObj baseObj = EpicTales.s_Instance.baseObjDic[HeroVnum];
					if( EpicTales.s_Instance.equipedSoulStone.ContainsKey((short)baseObj.m_iVnum) == false )
						return true;
					for(int l = 0; l < 4 ; ++l)
					{
						if( EpicTales.s_Instance.equipedSoulStone[(short)baseObj.m_iVnum].ContainsKey(l+1) == false )
							return true;
					}
				}
			}
		}
		return false;
	}
	//노트픽에서 호출
	public bool getHeroPartyNotify(){
		// True as soon as any member of a counted party passes getHeroAllNotify; a hero who sits
		// in several parties is checked once per party.
		List<byte> keys = new List<byte>(EpicTales.s_Instance.partyDic.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			if(keys[i] == 0)
				continue;
			if (keys[i] == (byte)eStageType.RaidDelta ||
				keys[i] == (byte)eStageType.WeeklyDungeon || 
				keys[i] == (byte)eStageType.InfinityK ||
				keys[i] == (byte)eStageType.WeeklyWind ||
				keys[i] == (byte)eStageType.WeeklyFire ||
				keys[i] == (byte)eStageType.WeeklyWater)
				continue;
			DicParty partyList = EpicTales.s_Instance.partyDic[keys[i]];
			for( byte j = 0 ; j < 3 ; ++j )
			{
				if( partyList.partyInfo.ContainsKey(j) == false )
					continue;
				for( int k = 0 ; k < partyList.partyInfo[j].HeroId.Count ; ++k )
				{
					int heroVnum = partyList.partyInfo[j].HeroId[k];
					if( heroVnum == 0 )
						continue;
					if( getHeroAllNotify(heroVnum) ) 
						return true;
				}
			}
		}
		return false;
	}
	//View타입에 따른 치노트픽 체크
	//영웅탭에서 호출
	public bool getHeroTabNotify(HeroPlaceHeroSelectCell_E sort){
		// Have counts heroes with grade above 0. Avatar counts only heroes with grade 0 or less
		// that hold at least one soul stone. Any other sort returns false at the first key, and an
		// empty hero table gives false.
		List<int> keys = new List<int>(EpicTales.s_Instance.baseObjDic.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			if(sort == HeroPlaceHeroSelectCell_E.Have) {
				if(EpicTales.s_Instance.baseObjDic[keys[i]].m_iGrade <= 0)
					continue;
			}
			else if( sort == HeroPlaceHeroSelectCell_E.Avatar ) {
				if( EpicTales.s_Instance.baseObjDic[keys[i]].m_iGrade <= 0 && EpicTales.s_Instance.baseObjDic[keys[i]].m_iSoulStone <= 0 )
					continue;
				if( EpicTales.s_Instance.baseObjDic[keys[i]].m_iGrade > 0 )
					continue;
			}
			else
				return false;
			if( getHeroAllNotify(keys[i]) ) 
				return true;
		}
		return false;
	}

	//노트픽 캔버스에서 모든 영웅 노트픽 체크
	public bool getAllHeroNotifyCheck() {
		// Covers every cached hero, not only party members, and skips only EquipClac, so SkillLv_0
		// and SkillLvUpRest flags count here though getHeroAllNotify ignores them.
		List<int> keys = new List<int>(m_ProtoHeroNotify.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			ProtoHeroNotify protoHeroNotify = m_ProtoHeroNotify[keys[i]];
			for( int j = 0 ; j < ((int)NotifyType_e.Max) ; ++j )
			{
				for( int k = 0 ; k < protoHeroNotify.getState((NotifyType_e)j).Count ; ++k )
				{
					if( j == (int)NotifyType_e.EquipClac)
						continue;
					if( protoHeroNotify.getState((NotifyType_e)j)[k] == true )
						return true;
				}
			}
		}
		return false;
	}
	//업적
	public bool getAchievementNotifyCheck(){
		// Each entry is looked up again by its own Vnum, so that Vnum must also be a key. True
		// when iValue divided by GiveValue exceeds iRewardStep, e.g. 30 / 10 = 3 against step 2.
		List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			int Vnum = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[keys[i]].Vnum;
			AchievementElement achievement = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[Vnum];
			if(achievement.iValue / achievement.GiveValue > achievement.iRewardStep)
				return true;
		}
		return false;
	}
	//많은 수에서 체크
	public void CheckMaterialComposeNotify () {
		// Without proto data this returns before clearing, so getMakeMaterialCount keeps serving
		// the previous counts.
		if ( EpicTales.s_Instance.m_protoDataMgr == null)
			return;
		m_MaterialComposeDic.Clear ();
		
		List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.itemElementDic.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic [keys [i]];
			if (itemElement.ItemType == eItemType.EquipUpgradeMaterial) {
				// For each upgrade material, the craftable count is the smallest of owned divided
				// by required across its recipe, using integer division. For example, A needs 2
				// with 7 owned, giving 3, and B needs 5 with 11 owned, giving 2, so the count is
				// 2. A missing ingredient or an empty recipe gives 0.
				int[] x = new int[itemElement.itemMakeInfoList.Count];
				int min = 0;
				for (int j = 0; j < itemElement.itemMakeInfoList.Count; j++) {
					int matVnum = itemElement.itemMakeInfoList [j].materialID;
					int matQuan = itemElement.itemMakeInfoList [j].quantity;
					if (!EpicTales.s_Instance.itemInven.ContainsKey (matVnum))
						x [j] = 0;
					else {
						x [j] = EpicTales.s_Instance.itemInven [matVnum].Count / matQuan;
						// min is seeded from the first ingredient only when it is owned; otherwise
						// it stays 0, and every later comparison keeps it at 0.
						if (j == 0)
							min = x [j];
					}
					if (min >= x [j])
						min = x [j];
				}
				if (!m_MaterialComposeDic.ContainsKey(keys[i]))
					m_MaterialComposeDic.Add (keys [i], min);
			}
		}
	}
	/// <summary>
	/// Vnums that are not upgrade materials, or were not computed, read as 0.
	/// </summary>
	public int getMakeMaterialCount(int vnum) {
		if(m_MaterialComposeDic.ContainsKey(vnum))
			return m_MaterialComposeDic[vnum];
		return 0;
	}
	public void CheckBuyItem () {
		// The flag is reset first, so it drops once no BuyItem item is left; any one such item
		// sets it.
		mb_HaveBuyItem = false;
		
		List<int> keys = new List<int>(EpicTales.s_Instance.itemInven.Keys);
		for (int i = 0; i < keys.Count; ++i) {
			ProtoItem targetItem = EpicTales.s_Instance.itemInven [keys [i]];
			if (targetItem.itemElement.ItemType == eItemType.BuyItem) {
				mb_HaveBuyItem = true;
				break;
			}
		}
	}
	public bool getHaveBuyItem () {
		return mb_HaveBuyItem;
	}
	public bool getNewSoulStone () {
		return mb_GetSoulStone;
	}
	public void setSoulStoneNotify ( bool st ) {
		mb_GetSoulStone = st;
	}
	public bool isGetMaterial ( int ItemVnum) {
		// Only items without a recipe can return true. For each source, the dungeon or adventure
		// key is the first four characters of TargetStage's text, e.g. 10230 gives 1023. Text
		// shorter than four characters makes the indexing throw.
		ItemElement targetItem = EpicTales.s_Instance.m_protoDataMgr.itemElementDic [ItemVnum];
		if(targetItem.itemMakeInfoList.Count <= 0)
		{
			for( int n = 0 ; n < targetItem.itemGetInfoList.Count ; ++n )
			{
				string	Vnum	=	"";
				for( int j = 0 ; j < 4 ; ++j )
				{
					Vnum	+=	targetItem.itemGetInfoList[n].TargetStage.ToString()[j];
				}
				
				int	Target	=	int.Parse(Vnum);
				
				switch( targetItem.itemGetInfoList[n].StageType )
				{
				// A dungeon source counts when the lord level meets the stage's required level,
				// the dungeon count for its map is above 0, and the dungeon is open in the current
				// week interval.
				case eStageType.Dungeon:
					DungeonElement dungeonElement	=	EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[Target];
					StageElement stageElement	=	dungeonElement.GetStageElement( targetItem.itemGetInfoList[n].TargetStage);
					int cnt	=	EpicTales.s_Instance.GetDungeonCnt( dungeonElement.MapNum );
					if( stageElement.RequireLv <= EpicTales.s_Instance.m_iLordLevel && cnt > 0 && dungeonElement.OpenDay[(int)EpicTales.s_Instance.m_IntervalWeek]){// 입장 조건 만족하는지
						return true;
					}
					break;
				// An adventure source counts while its stage is uncleared; stage types other than
				// these two are passed over.
				case eStageType.Adventure:
					AdventureElement adventureElement	=	EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[Target];
					stageElement	=	adventureElement.GetStageElement(targetItem.itemGetInfoList[n].TargetStage);
					if( EpicTales.s_Instance.GetAdventureClear(Target, stageElement.StageNum) == eAdventureClearType.NONE )
					{
						return true;
					}
					break;
				}
			}
		}
		return false;
	}
	public bool isGetStageMaterial(int ItemVnum, int NeedCount) {
		// Returns false once the owned count reaches NeedCount. Otherwise it looks for a missing
		// ingredient, followed down the recipe up to three levels, that is recipe-less and that
		// isGetMaterial says can still be obtained.
		ItemElement targetItem	=	EpicTales.s_Instance.m_protoDataMgr.itemElementDic [ItemVnum];
		int HaveCount	=	0;
		if( EpicTales.s_Instance.itemInven.ContainsKey(ItemVnum) )
			HaveCount	=	EpicTales.s_Instance.itemInven[ItemVnum].Count;
		if( NeedCount <= HaveCount)
			return false;
		
		// With no recipe, the item itself is the source; its owned count is read again under
		// ItemId and compared with NeedCount.
		if(targetItem.itemMakeInfoList.Count <= 0)
		{
			int itemKey	=	targetItem.ItemId;
			int HaveAmount	=	NeedCount;
			int curAmount	=	0;
			if( EpicTales.s_Instance.itemInven.ContainsKey(itemKey) )
			{
				curAmount = EpicTales.s_Instance.itemInven[itemKey].Count;
			}
			if(HaveAmount > curAmount)
			{
				if(isGetMaterial(targetItem.ItemId))
					return true;
			}
		}
		else
		{
			for (int a = 0; a < targetItem.itemMakeInfoList.Count; a++)
			{
				int itemKey	=	targetItem.itemMakeInfoList [a].materialID;
				
				int needItemCount	=	targetItem.itemMakeInfoList[a].quantity; 
				int curAmount = 0;
				
				if(EpicTales.s_Instance.itemInven.ContainsKey (itemKey))
				{
					curAmount = EpicTales.s_Instance.itemInven[itemKey].Count;
				}
				
				// Shortfalls compare one recipe's quantity with the owned count, without scaling
				// by NeedCount; ingredients that are already covered are skipped.
				if(needItemCount > curAmount)
				{
					ItemElement targetItem1 = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemKey];//행랑아범의 손수건
					if(targetItem1.itemMakeInfoList.Count <= 0)
					{
						if (isGetMaterial (targetItem1.ItemId))
							return true;
					}
					else
					{
						for (int b = 0; b < targetItem1.itemMakeInfoList.Count; b++)
						{
							int itemKey1	=	targetItem1.itemMakeInfoList [b].materialID;
							int needItemCount1	=	targetItem1.itemMakeInfoList[b].quantity; 
							int curAmount1 = 0;

							if(EpicTales.s_Instance.itemInven.ContainsKey (itemKey1))
							{
								curAmount1 = EpicTales.s_Instance.itemInven[itemKey1].Count;
							}
							if(needItemCount1 > curAmount1)
							{
								ItemElement targetItem2 = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemKey1];//행랑아범의 손수건
								if(targetItem2.itemMakeInfoList.Count <= 0)
								{
									if (isGetMaterial (targetItem2.ItemId))
										return true;
								}
								else
								{
									for (int k = 0; k < targetItem2.itemMakeInfoList.Count; k++)
									{
										int itemKey2	=	targetItem2.itemMakeInfoList [k].materialID;
										int needItemCount2	=	targetItem2.itemMakeInfoList[k].quantity; 
										int curAmount2 = 0;
										
										if(EpicTales.s_Instance.itemInven.ContainsKey (itemKey2))
										{
											curAmount2 = EpicTales.s_Instance.itemInven[itemKey2].Count;
										}
										if(needItemCount2 > curAmount2)
										{
											ItemElement targetItem3 = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemKey2];//행랑아범의 손수건
											// At the third level only recipe-less ingredients are
											// checked; a craftable ingredient this deep is not
											// followed further.
											if(targetItem3.itemMakeInfoList.Count <= 0)
											{
												if (	isGetMaterial (targetItem3.ItemId))
													return true;
											}
										}
										else
											continue;
									}
								}
							}
							else
								continue;
						}
					}
				}
				else
					continue;
			}
		}
		return false;
	}
}
