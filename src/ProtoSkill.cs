/*
 * Holds one skill's table data for a character and chooses which characters that skill, or a basic
 * attack, will hit. The constructor runs SetInitSkill, which copies a row from the proto data
 * manager's skill table. When no row applies, it turns the object into an already learned basic
 * ATTACK. SetSkillInfo must then bind the owning CharObj before any targeting, because
 * GetHitPlayer reads m_charObj throughout. SetSkillInfo also decides whether the skill counts as
 * learned and fills skillinfo from skillData scaled by m_iLevel. GetHitPlayer filters the ally and
 * enemy lists, picks targets by m_iTargetType, and leaves the result in objList and the aim point
 * in targetPos and targetHeadPos.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ProtoSkill : object
{

		/// <summary>
		/// Index of this skill inside the character's skillElement list, and also the key into
		/// skillLevelElementDic. A value of -1 means no table skill, which is the basic attack.
		/// SetSkillInfo and SetInfoValue both treat -1 specially.
		/// </summary>
		public int m_iVnum = 0;
		/// <summary>
		/// Level fed into every growth formula initData + growData * (m_iLevel - 1). At level 1
		/// only initData counts. For example, initData 100, growData 10 and level 3 give 120.
		/// </summary>
		public int m_iLevel = 1;
	public bool m_bSkillUsed;
	public string m_skillIcon = "None";
	/// <summary>
	/// Starts as ACTIVE, but SetInitSkill always overwrites it, either from the table row or with
	/// ATTACK.
	/// </summary>
	public eSkillType m_eSkillType = eSkillType.ACTIVE;
	public eTargetKind m_eTargetKind;
	public eMaximizationType m_eMaximizationType;
	public string m_sSkillName = "skill";
	/// <summary>
	/// Both per-level lists are assigned from skillLevelElementDic by reference. Changing their
	/// contents changes the shared table entry.
	/// </summary>
	public List<int> m_arrSkillReqLevel = new List<int>();
	public List<int> m_arrSkillGold = new List<int>();
	public int m_iSkillNameID;
	public int m_iSkillDescriptID;
	public int m_iSkillValueDescID;
	/// <summary>
	/// Default of 10 is replaced by the table cooldown. Owner vnums 15036 and 14027 set it to 9999
	/// for their AUTO2 skill.
	/// </summary>
	public float m_fSkillCooltime = 10f;
	/// <summary>
	/// Owner of the skill. It is set only by SetSkillInfo, and GetHitPlayer dereferences it on its
	/// first checks, so it must be set before any targeting call.
	/// </summary>
	public CharObj m_charObj;
	/// <summary>
	/// Chooses the branch of GetHitPlayer's non-attack path, and it feeds isTargetAlly.
	/// </summary>
	public int m_iTargetType = 0;
	/// <summary>
	/// Zero means "use the owner's AttackDistance". GetHitPlayer writes that value back into this
	/// field the first time it runs a non-attack search, so the substitution is permanent.
	/// </summary>
	public float m_fTargetRange = 0f;
	public float m_fSplashRange = 0f;
	public float m_fBulletRange = 0f;
	/// <summary>
	/// When a line width is set and this is 0, GetHitPlayer stores 100 here before measuring the
	/// rectangle.
	/// </summary>
	public float m_fLineRange = 0f;
	public float m_fLineWidth = 0f;
	public float m_fLineAngle = 0f;
	/// <summary>
	/// Only read as a duration: owner vnums 15015, 13023 and 12012 copy it into skillinfo.time for
	/// AUTO1.
	/// </summary>
	public float m_fDamageDiv = 0f;

	public EventEffectPlayer effectPlayer;
	/// <summary>
	/// Animation chosen from the skill type in SetInitSkill. The basic attack uses
	/// AnimState.attack.
	/// </summary>
	public AnimState aniState = AnimState.none;

	/// <summary>
	/// Rows of initData and growData. SetInitSkill replaces this list with the table row's own list
	/// instance. Row indexes 0 to 3 are read by SetSkillInfo and SetInfoValue.
	/// </summary>
	public List<SkillInitData> skillData = new List<SkillInitData>();
	/// <summary>
	/// Values derived per level. SetSkillInfo discards this instance and creates a new one on each
	/// call.
	/// </summary>
	public ProtoSkillInfo skillinfo = new ProtoSkillInfo();


		/// <summary>
		/// Cached in SetInitSkill so later lookups avoid going through EpicTales each time.
		/// </summary>
		ProtoDataMgr m_ProtoDataMgr;

		/// <summary>
		/// iCharVnum selects the character's skill table, and Vnum selects the skill inside it. The
		/// table read happens here, but the owner is bound later by SetSkillInfo.
		/// </summary>
		public ProtoSkill (int iCharVnum, int Vnum)
		{
				m_iVnum = Vnum;
				SetInitSkill (iCharVnum);
		}

	/// <summary>
	/// Raw learned flag, read through learnSkill. The setter writes it directly with no checks.
	/// </summary>
	public bool _learnSkill=false;
	public bool learnSkill
	{
		get
		{
			// When BlockLearnSkill is on, every skill type except FINAL reports false whatever the
			// stored flag says. The single & evaluates both sides, but the result is the same as a
			// logical and.
			if (EpicTales.s_Instance.BlockLearnSkill & m_eSkillType != eSkillType.FINAL)
				return false;
			
			return _learnSkill;
		}
		set{ _learnSkill = value; 
		}
	}

	

	/// <summary>
	/// True for target types 9, 5, 24, 7, 12, 20, 30 and 26. Each of these picks its targets from
	/// targetInList, the owner's side, in GetHitPlayer.
	/// </summary>
	public bool isTargetAlly
	{
		get
		{
			
			if(m_iTargetType == 9 || m_iTargetType == 5 || m_iTargetType == 24 || m_iTargetType == 7 || m_iTargetType == 12 || m_iTargetType == 20 ||
				m_iTargetType == 30 || m_iTargetType == 26){
				return true;
			}
			return false;
		}
	}


		public void SetInitSkill (int iCharVnum)
		{

				// Stored before the stage check because the rest of the method reads tables
				// through this reference.
				m_ProtoDataMgr = EpicTales.s_Instance.m_protoDataMgr;

		// In Abyss and BossRaid stages the passed character vnum is discarded. The skill table key
		// comes from the stage element at the current map and stage index, so every skill built
		// during such a stage reads that table whatever character it belongs to.
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss){
			iCharVnum = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].abyssSkillID;
		}
		else if(EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
		{
			iCharVnum = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].abyssSkillID;
		}
		
				// A negative index or a missing character table both fall through to the
				// basic-attack branch.
				if (m_iVnum > -1 && m_ProtoDataMgr.skillTableElementDic.ContainsKey (iCharVnum)) {
					
						// m_iVnum must be a valid index into this character's skillElement.
						// Nothing here checks the upper bound.
						SkillElement element = m_ProtoDataMgr.skillTableElementDic [iCharVnum].skillElement [m_iVnum];

						m_sSkillName = element.skillName;
						m_bSkillUsed = element.bUsed;
						m_eTargetKind = (eTargetKind)element.targetKind;
						m_eSkillType = (eSkillType)element.skillType;
						m_iSkillNameID = element.skillNameID;
						m_iSkillDescriptID = element.skillDescriptID;
						m_iSkillValueDescID = element.skillValueDescID;
						m_fSkillCooltime = element.skillCoolTime;

						// 스킬 기본 정보
						m_skillIcon = element.skillIcon;
						m_iTargetType = element.targetType;
						m_fTargetRange = element.targetRange;
						m_fSplashRange = element.splashRange;
						m_fBulletRange = element.bulletRange;
						m_fLineRange = element.lineRange;
						m_fLineWidth = element.lineWidth;
						m_fLineAngle = element.lineAngle;

						m_fDamageDiv = element.damageDiv;

						// The table's list instance is shared here, not copied.
						skillData = element.skillData;

						// Maps the skill type to its animation. Passive and party types get
						// AnimState.none, so they play no animation, and any type not listed keeps
						// the default none.
						if(m_eSkillType == eSkillType.FINAL){
							aniState = AnimState.skill_final;
						}
						else if(m_eSkillType == eSkillType.ACTIVE){
							aniState = AnimState.skill_active;
						}
						else if(m_eSkillType == eSkillType.PASSIVE){
							aniState = AnimState.none;
						}
						else if(m_eSkillType == eSkillType.PASSIVE2){
							aniState = AnimState.none;
						}
						else if(m_eSkillType == eSkillType.PASSIVE3){
							aniState = AnimState.none;
						}
						else if(m_eSkillType == eSkillType.PARTY){
							aniState = AnimState.none;
						}
						else if(m_eSkillType == eSkillType.PARTY2){
							aniState = AnimState.none;
						}
						else if(m_eSkillType == eSkillType.AUTO1){
							aniState = AnimState.skill_auto1;
						}
						else if(m_eSkillType == eSkillType.AUTO2){
							aniState = AnimState.skill_auto2;
						}
						else if(m_eSkillType == eSkillType.AUTO3){
							aniState = AnimState.skill_auto3;
						}

					// Level requirements and gold are keyed by m_iVnum alone, not by character, so
					// every character's skill at the same index reads the same entry.
					m_arrSkillReqLevel = m_ProtoDataMgr.skillLevelElementDic[m_iVnum].skillReqLevel;
					m_arrSkillGold = m_ProtoDataMgr.skillLevelElementDic[m_iVnum].skillGold;
				} else {
						// Basic attack: marked learned, type ATTACK, attack animation. Every range
						// field keeps its default of 0, so the attack path of GetHitPlayer reads
						// the owner's baseObj values instead.
						learnSkill = true;
						m_eSkillType = eSkillType.ATTACK;
						aniState = AnimState.attack;

		}
	}

	/// <summary>
	/// Result list reused on every call and returned by reference. The next GetHitPlayer call
	/// clears or replaces it, so a caller that keeps results must copy them.
	/// </summary>
	public List<CharObj> objList = new List<CharObj>();
	/// <summary>
	/// Aim point for the skill. GetHitPlayer resets it to zero and treats zero as "not set" at the
	/// end of the search.
	/// </summary>
	public Vector3 targetPos = Vector3.zero;
	public Vector3 targetHeadPos = Vector3.zero;

	/// <summary>
	/// Builds two candidate lists and then selects targets. targetInList is the owner's own side
	/// and helpList holds the hittable opponents. Attacks use the owner's baseObj target type and
	/// splash range, while skills use this object's fields. Each branch adds targets to objList and
	/// usually records an aim point through SetTargetPos.
	/// </summary>
	public List<CharObj> GetHitPlayer(CharObj target, List<CharObj> ally, List<CharObj> enemy)
	{
		objList.Clear();
		targetPos = Vector3.zero;

		List<CharObj> targetInList = null;
		List<CharObj> helpList = null;
		
		// When the owner is captivated and basic-attacking, the sides swap. Enemies become the
		// "own side" list, and allies minus the owner become the hit candidates.
		if(m_charObj.isCaptivate && m_eSkillType == eSkillType.ATTACK)
		{
			targetInList = new List<CharObj>(enemy);
			helpList = new List<CharObj>(ally);
			helpList.Remove(m_charObj);
		}
		else {
			// Copied so that the removals below never alter the caller's ally list. In this case
			// helpList starts empty and is filled from enemy in the next loop.
			targetInList = new List<CharObj>(ally);
			helpList = new List<CharObj>();
		}
		
		// Removes entries while walking forward. The i-- makes the loop re-check the slot that the
		// next element shifted into. For [dead A, B]: A is removed at i = 0, i becomes -1, the
		// loop moves back to 0 and checks B.
		for(int i = 0; i< targetInList.Count; i++){
			CharObj searchTarget = targetInList[i];
			
			if(searchTarget.IsDead()){
				targetInList.Remove(searchTarget);
				i--;
			}
			else if( searchTarget.m_iVnum == 1204 || searchTarget.m_iVnum == 1106 || searchTarget.m_iVnum == 1107 || searchTarget.m_iVnum == 1119|| searchTarget.m_iVnum == 1120|| searchTarget.m_iVnum == 1121  ){
				targetInList.Remove(searchTarget);
				i--;
			}
			else if(searchTarget.yuiHide || searchTarget.invincible){
				targetInList.Remove(searchTarget);
				i--;
			}
		}
		
		// Enemies pass the same exclusions plus an on-screen test before they join helpList.
		for(int i = 0; i< enemy.Count; i++){
			CharObj searchTarget = enemy[i];
			if(searchTarget.IsDead() || searchTarget == null){
				continue;
			}
			
			else if(searchTarget.m_iVnum == 1204 || searchTarget.m_iVnum == 1106 || searchTarget.m_iVnum == 1107 || searchTarget.m_iVnum == 1119 || searchTarget.m_iVnum == 1120 || searchTarget.m_iVnum == 1121 ){
				continue;
			}
			else if(searchTarget.yuiHide || searchTarget.invincible){
				continue;
			}

			// In captivated attack mode the enemies already sit in targetInList, and helpList
			// holds allies, so no enemy is added here.
			if(m_charObj.isCaptivate && m_eSkillType == eSkillType.ATTACK)
				continue;
			
			// Only the x axis is compared with the main camera. With the camera at x 0, an enemy
			// at x 11 gives 11 ≥ 10.5 and is skipped, while one at x 10 is kept. Abyss boss
			// owners, dummy monsters and abyss boss targets bypass this test.
			float distance = BattleMgr.s_Instance.cameraMainTrans.position.x - searchTarget.transform.position.x;
			if(m_charObj.bAbyssBoss == false && Mathf.Abs(distance) >= 10.5f && searchTarget.bDummyMon == false && searchTarget.bAbyssBoss == false){
				continue;
			}
			
			helpList.Add(searchTarget);
		}


		// A dead mark target is cleared first, so it can never be chosen below.
		if(m_charObj.m_MarkTarget != null && m_charObj.m_MarkTarget.IsDead()){
			m_charObj.m_MarkTarget = null;
		}

		// Basic attack path: targeting is driven by the owner's baseObj target type and splash
		// range, not by this object's fields.
		if(m_eSkillType == eSkillType.ATTACK)
		{
			// A live mark target takes priority over any search, except for owners with the two
			// listed vnums.
			if(m_charObj.m_MarkTarget != null && m_charObj.m_iVnum != 1106 && m_charObj.m_iVnum != 1107)
			{
				objList.Add(m_charObj.m_MarkTarget);
			}
			else if(m_charObj.bAbyssBoss)
			{
				// Abyss boss owners take whatever target their own selection returns. If it
				// returns nothing, objList stays empty.
				if(m_charObj.GetAbyssAttackTarget() != null)
				{
					objList.Add(m_charObj.GetAbyssAttackTarget());
					SetTargetPos(m_charObj.GetAbyssAttackTarget());
				}
			}
			else if(m_charObj.baseObj.m_iTargetType == 0)
			{
				CharObj searchTarget = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_charObj.AttackDistance) {
						continue;
					} else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
				
				// Adds every other candidate that GetRangeContains returns for the splash radius
				// around the first target. The primary is skipped so it is not listed twice.
				if (objList.Count > 0 && m_charObj.baseObj.m_fSplashRange > 0){
					List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_charObj.baseObj.m_fSplashRange, objList[0], helpList);
					
					for (int v = 0; v < otherTargetInRange.Count; v++) {
						
						if(objList[0] == otherTargetInRange[v])
							continue;
						objList.Add(otherTargetInRange[v]);
					}
				}
			}
			else if(m_charObj.baseObj.m_iTargetType == 3)
			{
				// Draws candidates at random without replacement from a copy. Each out-of-range
				// draw is removed, so the loop ends after at most Count draws.
				if(helpList.Count > 0)
				{
					List<CharObj> copyHelpList = new List<CharObj> (helpList);
					
					CharObj searchTarget = null;
					
					while (copyHelpList.Count > 0) {
						int randomNum = Random.Range(0, copyHelpList.Count);
						
						searchTarget = copyHelpList[randomNum];
						
						float nowDist = Vector3.Distance(m_charObj.transform.position, searchTarget.transform.position);
						if (nowDist <= m_charObj.AttackDistance) {
							objList.Add(searchTarget);
							
							SetTargetPos(searchTarget);
							break;
						}
						
						copyHelpList.Remove(searchTarget);
					}
					
					// No candidate was within AttackDistance, so a random candidate is taken
					// regardless of distance.
					if(objList.Count == 0){
						int randomNum= Random.Range(0, helpList.Count);
						searchTarget = helpList[randomNum];
						objList.Add(searchTarget);
						SetTargetPos(searchTarget);
					}
					
					if (objList.Count > 0 && m_charObj.baseObj.m_fSplashRange > 0){
						List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_charObj.baseObj.m_fSplashRange, searchTarget, helpList);
						for (int v = 0; v < otherTargetInRange.Count; v++) {
							if(searchTarget == otherTargetInRange[v])
								continue;
							objList.Add(otherTargetInRange[v]);
						}
					}
				}
			}
		}
		else {
			
			// A zero target range is replaced by AttackDistance and stored, so later calls keep
			// that value.
			if(m_fTargetRange == 0)
				m_fTargetRange = m_charObj.AttackDistance;
			
			// 기본 타겟으로 잡힌 타겟의 좌표를 체크함
			if(m_iTargetType == 0){
				CharObj searchTarget = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					} else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
				
				if (objList.Count > 0 && m_fSplashRange > 0){
					List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, objList[0], helpList);
					
					for (int v = 0; v < otherTargetInRange.Count; v++) {
						
						if(objList[0] == otherTargetInRange[v])
							continue;
						objList.Add(otherTargetInRange[v]);
					}
				}else if (objList.Count > 0 && m_fLineWidth > 0){
					
					// A line with width but no length is treated as 100 long, and the field keeps
					// that value.
					if(m_fLineWidth > 0 && m_fLineRange == 0){
						m_fLineRange = 100f;
					}
					List<CharObj> otherTargetInRange = RangeUtility.GetRectContains <CharObj>(m_fLineWidth, m_fLineRange, objList[0], helpList, true);
					
					for (int v = 0; v < otherTargetInRange.Count; v++) {
						
						if(objList[0] == otherTargetInRange[v])
							continue;
						objList.Add(otherTargetInRange[v]);
					}
				}else if (objList.Count > 0 && m_fLineAngle > 0){
					List<CharObj> otherTargetInRange = RangeUtility.GetSectorContains <CharObj>(m_fLineRange, m_fLineAngle, objList[0], helpList, true);
					
					for (int v = 0; v < otherTargetInRange.Count; v++) {
						
						if(objList[0] == otherTargetInRange[v])
							continue;
						objList.Add(otherTargetInRange[v]);
					}
				}
				
			}
			// 전체 공격범위
			else if(m_iTargetType == 2){
				objList = helpList;
			}
			else if(m_iTargetType == 3){
				
				// Same random in-range pick as the attack version, but bounded by m_fTargetRange.
				// Splash is measured around the chosen target.
				if(helpList.Count > 0){
					List<CharObj> copyHelpList = new List<CharObj> (helpList);
					
					CharObj searchTarget = null;
					
					while (copyHelpList.Count > 0) {
						int randomNum = Random.Range(0, copyHelpList.Count);
						
						searchTarget = copyHelpList[randomNum];
						
						float nowDist = Vector3.Distance(m_charObj.transform.position, searchTarget.transform.position);
						if (nowDist <= m_fTargetRange) {
							objList.Add(searchTarget);
							
							SetTargetPos(searchTarget);
							break;
						}
						
						copyHelpList.Remove(searchTarget);
					}
					
					if(objList.Count == 0){
						int randomNum= Random.Range(0, helpList.Count);
						searchTarget = helpList[randomNum];
						objList.Add(searchTarget);
						SetTargetPos(searchTarget);
					}
					
					if (objList.Count > 0 && m_fSplashRange > 0){
						List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchTarget, helpList);
						for (int v = 0; v < otherTargetInRange.Count; v++) {
							if(searchTarget == otherTargetInRange[v])
								continue;
							objList.Add(otherTargetInRange[v]);
						}
					}
				}
			}
			else if(m_iTargetType == 8){
				
				CharObj searchTarget = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					} else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
				
				// The extra target is chosen among living candidates whose distance to the
				// primary, rounded with Mathf.Round, is at most 3. A distance of 3.4 rounds to 3
				// and qualifies, while 3.6 rounds to 4 and does not.
				if (objList.Count > 0){
					List<CharObj> copyHelpList = new List<CharObj>();
					
					for (int i = 0; i < helpList.Count; i++) {
						float nowDist = Mathf.Round(Vector3.Distance(objList[0].transform.position, helpList[i].transform.position));
						if(helpList[i] != objList[0] && !helpList[i].IsDead() &&  nowDist <= 3){
							copyHelpList.Add(helpList[i]);
						}
					}
					
					// With no close neighbour, the code draws from helpList itself, removing each
					// unusable draw, until it finds a living candidate other than the primary or
					// the list runs out.
					if(copyHelpList.Count == 0){
						while (helpList.Count > 0) {
							int randomNum = Random.Range(0, helpList.Count);
							
							if(helpList[randomNum] != objList[0] && !helpList[randomNum].IsDead()){
								objList.Add(helpList[randomNum]);
								break;
							}
							helpList.Remove(helpList[randomNum]);
						}
					} else {
						int randomNum= Random.Range(0, copyHelpList.Count);
						objList.Add(copyHelpList[randomNum]);
					}
				}
			}
			//자신을 중심으로 원거리 타겟 지정
			else if(m_iTargetType == 26){
				// 타겟 리스트
				List<CharObj> otherTargetInRange = new List<CharObj>();
				CharObj searchTarget1 = null;
				float lastDist = 999;
				
				for (int i = 0; i < targetInList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, targetInList[i].transform.position);
					
					if (m_charObj == targetInList[i])
						continue;
					if(targetInList[i].baseObj.m_eBattleType != eBattleType.Long){
						continue;
					}
					
					if (nowDist > m_fTargetRange) {
						continue;
					}
					else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchTarget1 = targetInList [i];
					}
				}
				
				if(searchTarget1 != null){
					objList.Add(searchTarget1);
				}
				
				if(objList.Count > 0 && m_fSplashRange > 0){
					otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchTarget1, targetInList);
					
					for (int i = 0; i < otherTargetInRange.Count; i++) {
						
						if(objList[0] == otherTargetInRange[i])
							continue;
						objList.Add(otherTargetInRange[i]);
					}
				}
			}
			else if(m_iTargetType == 25){
				
				List<CharObj> otherTargetInRange = new List<CharObj>();
				
				CharObj searchRanger = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					
					if(helpList[i].baseObj.m_eBattleType != eBattleType.Long){
						continue;
					}
					
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					}
					else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchRanger = helpList [i];
					}
				}
				
				if(searchRanger !=null){
					objList.Add(searchRanger);
					// 타겟의 위치정보 저장
					SetTargetPos(searchRanger);
				}
				else if(helpList.Count > 0) {
					searchRanger = helpList [Random.Range(0,helpList.Count)];
					objList.Add(searchRanger);
					// 타겟의 위치정보 저장
					SetTargetPos(searchRanger);
				}
				
				if (objList.Count > 0){
					
					// Splash is measured around the chosen opponent, and null or dead entries are
					// skipped. Rectangle and sector are measured from the owner instead.
					if(m_fSplashRange > 0){
						otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchRanger, helpList);
						
						for (int i = 0; i < otherTargetInRange.Count; i++) {
							if(objList[0] == otherTargetInRange[i])
								continue;
							if(otherTargetInRange[i] == null || otherTargetInRange[i].IsDead())
								continue;
							objList.Add(otherTargetInRange[i]);
						}
					}
					else if(m_fLineWidth > 0){
						
						if(m_fLineRange == 0){
							m_fLineRange = 100f;
						}
						otherTargetInRange = RangeUtility.GetRectContains <CharObj>(m_fLineWidth, m_fLineRange, m_charObj, helpList, false);
					}
					else if (m_fLineAngle > 0){
						otherTargetInRange = RangeUtility.GetSectorContains <CharObj>(m_fLineRange, m_fLineAngle, m_charObj, helpList, false);
					}
					
					// Runs for whichever shape filled otherTargetInRange. It adds every non-null
					// entry other than the primary.
					for (int i = 0; i < otherTargetInRange.Count; i++) {
						
						if(otherTargetInRange[i] != null && otherTargetInRange[i] != searchRanger)
							objList.Add(otherTargetInRange[i]);
					}
				}
			}
			else if(m_iTargetType == 27){
				
				List<CharObj> otherTargetInRange = new List<CharObj>();
				
				CharObj searchRanger = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					}
					else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchRanger = helpList [i];
					}
				}
				
				if(searchRanger !=null){
					if(m_fSplashRange > 0){
						otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchRanger, helpList);
					}
					// skillinfo.val[3], filled by SetInfoValue, gives the number of random draws.
					// Draws use replacement, so with count 3 and pool [A, B] a result such as A,
					// A, B is possible. The primary is added only if it is drawn.
					int count =(int) skillinfo.val[3];
					
					if(count > 0){
						for (; count > 0 && otherTargetInRange.Count > 0; count--) {
							int randomNum = Random.Range(0, otherTargetInRange.Count);
							objList.Add(otherTargetInRange[randomNum]);
						}
					}
				}
			}
			// 원형범위
			else if(m_iTargetType == 1){
				
				List<CharObj> otherTargetInRange = new List<CharObj>();
				
				CharObj searchRanger = null;
				float lastDist = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					}
					else if (nowDist < lastDist) {
						lastDist = nowDist;
						searchRanger = helpList [i];
					}
				}
				
				if(searchRanger !=null){
					objList.Add(searchRanger);
					// 타겟의 위치정보 저장
					SetTargetPos(searchRanger);
				}
				
				if(m_fSplashRange > 0){
					otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, m_charObj, helpList);
				}
				else if(m_fLineWidth > 0){
					
					if(m_fLineRange == 0){
						m_fLineRange = 100f;
					}
					otherTargetInRange = RangeUtility.GetRectContains <CharObj>(m_fLineWidth, m_fLineRange, m_charObj, helpList, false);
				}
				else if (m_fLineAngle > 0){
					otherTargetInRange = RangeUtility.GetSectorContains <CharObj>(m_fLineRange, m_fLineAngle, m_charObj, helpList, false);
				} 
				else {
					objList.Clear();
					otherTargetInRange.Add(m_charObj);
				}
				// The primary is skipped because it was already added first.
				if(otherTargetInRange.Count > 0){
					for (int i = 0; i < otherTargetInRange.Count; i++) {
						
						if(searchRanger == otherTargetInRange[i])
							continue;
						objList.Add(otherTargetInRange[i]);
					}
				}
			}
			// 버프
			else if(m_iTargetType == 5){
				// Own side within the splash radius of the owner, or the whole filtered own side
				// when there is no radius.
				if(m_fSplashRange > 0){
					objList = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, m_charObj, targetInList);
				} else {
					objList = targetInList;
				}
			}
			// 우선벽 + 원거리
			else if(m_iTargetType == 4){
				
				// Adds the nearest and then the farthest opponent within range. With a single
				// candidate in range, the same character is added twice.
				if(helpList.Count > 0){
					CharObj searchTarget = null;
					float minDist = 999;
					
					for (int i = 0; i < helpList.Count; i++) {
						float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
						
						if(nowDist > m_fTargetRange){
							continue;
						}
						
						if (nowDist < minDist) {
							minDist = nowDist;
							searchTarget = helpList[i];
						}
					}
					
					if(searchTarget != null){
						objList.Add(searchTarget);
					}
					
					searchTarget = null;
					// Reset to 0 so the second loop keeps the largest distance.
					minDist = 0;
					
					for (int i = 0; i < helpList.Count; i++) {
						float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
						
						if(nowDist > m_fTargetRange){
							continue;
						}
						
						if (nowDist > minDist) {
							minDist = nowDist;
							searchTarget = helpList[i];
						}
					}
					
					if(searchTarget != null){
						objList.Add(searchTarget);
					}
					
					// Two targets give a ground-level midpoint as the aim. A near target at
					// (2,0,0) and a far one at (8,0,4) give (5,0,2).
					if(objList.Count > 1){
						SetTargetPos(objList[0], objList[1]);
					} else if(objList.Count > 0) {
						SetTargetPos(objList[0]);
					} else {
						DBG.LogError("not found skill targets");
					}
				}
			}
			// 아군 제일 약한놈 공격
			else if(m_iTargetType == 9){
				
				// Lowest Hp/MaxHp on the own side within range. The start of 1 admits anyone at or
				// below full, and <= lets a later entry win ties.
				CharObj searchTarget = null;
				float searchValue = 1;
				
				for (int i = 0; i < targetInList.Count; i++) {
					
					if (Vector3.Distance (m_charObj.transform.position, targetInList[i].transform.position) > m_fTargetRange) {
						continue;
					}
					
					float thisValue = targetInList[i].Hp / targetInList[i].MaxHp;
					
					if (thisValue <= searchValue) {
						searchValue = thisValue;
						searchTarget = targetInList [i];
					}
				}
				
				if(searchTarget != null){
					SetTargetPos(searchTarget);
					objList.Add(searchTarget);
				} else {
					searchTarget = helpList [Random.Range(0,helpList.Count)];
					objList.Add(searchTarget);
					// 타겟의 위치정보 저장
					SetTargetPos(searchTarget);
				}
				
				// The splash around the chosen target is taken from the own side.
				if(m_fSplashRange > 0){
					List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchTarget, targetInList);
					
					for (int i = 0; i < otherTargetInRange.Count; i++) {
						
						if(searchTarget == otherTargetInRange[i])
							continue;
						objList.Add(otherTargetInRange[i]);
					}
				}
			}
			// 적 제일 약한놈 공격
			else if(m_iTargetType == 11){
				
				// Lowest Hp/MaxHp opponent within range. There is no fallback, so objList may stay
				// empty.
				CharObj searchTarget = null;
				float searchValue = 1;
				
				for (int i = 0; i < helpList.Count; i++) {
					
					if (Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position) > m_fTargetRange) {
						continue;
					}
					
					float thisValue = helpList[i].Hp / helpList[i].MaxHp;
					
					if (thisValue <= searchValue) {
						searchValue = thisValue;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
			}
			// 적 마나 제일 높은놈
			else if(m_iTargetType == 10){
				
				// Highest ManaPoint/MaxManaPoint opponent within range. Because of >=, the later
				// entry wins ties.
				CharObj searchTarget = null;
				float searchValue = 0;
				
				for (int i = 0; i < helpList.Count; i++) {
					
					if (Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position) > m_fTargetRange) {
						continue;
					}
					
					float thisValue = helpList[i].ManaPoint / helpList[i].MaxManaPoint;
					
					if (thisValue >= searchValue) {
						searchValue = thisValue;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
			}
			// 아군중 가장 강한놈
			else if(m_iTargetType == 12){
				
				// First target: the own-side member with the highest Hp/MaxHp within range.
				CharObj searchTarget = null;
				float searchValue = 0;
				
				for (int i = 0; i < targetInList.Count; i++) {
					
					if (Vector3.Distance (m_charObj.transform.position, targetInList[i].transform.position) > m_fTargetRange) {
						continue;
					}
					
					float thisValue = targetInList[i].Hp / targetInList[i].MaxHp;
					
					if (thisValue >= searchValue) {
						searchValue = thisValue;
						searchTarget = targetInList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
				}
				
				// Second target: the lowest ratio below full among the rest. objList[0] is read
				// only for in-range members, and any in-range member guarantees the first loop
				// picked someone, so index 0 exists. For A 100%, B 40% and C 70% the result is [A,
				// B].
				searchTarget = null;
				searchValue = 1;
				
				for (int i = 0; i < targetInList.Count; i++) {
					
					if (Vector3.Distance (m_charObj.transform.position, targetInList[i].transform.position) > m_fTargetRange) {
						continue;
					}
					
					if(objList[0] == targetInList[i])
						continue;
					
					float thisValue = targetInList[i].Hp / targetInList[i].MaxHp;
					if(thisValue >= 1)
						continue;
					if (thisValue <= searchValue) {
						searchValue = thisValue;
						searchTarget = targetInList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
					SetTargetPos(searchTarget);
				}
				// Both targets are required, otherwise nothing is returned.
				if(objList.Count < 2)
					objList.Clear();
			}
			else if(m_iTargetType == 13){
				
				// Farthest opponent within range, plus a splash around it. An opponent at distance
				// 0 is never chosen because the comparison is strict.
				if(helpList.Count > 0){
					CharObj hitTarget = null;
					float maxDist = 0;

					for (int i = 0; i < helpList.Count; i++) {
						
						float distance = Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position);
						
						if (distance > m_fTargetRange) {
							continue;
						}

						if (distance > maxDist) {
							maxDist = distance;
							hitTarget = helpList [i];
						}
					}
					
					if(hitTarget != null){
						objList.Add(hitTarget);
						
						SetTargetPos(hitTarget);
						
						if(m_fSplashRange > 0){
							List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, hitTarget, helpList);
							for (int v = 0; v < otherTargetInRange.Count; v++) {
								if(hitTarget == otherTargetInRange[v])
									continue;
								objList.Add(otherTargetInRange[v]);
							}
						}
					}
				}
			}
			// 랜덤으로 8번 타격
			else if(m_iTargetType == 14){
				// FindFarTargetOne returning non-null proves that at least one candidate is in
				// range, so the loop can end. It makes eight random draws with replacement, and
				// out-of-range draws do not count.
				if(helpList.Count > 0 && FindFarTargetOne(helpList) != null){
					CharObj hitTarget = null;
					int countCount= 0;
					while(countCount < 8){
						int randomNum= Random.Range(0, helpList.Count);
						hitTarget = helpList[randomNum];
						
						float distance = Vector3.Distance (m_charObj.transform.position, hitTarget.transform.position);
						
						if (distance > m_fTargetRange) {
							continue;
						}
						
						countCount++;
						objList.Add(hitTarget);
					}
				}
			}
			else if(m_iTargetType == 15){
				// Three picks of the lowest Hp/MaxHp with no range check. Each pick is removed
				// unless it is the last candidate. For [A 0.2, B 0.5] the result is A, B, B.
				if(helpList.Count > 0){
					CharObj hitTarget = null;
					float searchValue = 1;
					for (int j = 0; j < 3; j++)
					{
						searchValue = 1;
						for (int i = 0; i < helpList.Count; i++) {
							float thisValue = helpList[i].Hp / helpList[i].MaxHp;
							
							if (thisValue <= searchValue) {
								searchValue = thisValue;
								hitTarget = helpList [i];
							}
						}
						
						objList.Add(hitTarget);
						
						if(helpList.Count > 1)
							helpList.Remove(hitTarget);
					}
				}
			}
			else if(m_iTargetType == 7){
				
				// Random own-side member within range. Only the fallback pick, taken at any
				// distance, records the aim point.
				if(targetInList.Count > 0){
					List<CharObj> copyHelpList = new List<CharObj> (targetInList);
					
					CharObj searchTarget = null;
					
					while (copyHelpList.Count > 0) {
						int randomNum = Random.Range(0, copyHelpList.Count);
						
						searchTarget = copyHelpList[randomNum];
						
						float nowDist = Vector3.Distance(m_charObj.transform.position, searchTarget.transform.position);
						if (nowDist <= m_fTargetRange) {
							objList.Add(searchTarget);
							break;
						}
						
						copyHelpList.Remove(searchTarget);
					}
					
					if(objList.Count == 0){
						int randomNum= Random.Range(0, targetInList.Count);
						searchTarget = targetInList[randomNum];
						objList.Add(searchTarget);
						SetTargetPos(searchTarget);
					}
				}
			}
			else if(m_iTargetType == 16){
				// Up to three nearest opponents, with no range check. It stops once one candidate
				// is left, so two candidates give [A, B] and targetPos ends on the last one added.
				if(helpList.Count > 0){
					CharObj hitTarget = null;
					float searchValue = 999;
					for (int j = 0; j < 3; j++)
					{
						searchValue = 999;
						for (int i = 0; i < helpList.Count; i++) {
							
							float distance = Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position);
							
							if (distance < searchValue) {
								searchValue = distance;
								hitTarget = helpList [i];
							}
						}
						
						objList.Add(hitTarget);
						SetTargetPos(hitTarget);
						
						if(helpList.Count > 1)
							helpList.Remove(hitTarget);
						else
							break;
					}
				}
			}
			else if(m_iTargetType == 17){

				// Farthest opponent within range. The start of 0 excludes a candidate at distance
				// 0.
				CharObj searchTarget = null;
				float lastDist = 0;
				
				for (int i = 0; i < helpList.Count; i++) {
					float nowDist = Vector3.Distance(m_charObj.transform.position, helpList[i].transform.position);
					
					if (nowDist > m_fTargetRange) {
						continue;
					} else if (nowDist > lastDist) {
						lastDist = nowDist;
						searchTarget = helpList [i];
					}
				}
				
				if(searchTarget != null){
					objList.Add(searchTarget);
				}
				
				if (objList.Count > 0){
					
					// The number of extra targets comes from val[1] of the owner's PASSIVE2 skill.
					ProtoSkill skill = m_charObj.baseObj.GetSkill(eSkillType.PASSIVE2);
					
					int count = (int)skill.skillinfo.val[1];
					
					if(count > 0){
						
						// Extras are drawn without replacement from those within radius 3 of the
						// primary. The loop stops once objList holds more than count entries, so
						// count 2 gives the primary plus two.
						List<CharObj> rangeList = RangeUtility.GetRangeContains <CharObj> (3, objList[0], helpList);
						
						while (rangeList.Count > 0){
							
							int rand = Random.Range(0, rangeList.Count);
							
							if(rangeList[rand] != objList[0] && !rangeList[rand].IsDead()){
								objList.Add(rangeList[rand]);
							}
							rangeList.Remove(rangeList[rand]);
							
							if(objList.Count > count){
								break;
							}
						}
					}
				}
			}
			//적 중 상태이상자
			else if(m_iTargetType == 18){
				
				CharObj searchTarget = null;
				
				List<CharObj> copyList = new List<CharObj> ();
				
				// An opponent qualifies when it has buff data and at least one entry in
				// buffAttrList is an iRemoveAbleBuff with isDebuff false.
				for (int i = 0; i < helpList.Count; i++) {
					searchTarget = helpList[i];
					if(searchTarget.BuffDataList.Count > 0){
						for (int j = 0; j < searchTarget.buffAttrList.Count; j++) {
							if(searchTarget.buffAttrList[j] is iRemoveAbleBuff && searchTarget.buffAttrList[j].isDebuff == false){
								copyList.Add(searchTarget);
								break;
							}
						}
					}
				}
				
				searchTarget = null;

				if(copyList.Count > 0){
					
					// copyList is built from helpList, so whenever it is non-empty helpList is
					// non-empty too. This meets FindNearTargetOne's need for a first element.
					searchTarget = FindNearTargetOne(copyList);
					
					if(searchTarget !=null){
						objList.Add(searchTarget);
						SetTargetPos(searchTarget);
					}
					else {
						
						searchTarget = FindNearTargetOne(helpList);
						if(searchTarget != null){
							objList.Add(searchTarget);
							SetTargetPos(searchTarget);
						}
					}
				}
				else
				{
					objList.Add(FindFarTargetOne(helpList));
				}
				
			}
			//원거리 공격형 타겟
			else if(m_iTargetType == 19){
				// Nearest opponent that is not Short battle type, with no range check.
				CharObj hitTarget = null;
				float searchValue = 999;
				
				for (int i = 0; i < helpList.Count; i++) {
					if(helpList[i].baseObj.m_eBattleType == eBattleType.Short)
						continue;
					float distance = Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position);
					if (distance < searchValue) {
						searchValue = distance;
						hitTarget = helpList [i];
					}
				}
				
				if(hitTarget != null){
					objList.Add(hitTarget);
					SetTargetPos(hitTarget);
				}

				// If no such opponent exists, the nearest opponent of any type is used.
				if(objList.Count == 0){
					
					searchValue = 999;
					
					for (int i = 0; i < helpList.Count; i++) {
						float distance = Vector3.Distance (m_charObj.transform.position, helpList[i].transform.position);
						if (distance < searchValue) {
							searchValue = distance;
							hitTarget = helpList [i];
						}
					}
					
					if(hitTarget != null){
						objList.Add(hitTarget);
						SetTargetPos(hitTarget);
					}
				}
				
				if(m_fSplashRange > 0){
					List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, hitTarget, helpList);
					for (int v = 0; v < otherTargetInRange.Count; v++) {
						if(hitTarget == otherTargetInRange[v])
							continue;
						objList.Add(otherTargetInRange[v]);
					}
				}
			}
			else if(m_iTargetType == 20){
				// Every own-side member whose battle type is not Short.
				for (int i = 0; i < targetInList.Count; i++) {
					if(targetInList[i].baseObj.m_eBattleType == eBattleType.Short){
						continue;
					}
					objList.Add(targetInList[i]);
				}
			}
			// 아군 근거리 공격형
			else if(m_iTargetType == 21){
				
				// Every own-side member whose battle type is Short.
				for (int i = 0; i < targetInList.Count; i++) {
					if(targetInList[i].baseObj.m_eBattleType == eBattleType.Short){
						objList.Add(targetInList[i]);
					}
				}
			}
			//스킬 카운트 횟수 만큼 적대 몬스터 타격
			else if(m_iTargetType == 22){
				
				// skillinfo.val[3] random opponents, drawn with replacement.
				int count =(int) skillinfo.val[3];
				
				if(count > 0){
					for (; count > 0; count--) {
						int randomNum = Random.Range(0, helpList.Count);
						objList.Add(helpList[randomNum]);
					}
				}
			}
			else if(m_iTargetType == 23){
				DBG.Log("Not USE [LONGENEMY] target type");
			}
			else if(m_iTargetType == 24){
				
				// Nearest and farthest own-side members within range. A single in-range member is
				// added twice, and no aim point is recorded.
				if(targetInList.Count > 0){
					
					CharObj hitTarget = null;
					
					float searchValue = 999;
					
					for (int i = 0; i < targetInList.Count; i++) {
						
						float distance = Vector3.Distance (m_charObj.transform.position, targetInList[i].transform.position);
						
						if (distance > m_fTargetRange) {
							continue;
						}
						if (distance < searchValue) {
							searchValue = distance;
							hitTarget = targetInList [i];
						}
					}
					
					if(hitTarget != null){
						objList.Add(hitTarget);
					}
					
					hitTarget = null;
					searchValue = 0;
					
					for (int i = 0; i < targetInList.Count; i++) {
						
						float distance = Vector3.Distance (m_charObj.transform.position, targetInList[i].transform.position);
						
						if (distance > m_fTargetRange) {
							continue;
						}
						if (distance > searchValue) {
							searchValue = distance;
							hitTarget = targetInList [i];
						}
					}
					
					if(hitTarget != null){
						objList.Add(hitTarget);
					}
				}
			}
			else if(m_iTargetType == 28){
				
				List<CharObj> copyAlly = new List<CharObj> ();
				
				for (int i = 0; i < targetInList.Count; i++) {
					if(targetInList[i].baseObj.m_eBattleType == eBattleType.Short)
						copyAlly.Add(targetInList[i]);
				}
				
				// Random own-side Short member. With an empty pool Random.Range(0, 0) returns 0,
				// and 0 < 0 fails, so nothing is added.
				int num = Random.Range(0, copyAlly.Count);
				if(copyAlly.Count > num && copyAlly[num] != null){
					objList.Add(copyAlly[num]);
				}
				
			}
			else if(m_iTargetType == 29){
				
				// Every opponent whose race is Devil.
				for (int i = 0; i < helpList.Count; i++) {
					if(helpList[i].baseObj.m_eHeroRace == eHeroRace.Devil){
						objList.Add(helpList[i]);
					}
				}
			}
			else if(m_iTargetType == 30){
				
				// Random own-side member within range, or any own-side member as a fallback, plus
				// a splash drawn from the own side.
				if(targetInList.Count > 0){
					List<CharObj> copyHelpList = new List<CharObj> (targetInList);
					CharObj searchTarget = null;
					while (copyHelpList.Count > 0) {
						int randomNum = Random.Range(0, copyHelpList.Count);
						searchTarget = copyHelpList[randomNum];
						float nowDist = Vector3.Distance(m_charObj.transform.position, searchTarget.transform.position);
						if (nowDist <= m_fTargetRange) {
							objList.Add(searchTarget);
							SetTargetPos(searchTarget);
							break;
						}
						copyHelpList.Remove(searchTarget);

					}

					if(objList.Count == 0){
						int randomNum= Random.Range(0, targetInList.Count);
						searchTarget = targetInList[randomNum];
						objList.Add(searchTarget);
						SetTargetPos(searchTarget);
					}
					
					if (objList.Count > 0 && m_fSplashRange > 0){
						List<CharObj> otherTargetInRange = RangeUtility.GetRangeContains <CharObj>(m_fSplashRange, searchTarget, targetInList);
						for (int v = 0; v < otherTargetInRange.Count; v++) {
							if(searchTarget == otherTargetInRange[v])
								continue;
							objList.Add(otherTargetInRange[v]);
						}
					}
				}
			}
			else if(m_iTargetType == 31){
				
				// Random Devil opponent. If there are none, any opponent is picked at random.
				List<CharObj> copyHelpList = new List<CharObj> ();
				
				for (int i = 0; i < helpList.Count; i++) {
					if(helpList[i].baseObj.m_eHeroRace == eHeroRace.Devil){
						copyHelpList.Add(helpList[i]);
					}
				}
				if(copyHelpList.Count == 0){
					copyHelpList = new List<CharObj>(helpList);
				}
				if(copyHelpList.Count > 0){
					objList.Add(copyHelpList[Random.Range(0, copyHelpList.Count)]);
					SetTargetPos(objList [0]);
				}
			}
			
			// Still zero means no branch recorded an aim, so the aim becomes AttackDistance ahead
			// of the owner along its forward vector. A target standing exactly at the world origin
			// also ends up here.
			if(targetPos == Vector3.zero)
			{
				targetPos = m_charObj.transform.position + m_charObj.transform.forward * m_charObj.AttackDistance;
			}
		
			
			
		}
		
		return objList;
	}
	/// <summary>
	/// Aims at the target's body position, and at its head bone for targetHeadPos.
	/// </summary>
	void SetTargetPos(CharObj singleTarget)
	{
		targetPos = singleTarget.transform.position;
		targetHeadPos = singleTarget.headBone.position;
	}
	
	/// <summary>
	/// Aims between two targets on the ground. x and z are averaged, y is forced to 0, and the head
	/// position is the same point.
	/// </summary>
	void SetTargetPos(CharObj naerTarget, CharObj farTarget)
	{
		Vector3 a = naerTarget.transform.position;
		Vector3 b = farTarget.transform.position;
		
		Vector3 c = new Vector3((a.x+b.x)/2, 0, (a.z+b.z)/2);
		targetPos = c;
		targetHeadPos = targetPos;
	}
	
	/// <summary>
	/// Returns the candidate within m_fTargetRange that is closest to the owner. It returns null
	/// when none is in range; the 999 bound means only distances below 999 count.
	/// </summary>
	CharObj FindFarTargetOne(List<CharObj> searchList)
	{
		float searchValue = 999;
		CharObj target = null;
		
		for (int i = 0; i < searchList.Count; i++) {
			float distance = Vector3.Distance (m_charObj.transform.position, searchList[i].transform.position);
			
			if(distance > m_fTargetRange){
				continue;
			}
			if (distance < searchValue) {
				searchValue = distance;
				target = searchList [i];
			}
		}
		return target;
	}
	/// <summary>
	/// The search starts from the first entry's distance, so the loop only picks entries strictly
	/// closer than searchList[0]. For distances [4, 2, 6] with range 5 it returns the entry at 2.
	/// For [2, 4] nothing is strictly closer, so the first entry is returned if it is within range.
	/// The list must not be empty.
	/// </summary>
	CharObj FindNearTargetOne(List<CharObj> searchList)
	{
		float searchValue = Vector3.Distance(searchList[0].transform.position, m_charObj.transform.position);
		CharObj target = null;
		for (int i = 0; i < searchList.Count; i++) {
			float distance = Vector3.Distance (m_charObj.transform.position, searchList[i].transform.position);
			
			if(distance > m_fTargetRange){
				continue;
			}
			if (distance < searchValue) {
				searchValue = distance;
				target = searchList [i];
			}
		}
		
		if(target == null){
			float distance = Vector3.Distance (searchList[0].transform.position, m_charObj.transform.position);
			
			if(distance <= m_fTargetRange)
				target = searchList [0];
		}
		return target;
	}
	
	
	/// <summary>
	/// Binds the owner, rebuilds skillinfo, decides the learned state, fills val through
	/// SetInfoValue, and then applies the per-character overrides in the switch.
	/// </summary>
	public void SetSkillInfo (CharObj obj)
	{
		m_charObj = obj;
		skillinfo = new ProtoSkillInfo ();
		// Starts unlearned. Each rule below can only turn it on, except the monster block, which
		// can also turn it back off.
		learnSkill = false;
		
		// With no RootSingleTone instance, every skill counts as learned.
		if(RootSingleTone.s_Instance == null){
			learnSkill = true;
		}
		else if(m_iVnum == -1)
			learnSkill = true;
		//패시브(일반 스킬은 랭크에 따른 만렙 습득 방식이 달라서 제외함
		else if(
			(m_charObj.baseObj.m_iGrade > 0) // 캐릭터 등급이 1이상
			&&
			(m_charObj.baseObj.m_iHeroLevel >= EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[m_iVnum])// 캐릭터 레벨이 스킬 오픈 레벨보다 높을때
			)
		{
			// Reached only when grade > 0 and hero level is at least skillOpenLevel[m_iVnum]. Rank
			// caps the unlocked indices: D and C allow only index 0, B up to 1, A up to 2, S up to
			// 3, SS up to 4. A rank A hero learns index 2 but not 3.
			if (m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_D || m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_C)
			{
				if (m_iVnum < 1)
					learnSkill = true;
			}
			else if (m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_B)
			{
				if (m_iVnum < 2)
					learnSkill = true;
			}
			else if (m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_A)
			{
				if (m_iVnum < 3)
					learnSkill = true;
			}
			else if (m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_S)
			{
				if (m_iVnum < 4)
					learnSkill = true;
			}
			else if (m_charObj.baseObj.heroElement.heroRank == eRankType.Rank_SS)
			{
				if (m_iVnum < 5)
					learnSkill = true;
			}
		}
		
		// Monsters override the hero rules in order. Table skills are switched off, index 0 comes
		// back for abyss bosses, and monsters with vnum over 5000 get every skill learned.
		if(obj.baseObj.IsCharType() == eCharType.Monster){
			
			if(m_iVnum > -1)
				learnSkill = false;

			if(obj.bAbyssBoss && m_iVnum == 0)
				learnSkill = true;

			//데보 사신, 금기 모두 스킬 조건 무조건 땡 몬스터의 경우

			if(obj.m_iVnum > 5000)
			learnSkill = true;

		}
		
		// Runs before the switch so that cases can read skillinfo.val, for example time = val[2]
		// for vnums 15005, 13009 and 11007.
		SetInfoValue();
		
		#region 스킬 셋팅
		// Selected by the owner's vnum, not by the skill. The common formula is initData +
		// growData * (m_iLevel - 1): with initData 200, growData 15 and level 4 it gives 245.
		switch (obj.m_iVnum) {
		// 1열 공격
		case 4001:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 2열 공격
		case 4002:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 3열 공격
		case 4003:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 혈수
		case 4004:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 극심한 혈수	
		case 4005:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 전격낙! final, 빼기, 체인라이트닝 공통
		case 13001: case 14001: case 11001:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 써큘러 로우킥! 강도강도, 관통, 천강뢰 공통
		case 12027:case 14003: case 11003:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 캡틴 썬더
		case 15001: case 13002: case 12001:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 캡틴 스톰
		case 15003: case 13005: case 12003:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 성스러운 격분
		case 13028:case 14021: case 11017:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 발키리 오광
		case 12032:case 14011: case 10004:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.Region;
				// Fixed values, not read from the table: a Region buff that lasts 8 and clears.
				skillinfo.time = 8;
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.time = 3;
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.time = 3;
			}
			else if(m_eSkillType == eSkillType.PARTY)
			{
				skillinfo.buffType = eBuffType.Party;
				// Party buff strength written into val[0] from row 0.
				skillinfo.val [0] = (skillData[0].initData + (skillData[0].growData * (m_iLevel-1)));
			}
			break;
			// 필립 더 필러
		case 15020:case 13030: case 12017:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.Region;
				skillinfo.time = 10;
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = (skillData[0].initData +
				                           (skillData[0].growData * (m_iLevel-1)));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.buffType = eBuffType.Heal;
				skillinfo.val[0] = (skillData[0].initData+ (skillData[0].growData * (m_iLevel-1)));
				skillinfo.clear = false;
			}
			break;
			// 캡틴대쉬
		case 15002: case 13003: case 12002:
			if(m_eSkillType == eSkillType.FINAL)
			{
				// This case uses m_iLevel without subtracting 1, so level 1 already includes one
				// growth step: initData 100 and growData 10 give 110.
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 캡틴수비
		case 13015: case 14012: case 11010:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.Heal;
				skillinfo.clear = false;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마리오 대쉬
		case 15025:case 13035: case 12021:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마리오 추노
		case 15024:case 13034: case 12020:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.buffType = eBuffType.Summon;
				skillinfo.clear = false;
			}
			break;
			// 마리오 점프
		case 13039: case 14025: case 11019:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.PASSIVE)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 리올 카드대쉬
		case 12038: case 14022: case 10008:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 리자 녹
		case 15019:case 13029: case 12016:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 리자 칼
		case 15030:case 13042: case 12026:
			if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.clear = false;
			}
			break;
			// 라스
		case 15009:case 13014: case 12007:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 릴리 힐
		case 15015:case 13023: case 12012:
	        if(m_eSkillType == eSkillType.FINAL)
			{
				// Duration taken from row 2 of skillData, so the table row must have at least
				// three entries.
				skillinfo.time = (skillData[2].initData +
				                           (skillData[2].growData * (m_iLevel-1)));
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				// The duration comes from the table's damageDiv value.
				skillinfo.time = m_fDamageDiv;
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 맥스 붐
		case 12029:case 14006: case 11005:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.PASSIVE)
			{
				skillinfo.buffType = eBuffType.Survival;
				skillinfo.clear = false;
			}
			break;
			// 보커 팔찌
		case 12040:case 14024: case 10010:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 라라 악수
		case 15013:case 13021: case 11014:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 카슈 대쉬
		case 13011: case 14008: case 11008:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.buffType = eBuffType.Heal;
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.clear = false;
			}
			break;
			// 티나 공격
		case 12037: case 14019: case 10007:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 실바 폭주
		case 12031: case 14010: case 10003:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 로운 체력공격
		case 12036: case 14018: case 11015:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.time = skillData[2].initData + (skillData[2].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 유이 마리오 대쉬
		case 15021:case 13031: case 11018:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.buffType = eBuffType.Summon;
				skillinfo.clear = false;
			}
			break;
			// 사리엘 속공
		case 15004:case 13006: case 12004:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.Good;
				skillinfo.time = skillData[2].initData + (skillData[2].growData * (m_iLevel-1));
				skillinfo.clear = false;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 카슈 복어
		case 13019: case 14016: case 11012:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.buffType = eBuffType.Summon;
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.time = skillData[2].initData + (skillData[2].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.PASSIVE)
			{
				skillinfo.buffType = eBuffType.Summon;
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.time = skillData[1].initData + (skillData[1].growData * (m_iLevel-1));
			}
			break;
			// 티나 체력기공
		case 12039: case 14023: case 10009:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 리자 방어
		case 13004: case 14002: case 11002:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			
			// 실바 대쉬
		case 13008: case 14007: case 11006:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 실바 점프
		case 15005: case 13009: case 11007:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				// Copies val[2], which holds a computed value only when SetInfoValue's row-count
				// check passed.
				skillinfo.time = skillinfo.val [2];
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 달튼 로켓 발사
		case 15006: case 13010: case 12005:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				
			}
			break;
			// 리자 베기
		case 15008: case 13013: case 12006:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.HpSteal;
				skillinfo.clear = false;
			} else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 로잘린 공
		case 12035:case 14015: case 10006:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마리오 체력 강탈
		case 15023:case 13033: case 12019:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 로켓 버프
		case 12030:case 14009: case 10002:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.buffType = eBuffType.Region;
				skillinfo.time = 5;
				skillinfo.clear = true;
			}
			break;
			// 마리오 카운터
		case 15011:case 13017: case 12009:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.buffType = eBuffType.Heal;
				skillinfo.clear = false;
			}
			break;
			// 맥스 2층 서및 버스터
		case 15014:case 13022: case 12011:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마사 소환마법
		case 13027:case 14020: case 11016:
			// No override. skillinfo keeps what SetInfoValue filled.
			break;
			// 사리엘 버프
		case 15027:case 13037: case 12023:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 사리엘 쾌감그랩
		case 15028:case 13038: case 12024:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} else if(m_eSkillType == eSkillType.AUTO2)
			{
				// Fixed duration of 30 for the AUTO2 skill.
				skillinfo.time = 30;
			}
			break;
			// 유이
		case 13020: case 14017: case 11013:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마사 칼
		case 12028: case 14004: case 10001:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 카슈 힐
		case 13007: case 14005: case 11004:
			break;
			// 에이슈 백폭
		case 15007: case 13012: case 11009:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마사 완다
		case 15010: case 13016: case 12008:
		// Monster vnums 1102 to 1104 share this case.
		case 1102: case 1103: case 1104:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				
				skillinfo.clear = false;
			}
			break;
			// 맥스 충천대쉬
		case 12034:case 14014: case 11011:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 캡틴 풍인참
		case 12033:case 14013: case 10005:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 마사 흡혈
		case 13040:case 14026: case 11020:
			if(m_eSkillType == eSkillType.FINAL)
			{
				// 피 흡혈(고정수치)
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				// 마나블록
				skillinfo.time = skillData[3].initData + (skillData[3].growData * (m_iLevel-1));
				
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				// 작렬
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 유이 대쉬
		case 15012:case 13018: case 12010:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.time = 10;
				skillinfo.clear = true;
			}
			break;
			// 캡틴 버프
		case 15017:case 13025: case 12014:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 실바 무적
		case 15016:case 13024: case 12013:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 달튼 스탯감소
		case 15018:case 13026: case 12015:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 릴리 힐
		case 15022:case 13032: case 12018:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.time = skillData[2].initData + (skillData[2].growData * (m_iLevel-1));
				skillinfo.clear = true;
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			// 카슈 인크레
		case 15026:case 13036: case 12022:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15029:
		case 13041:
		case 12025:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15031:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15032:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15033:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15034:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15035:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} 
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15036:case 14027:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} else if(m_eSkillType == eSkillType.AUTO2){
				// Cooldown forced to 9999 for this AUTO2 skill, and val is then recomputed from
				// skillData.
				m_fSkillCooltime = 9999;
			}
			SetInfoValue();
			break;
		case 15037:
		case 14028:
			break;
		case 15038:case 14029:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15039:case 14030:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[1].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15040:case 14031:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15041:case 14032:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15042:case 14033:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15043:case 14034:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15044:case 14035:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15045:case 14036:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15046:case 14037:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			else if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			} else if(m_eSkillType == eSkillType.AUTO2)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		case 15047:case 14038:
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
			
		case 15048:case 14039:
			break;
			
		case 15049:case 14040:
			if(m_eSkillType == eSkillType.FINAL)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			if(m_eSkillType == eSkillType.AUTO1)
			{
				skillinfo.damage = skillData[0].initData + (skillData[0].growData * (m_iLevel-1));
			}
			break;
		}	
		#endregion
	}
		
	
	/// <summary>
	/// Fills every skillinfo.val slot from the matching skillData row at the current level. For
	/// example, with level 2 and row i holding initData 50 and growData 5, val[i] becomes 55.
	/// </summary>
	void SetInfoValue()
	{
		// The basic attack has no table rows to read.
		if(m_iVnum == -1)
			return;
		
		// Works only when the row count exactly equals val.Length. Otherwise val keeps the values
		// of a freshly built ProtoSkillInfo.
		if(Mathf.Abs(skillData.Count - skillinfo.val.Length) >0){
			return;
		}
		
		for (int i = 0; i < skillinfo.val.Length; i++) {
			skillinfo.val[i] = skillData[i].initData + (skillData[i].growData * (m_iLevel -1));
		}
	}

}
