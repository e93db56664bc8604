/*
 * Spawns and replaces the hero CharObjs that fill the battle slots, places enemy groups for
 * dungeon waves, runs the tutorial skill prompts and drives the abyss boss start, breath, death
 * and finish. Hero slots are shared by index across EpicTales.s_Instance.m_battleHeroInfo (slot
 * data), m_HeroCharList (live objects) and the spawn point arrays, so one index has to stay valid
 * in all of them. The replacement paths write the new BaseObj into the slot first and only then
 * call SpawnHeroCharObj, which reads that slot. Enemy placement queues slot indices in
 * respawnBufferQueue rather than showing the enemies directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class BattleMgr : MonoBehaviour
{
	//---------------------// 함수들 //----------------------//
	CharObj SpawnHeroCharObj(int vnum, int index)
	{
		// Clones the prototype CharObj for vnum at slot index's spawn point and links it to its
		// slot data, animations, HUD and buff display. It returns null when the slot is null, vnum
		// is not positive or the slot has no heroElement.
		CharObj heroCharInfo = null;
		// Used only to time the whole spawn for the final warning log.
		float startTime = TimeManager.realtimeSinceStartup;

		if (EpicTales.s_Instance.m_battleHeroInfo[index] == null)
		{
			return null;
		}
		if (0 >= vnum)			//현재 소유하지 않으면 스킵한다.
			return null;
		if (EpicTales.s_Instance.m_battleHeroInfo[index].heroElement == null)			//현재 소유하지 않으면 스킵한다.
			return null;

		float getCharObjStartTime = TimeManager.realtimeSinceStartup;
		// The prototype is only a template for Instantiate below; it is never placed in the scene
		// itself.
		CharObj battleCharObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(vnum);			//battleCharObj 에 charObj 수치를 가져온다

		DBG.Log("GetCharObj End totalSec " + battleCharObj.name + " : " + (TimeManager.realtimeSinceStartup - getCharObjStartTime));
		if (null == battleCharObj)
			return null;

		GameObject hero = null;
		// Dragon battles take the position from abyssHeroPoints, others from testAllyPoints; both
		// arrays are indexed by the same slot index as m_battleHeroInfo.
		if (IsDragonBattle()) {
			hero = Instantiate(battleCharObj.gameObject, abyssHeroPoints[index].transform.position,
				battleCharObj.gameObject.transform.rotation) as GameObject;			//보이는 Hero를 생성
		} else {
			float instantiateHeroStartTime = TimeManager.realtimeSinceStartup;
			hero = Instantiate(battleCharObj.gameObject, testAllyPoints[index].transform.position,
				battleCharObj.gameObject.transform.rotation) as GameObject;			//보이는 Hero를 생성
			DBG.Log("Instantiate Hero End totalSec " + battleCharObj.name + " : " + (TimeManager.realtimeSinceStartup - instantiateHeroStartTime));
		}

		CharObj heroInfo = hero.GetComponent<CharObj>();

		// Instantiate used the prefab's rotation, and this overwrites it so every hero faces 90
		// degrees around Y.
		heroInfo.gameObject.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		RuntimeAnimAdder anim = hero.GetComponent<RuntimeAnimAdder>();


		// The slot data and the animation clip names are both assigned before InitCharacter is
		// called.
		heroInfo.baseObj = EpicTales.s_Instance.m_battleHeroInfo[index];

		heroInfo.animNameList = anim.AddClipsFromResources();
		heroInfo.InitCharacter();

		// Each hero gets its own HUD cloned from the hudText template, parented under hudHpCanvas
		// with zero local offset and unit scale. The link runs both ways, HUD.charObj and
		// hero.myHud.
		HudMgr newHudText = Instantiate<GameObject>(hudText.gameObject).GetComponent<HudMgr>();
		newHudText.gameObject.transform.SetParent(hudHpCanvas.gameObject.transform);
		newHudText.gameObject.transform.localPosition = Vector3.zero;
		newHudText.gameObject.transform.localScale = Vector3.one;
		newHudText.charObj = heroInfo;
		heroInfo.myHud = newHudText;

		// The buff display is built the same way under hudBuffCanvas and linked through charObj
		// and myBuff.
		BuffMgr newBuffMgr = Instantiate<GameObject>(buffMgr.gameObject).GetComponent<BuffMgr>();
		newBuffMgr.gameObject.transform.SetParent(hudBuffCanvas.gameObject.transform);
		newBuffMgr.gameObject.transform.localPosition = Vector3.zero;
		newBuffMgr.gameObject.transform.localScale = Vector3.one;
		newBuffMgr.charObj = heroInfo;
		heroInfo.myBuff = newBuffMgr;

		DBG.LogWarning("HeroInfo End totalSec " + heroInfo.name + " : " + (TimeManager.realtimeSinceStartup - startTime));

		heroCharInfo = heroInfo;

		return heroCharInfo;
	}

	//용사 생성(소환용)
	CharObj SpawnHeroCharObj(int vnum, int index, Vector3 pos)
	{
		// Used for mid-battle replacements: instead of cloning, it reuses the object in
		// respawnHeros whose m_iVnum matches, moves it to pos and activates it. Here index only
		// picks the slot data to attach.
		CharObj heroCharInfo = null;
		float startTime = TimeManager.realtimeSinceStartup;
		if (0 >= vnum)			//현재 소유하지 않으면 스킵한다.
			return null;

		float getCharObjStartTime = TimeManager.realtimeSinceStartup;
		CharObj battleCharObj = null;
		float getCharStartTime = TimeManager.realtimeSinceStartup;
		// Linear search that takes the first CharObj with a matching vnum, so every call with the
		// same vnum gets the same pooled object.
		for(int i=0; i < respawnHeros.Count; i++) {
			if(respawnHeros[i].m_iVnum == vnum) {
				battleCharObj = respawnHeros[i];
				break;
			}
		}
		battleCharObj.transform.position = pos;
		DBG.Log("Instantiate Hero End totalSec " + battleCharObj.name + " : " + (TimeManager.realtimeSinceStartup - getCharStartTime));

		CharObj heroInfo = battleCharObj;

		heroInfo.gameObject.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		RuntimeAnimAdder anim = battleCharObj.GetComponent<RuntimeAnimAdder>();


		// Callers must already have written the replacement BaseObj into this slot; RequestNewHero
		// and RequestFriendHero both do this before calling.
		heroInfo.baseObj = EpicTales.s_Instance.m_battleHeroInfo[index];

		heroInfo.animNameList = anim.AddClipsFromResources();
		// The pooled object is activated before InitCharacter runs, after its slot data and clip
		// names are set.
		heroInfo.gameObject.SetActive(true);
		heroInfo.InitCharacter();


		// HUD and buff creation match the first overload; this block is timed on its own.
		float hudBuffManagerStartTime = TimeManager.realtimeSinceStartup;
		HudMgr newHudText = Instantiate<GameObject>(hudText.gameObject).GetComponent<HudMgr>();
		newHudText.gameObject.transform.SetParent(hudHpCanvas.gameObject.transform);
		newHudText.gameObject.transform.localPosition = Vector3.zero;
		newHudText.gameObject.transform.localScale = Vector3.one;
		newHudText.charObj = heroInfo;
		heroInfo.myHud = newHudText;

		BuffMgr newBuffMgr = Instantiate<GameObject>(buffMgr.gameObject).GetComponent<BuffMgr>();
		newBuffMgr.gameObject.transform.SetParent(hudBuffCanvas.gameObject.transform);
		newBuffMgr.gameObject.transform.localPosition = Vector3.zero;
		newBuffMgr.gameObject.transform.localScale = Vector3.one;
		newBuffMgr.charObj = heroInfo;
		heroInfo.myBuff = newBuffMgr;
		DBG.Log("HudMgr BuffMgr Hero End totalSec " + heroInfo.name + " : " + (TimeManager.realtimeSinceStartup - hudBuffManagerStartTime));

		DBG.Log("HeroInfo End totalSec " + heroInfo.name + " : " + (TimeManager.realtimeSinceStartup - startTime));

		heroCharInfo = heroInfo;

		return heroCharInfo;
	}

	//몬스터 필드 진입 생성
	public void MonsterSpawn(int iDead)
	{
		// On Golden Islands a dead group only increments daedMonsterCount and no enemies are
		// placed.
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands) {
			daedMonsterCount++;
			return;
		}

		// On Volcano Island each call counts a new wave and starts the wave text animation, then
		// placement continues as normal.
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
		{
			waveCount++;
			StartCoroutine(WaveTextMove());
		}

		// Enemy slots come in blocks of 15 and group iDead takes the block after it. For example,
		// iDead 0 covers indices 15 to 29 and iDead 1 covers 30 to 44, so indices 0 to 14 are
		// never placed here.
		int startIndex = 15 + (15 * iDead);

		for (int i = startIndex; i < 15 + startIndex; i++)
		{
			// Slots that are null, have a vnum of zero or less, or have no heroElement are
			// skipped. They keep their position and are not queued.
			if (EpicTales.s_Instance.m_battleEnemyInfo[i] == null)
			{
				continue;
			}

			if (0 >= EpicTales.s_Instance.m_battleEnemyInfo[i].m_iVnum)			//현재 소유하지 않으면 스킵한다.
				continue;

			if (EpicTales.s_Instance.m_battleEnemyInfo[i].heroElement == null)			//현재 소유하지 않으면 스킵한다.
				continue;
			//보이는 Enemy를 생성
			m_EnemyCharInfo[i].transform.position = dungeonEnemyPoints[i - startIndex].transform.position;
			// Each kept enemy is moved to dungeonEnemyPoints[i - startIndex], which is 0 to 14
			// within its block. Only its index is queued, so showing it is left to the code that
			// reads respawnBufferQueue.
			respawnBufferQueue.Enqueue(i);
		}

		// Only round 0 of the tutorial schedules prompts. Group 0 waits 3.5 s and uses dialogue 2,
		// hero slot 5 and arrow x -215. Group 1 waits 5 s and uses dialogue 3, hero slot 4 and
		// arrow x 75.
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial) {
			// 튜토리얼 스테이지라면
			if (roundCount == 0 && iDead == 0) {
				// 첫번째 포문이라면 첫번째 몬스터 두마리가 죽을 때 호출된다.
				StartCoroutine(StartTutorialSkill(3.5f, 2, 5, -215.0f));
			} else if (roundCount == 0 && iDead == 1) {
				// 두번째 포문이라면 그 다음 다섯마리가 죽을 때 호출된다.
				StartCoroutine(StartTutorialSkill(5.0f, 3, 4, 75.0f));
			} 
		} 

	}

	//용병 타입 용사 소환
	public void RequestNewHero(int deadHeroVnum)
	{
		//내부적으로 새로운 용사 요청 및 할당
		int newHero = 0;
		// Takes the first non-zero vnum and zeroes its entry, so each mercenary can come in only
		// once; if all are zero the method returns without spawning.
		for (int i = 0; i < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; i++)
		{
			if (EpicTales.s_Instance.m_mercernaryHeroVnum[i] != 0)
			{
				newHero = EpicTales.s_Instance.m_mercernaryHeroVnum[i];
				EpicTales.s_Instance.m_mercernaryHeroVnum[i] = 0;
				break;
			}
		}

		if(newHero==0) {
			return;
		}

		// If no occupied slot holds deadHeroVnum, or the state is neither ePLAYING nor
		// eROUNDCLEAR, slot 0 and the world origin are used.
		int heroSlotNumber = 0;
		Vector3 myPos = Vector3.zero;
		//vnum과 일치하는 슬롯위치를 찾는다.
		for (int i = 0; i < EpicTales.s_Instance.m_battleHeroInfo.Length; i++)
		{
			if (EpicTales.s_Instance.m_battleHeroInfo[i] == null || EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == 0)
			{
				continue;
			}

			// During play the replacement appears where the dead hero's object stands; after a
			// round clear it appears at that slot's ally spawn point.
			if (m_GameState == eGameState.ePLAYING)
			{
				if (EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == deadHeroVnum)
				{
					heroSlotNumber = i;
					myPos = m_HeroCharList[i].transform.position;
					break;
				}
			}
			else if (m_GameState == eGameState.eROUNDCLEAR)
			{
				if (EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == deadHeroVnum)
				{
					heroSlotNumber = i;
					myPos = testAllyPoints[i].transform.position;
					break;
				}
			}
		}

		// 새로운 용사 스탯 갱신
		ProtoAbility tempAbility = EpicTales.s_Instance.heroStatDic[newHero];
		// The slot takes the baseObjDic entry for the new vnum, and the stats from heroStatDic are
		// applied to it before spawning reads the slot.
		EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber] = EpicTales.s_Instance.baseObjDic[newHero];
		EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber].SetServerUpdateCharStat(tempAbility);

		// 새로 소환 및 초기화
		CharObj heroCharInfo = SpawnHeroCharObj(EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber].m_iVnum, heroSlotNumber, myPos);
		if (heroCharInfo != null)
		{
			heroCharInfo.CreateVFX("Skill/GoldenIsland_Player_Ray", 2f, false);
			// The new object replaces the dead hero's entry in m_HeroCharList, then gets the
			// respawn invincibility buff, the button state and the buff caster's effects.
			m_HeroCharList[heroSlotNumber] = heroCharInfo;
			RespawnInvicibleBuff.CastBuffTo(null, heroCharInfo);
			SetButton(true);
			TokkoBuffCaster.CastBuff(heroCharInfo);
			TokkoBuffCaster.DrawVFX(heroCharInfo);

		}
	}

	//우정의 별 친구 용사 소환
	public void RequestFriendHero(int deadHeroVnum)
	{
		// HeroId is cleared before the zero check, so a friend hero can be summoned at most once
		// per stored value.
		int newHero = EpicTales.s_Instance.m_FriendInfo.HeroId;
		EpicTales.s_Instance.m_FriendInfo.HeroId = 0;
		if (newHero == 0) {
			return;
		}

		//null 슬롯 찾음
		for (int slot = 0; slot < EpicTales.s_Instance.m_battleHeroInfo.Length; slot++)
		{
			// nullIndex is a field, and this loop writes it only when it finds a slot that is null
			// or has vnum 0.
			if (EpicTales.s_Instance.m_battleHeroInfo[slot] == null || EpicTales.s_Instance.m_battleHeroInfo[slot].m_iVnum == 0)
			{
				nullIndex = slot;
				break;
			}
		}

		int heroSlotNumber = 0;
		Vector3 myPos = Vector3.zero;
		//vnum과 일치하는 슬롯위치를 찾는다.
		for (int i = 0; i < EpicTales.s_Instance.m_battleHeroInfo.Length; i++)
		{
			if (EpicTales.s_Instance.m_battleHeroInfo[i] == null || EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == 0)
			{
				continue;
			}

			if (m_GameState == eGameState.ePLAYING)
			{
				if (EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == deadHeroVnum)
				{
					heroSlotNumber = i;
					myPos = m_HeroCharList[i].transform.position;
					break;
				}
			}
			else if (m_GameState == eGameState.eROUNDCLEAR)
			{
				if (EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum == deadHeroVnum)
				{
					heroSlotNumber = i;
					myPos = testAllyPoints[i].transform.position;
					break;
				}
			}
		}



		// 새로운 용사 정보 갱신 ////친구 스탯...
		BaseObj stat = new BaseObj(newHero);
		// The friend's BaseObj is built from level, grade, upgrade and the five skill slot levels,
		// then SetUpdateCharStat is called on it.
		stat.m_iHeroLevel = EpicTales.s_Instance.m_FriendInfo.HeroLevel;
		stat.m_iGrade = EpicTales.s_Instance.m_FriendInfo.HeroGrade;
		stat.m_iUpgrade = EpicTales.s_Instance.m_FriendInfo.HeroUpGrade;
		stat.skillSlot[0].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill0;
		stat.skillSlot[1].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill1;
		stat.skillSlot[2].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill2;
		stat.skillSlot[3].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill3;
		stat.skillSlot[4].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill4;
		stat.SetUpdateCharStat();


		// Every combat stat is copied one by one from m_FriendInfo and applied through
		// SetServerUpdateCharStat after the slot assignment below.
		ProtoAbility ability = new ProtoAbility();
		ability.HitPoint = EpicTales.s_Instance.m_FriendInfo.HitPoint;
		ability.AttackDamage = EpicTales.s_Instance.m_FriendInfo.AttackDamage;
		ability.AbilityPower = EpicTales.s_Instance.m_FriendInfo.AbilityPower;
		ability.Armor = EpicTales.s_Instance.m_FriendInfo.Armor;
		ability.Resistance = EpicTales.s_Instance.m_FriendInfo.Resistance;
		ability.CriticalChance = EpicTales.s_Instance.m_FriendInfo.CriticalChance;
		ability.CriticalDamage = EpicTales.s_Instance.m_FriendInfo.CriticalDamage;
		ability.ArmorPenetration = EpicTales.s_Instance.m_FriendInfo.ArmorPenetration;
		ability.ResistReduction = EpicTales.s_Instance.m_FriendInfo.ResistReduction;
		ability.HPRecovery = EpicTales.s_Instance.m_FriendInfo.HPRecovery;
		ability.MPRecovery = EpicTales.s_Instance.m_FriendInfo.MPRecovery;
		ability.HPSteal = EpicTales.s_Instance.m_FriendInfo.HPSteal;
		ability.HPGrow = EpicTales.s_Instance.m_FriendInfo.HPGrow;
		ability.Dodge = EpicTales.s_Instance.m_FriendInfo.Dodge;
		ability.Hit = EpicTales.s_Instance.m_FriendInfo.Hit;

		// This copy must read heroSlotNumber before the next line overwrites it with the friend's
		// data.
		if(nullIndex > -1) {
			EpicTales.s_Instance.m_battleHeroInfo[nullIndex] = EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber];		//null 슬롯에 넣어서 아바타 표출만 시킴(전투 참여X)....
		}
		EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber] = stat;
		EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber].SetServerUpdateCharStat(ability);


		// 새로 소환 및 초기화
		CharObj heroCharInfo = SpawnHeroCharObj(EpicTales.s_Instance.m_battleHeroInfo[heroSlotNumber].m_iVnum, heroSlotNumber, myPos);
		if (heroCharInfo != null)
		{
			heroCharInfo.CreateVFX("Skill/GoldenIsland_Player_Ray", 2f, false);
			// In the same way, the dead hero's CharObj moves to the empty slot's list entry before
			// the friend's object takes heroSlotNumber.
			if (nullIndex > -1) {
				m_HeroCharList[nullIndex] = m_HeroCharList[heroSlotNumber];
			}
			m_HeroCharList[heroSlotNumber] = heroCharInfo;
			RespawnInvicibleBuff.CastBuffTo(null, heroCharInfo);
			SetButton(true);
			// The only extra step compared with the mercenary path is marking the friend as used
			// in friendInfo.
			friendInfo.SetFriendState(true);
			TokkoBuffCaster.CastBuff(heroCharInfo);
			TokkoBuffCaster.DrawVFX(heroCharInfo);

		}
	}

	/// <summary>
	/// After time seconds it polls each frame until hero idx stops running, then forces the
	/// tutorial skill and fills its mana. The mana only changes if the second skill button has an
	/// MP renderer, and the shader's _MP is then set to 1.0 to match.
	/// </summary>
	IEnumerator StartTutorialSkill(float time, int tutoIdx, int idx, float pos) {
		yield return new WaitForSeconds(time);
		while (true) {
			yield return null;
			if (!m_HeroCharList[idx].IsRun()) {
				// 사거리 밖에 있는 만큼 강제로 캐스팅 시킴
				m_HeroCharList[idx].bTutoSkill = true;

				// 강제로 마나 올림
				if (skillUIMgrList[idx].skillBtn[1].mpRenderer != null) {
					m_HeroCharList[idx].ManaPoint = m_HeroCharList[idx].MaxManaPoint;
					skillUIMgrList[idx].skillBtn[1].mpRenderer.materials[0].SetFloat("_MP", 1.0f);
				}

				break;
			}
		}
		// The dialogue waits until the skip panel is closed, and the arrow waits until the
		// dialogue ends.
		while (skipPanel.activeSelf) {
			yield return null;
		}

		EpicTales.s_Instance.tutorialMgr.SetDialogueData(tutoIdx, true);
		while (!EpicTales.s_Instance.tutorialMgr.dialogueEnd) {
			yield return null;
		}

		// Only the arrow's x changes; y and z keep their current local values.
		tutorialArrow.transform.localPosition = new Vector3(pos, tutorialArrow.transform.localPosition.y
			, tutorialArrow.transform.localPosition.z);
		tutorialArrow.SetActive(true);

		// idx picks which set of translated lines the tutorial frame shows: three lines for hero
		// 5, two for hero 4 and three for hero 2.
		if (idx == 5) {
			List<string> textList = new List<string>();
			textList.Add(Translation.GetStr(591));
			textList.Add(Translation.GetStr(592));
			textList.Add(Translation.GetStr(593));
			tutorialFrame.SetText(textList, true, 3.0f, 0.5f, false);
		} else if (idx == 4) {
			List<string> textList = new List<string>();
			textList.Add(Translation.GetStr(596));
			textList.Add(Translation.GetStr(597));
			tutorialFrame.SetText(textList, true, 3.0f, 0.5f, false);
		} else if (idx == 2) {
			List<string> textList = new List<string>();

			textList.Add(Translation.GetStr(600));
			textList.Add(Translation.GetStr(601));
			textList.Add(Translation.GetStr(602));
			tutorialFrame.SetText(textList, true, 3.0f, 0.5f, false);
		}

		// After 0.1 s every living hero's mana is set to hero idx's MaxManaPoint, not its own.
		// Then, after c_STOPTIME_WHEN_READY, one more text set is shown with false as the second
		// argument.
		if (tutoIdx == 5) {
			yield return new WaitForSeconds(0.1f);
			// 스킬 사용 후에 강제로 0.1초 뒤에 마나를 다시 올림

			for (int i = 0; i < m_HeroCharList.Length; i++) {
				if (m_HeroCharList[i] == null || m_HeroCharList[i].IsDead()) {
					continue;
				}
				m_HeroCharList[i].ManaPoint = m_HeroCharList[idx].MaxManaPoint;
			}


			yield return new WaitForSeconds(c_STOPTIME_WHEN_READY);

			List<string> textList = new List<string>();
			textList.Add(Translation.GetStr(603));
			textList.Add(Translation.GetStr(604));
			textList.Add(Translation.GetStr(605));
			tutorialFrame.SetText(textList, false, 3.0f, 0.5f, false);
		}
	}

	/// <summary>
	/// Shows the first splash screen, then returns to the main scene.
	/// </summary>
	public void EndTutorial() {
		EpicTales.s_Instance.splashScreen.ShowFirstSplash();
		EpicTales.s_Instance.GoToMain();
	}

	/// <summary>
	/// The boss always uses enemy slot 0; it is activated and copied into m_EnemyCharList before
	/// InitCharacter, with a 3 second ready time.
	/// </summary>
	public void InitAbyssBoss() {
		EpicTales.s_Instance.m_audioBoxMgr.StopUISound();
		beforeSpeedBattle();
		m_fReadyTime = 3f;

		m_EnemyCharInfo[0].gameObject.SetActive(true);
		m_EnemyCharList[0] = m_EnemyCharInfo[0];
		m_EnemyCharList[0].InitCharacter();

	}

	/// <summary>
	/// Activity records are stamped with vnum and friend flag and collected before the heroes are
	/// destroyed. Heroes without a record are only logged.
	/// </summary>
	public void AbyssGameOver() {
		EpicTales.s_Instance.m_audioBoxMgr.StopUISound();
		for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList[i] == null) {
				continue;
			}

			if (m_HeroCharList[i].activityRecord == null) {
				DBG.LogWarning("not found activity record");
			} else {
				m_HeroCharList[i].activityRecord.vnum = m_HeroCharList[i].m_iVnum;
				m_HeroCharList[i].activityRecord.friendHero = m_HeroCharList[i].bFriendHero;

				heroRecordList.Add(m_HeroCharList[i].activityRecord);
			}
		}

		// Every hero and enemy is destroyed along with every object in its summonList before the
		// screen is faded to opaque black and GameFinish is called.
		for (int i = 0; i < s_Instance.m_HeroCharList.Length; i++) {
			CharObj curHero = s_Instance.m_HeroCharList[i];
			if (curHero == null)
				continue;
			for (int j = 0; j < curHero.summonList.Count; j++) {
				Destroy(curHero.summonList[j].gameObject);
			}
			Destroy(curHero.gameObject);
		}

		for (int i = 0; i < s_Instance.m_EnemyCharList.Length; i++) {
			CharObj curEnemy = s_Instance.m_EnemyCharList[i];
			if (curEnemy == null)
				continue;

			for (int j = 0; j < curEnemy.summonList.Count; j++) {
				Destroy(curEnemy.summonList[j].gameObject);
			}
			Destroy(curEnemy.gameObject);
		}

		fadePanel.SetActive(true);
		fadeBgImage.color = new Color(0f, 0f, 0f, 1f);
		GameFinish();
	}

	/// <summary>
	/// Ends the fight as a game over, hides the touch gauge, resets battle speed and clears AOE
	/// effects. It then spawns the breath prefab matching the current round's first enemy ID, which
	/// is one of five IDs, at (1000, 0, 0).
	/// </summary>
	public void AbyssBossBreath() {
		m_GameState = eGameState.eGAMEOVER;
		TouchGageMgr.s_Instance.gameObject.SetActive(false);
		m_iSpeedBattle = 0;
		AOEObserver.Instance.RemoveAll();

		int enemyNum = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[0];
		string breathPrefName = string.Empty;

		if (enemyNum == 4001) {
			breathPrefName = "4001_EarthDragon_breath";
		} else if (enemyNum == 4002) {
			breathPrefName = "4002_GoldDragon_breath";
		} else if (enemyNum == 4003) {
			breathPrefName = "4003_PheonixDragon_breath";
		} else if (enemyNum == 4004) {
			breathPrefName = "4004_WaterDragon_breath";
		} else if (enemyNum == 4005) {
			breathPrefName = "4005_BoneDragon_breath";
		}

		GameObject obj = BundleResources.Load("Prefabs/Battle/" + breathPrefName) as GameObject;
		GameObject tempBossObj = (GameObject)Instantiate(obj, new Vector3(1000, 0, 0), Quaternion.identity);
	}

	/// <summary>
	/// Collects records like AbyssGameOver but destroys no characters before fading and calling
	/// GameFinish.
	/// </summary>
	public void AbyssClear() {
		EpicTales.s_Instance.m_audioBoxMgr.StopUISound();
		for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList[i] == null) {
				continue;
			}
				
			if (m_HeroCharList[i].activityRecord == null) {
				DBG.LogWarning("not found activity record");
			} else {
				m_HeroCharList[i].activityRecord.vnum = m_HeroCharList[i].m_iVnum;
				m_HeroCharList[i].activityRecord.friendHero = m_HeroCharList[i].bFriendHero;

				heroRecordList.Add(m_HeroCharList[i].activityRecord);
			}
		}

		fadePanel.SetActive(true);
		fadeBgImage.color = new Color(0f, 0f, 0f, 1f);
		GameFinish();
	}

	/// <summary>
	/// Marks the stage as cleared, sets bAbyssEnd, then spawns the death prefab chosen by the same
	/// five-ID mapping at (1000, 0, 0).
	/// </summary>
	public void AbyssBossDie() {
		m_GameState = eGameState.eSTAGECLEAR;
		bAbyssEnd = true;
		m_iSpeedBattle = 0;
		AOEObserver.Instance.RemoveAll();

		int enemyNum = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[0];
		string deathPrefName = string.Empty;

		if (enemyNum == 4001) {
			deathPrefName = "4001_EarthDragon_die";
		} else if (enemyNum == 4002) {
			deathPrefName = "4002_GoldDragon_die";
		} else if (enemyNum == 4003) {
			deathPrefName = "4003_PheonixDragon_die";
		} else if (enemyNum == 4004) {
			deathPrefName = "4004_WaterDragon_die";
		} else if (enemyNum == 4005) {
			deathPrefName = "4005_BoneDragon_die";
		}

		GameObject obj = BundleResources.Load("Prefabs/Battle/" + deathPrefName) as GameObject;
		GameObject tempBossObj = (GameObject)Instantiate(obj, new Vector3(1000, 0, 0), Quaternion.identity);
	}

	#region Function For Etc.
	/// <summary>
	/// A map index of 0 is replaced with 7001. The first round's enemy IDs and the point monster
	/// IDs are then copied into arrays sized exactly to their lists, and the round time is taken
	/// from the first round.
	/// </summary>
	private void SetUpGoldenIsland() {
		if (EpicTales.s_Instance.stageInfo.iMapIdx == 0) {
			EpicTales.s_Instance.stageInfo.iMapIdx = 7001;
		}
		GoldenIslandElement goldenElement = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];
		int roundBufferCount = goldenElement.stageElement.roundElement[0].EnemyIDList.Count;
		EpicTales.s_Instance.m_monsterVnum = new int[roundBufferCount];

		for (int i = 0; i < goldenElement.stageElement.roundElement[0].EnemyIDList.Count; i++) {
			EpicTales.s_Instance.m_monsterVnum[i] = goldenElement.stageElement.roundElement[0].EnemyIDList[i];
		}

		roundBufferCount = goldenElement.pointMonsterData.EnemyIDList.Count;
		EpicTales.s_Instance.m_PointMonsterVnum = new int[roundBufferCount];

		for (int i = 0; i < goldenElement.pointMonsterData.EnemyIDList.Count; i++) {
			EpicTales.s_Instance.m_PointMonsterVnum[i] = goldenElement.pointMonsterData.EnemyIDList[i];
		}

		fRoundTime = goldenElement.stageElement.roundElement[0].RoundTime;
	}
	#endregion
}
