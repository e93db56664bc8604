/*
 * Drives one character's skill button in battle, with the character picked by iIdx from
 * BattleMgr's hero or enemy array depending on bAllyAttack. OnClick fires the skill. Down, Exit,
 * Enter and Up form a hold-and-release gesture for final skills: Down freezes time, dims the
 * screen and sets BattleMgr.finalChar; Exit and Enter flip BattleMgr.finalTargeting as the pointer
 * leaves and returns; Up either cancels and restores every character's animation or calls OnClick.
 * Click is a tap path that freezes time, waits one frame in a coroutine, then calls OnClick.
 * isDown and bExit carry the gesture state between these calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SkillBtn : MonoBehaviour
{
	/// <summary>
	/// Chooses OnClick's path: ACTIVE and FINAL go through StartUserSkill, every other type becomes
	/// an animation state passed to AttackOrder.
	/// </summary>
	public eSkillType skillType = eSkillType.ACTIVE;
	/// <summary>
	/// Index into m_HeroCharList when bAllyAttack is set, otherwise into m_EnemyCharList;
	/// SkillUIMgr writes it for every button in its group.
	/// </summary>
	public int iIdx = 0;
	public Text text;
	public Button btn;

	public UIBarMgr hpBar;
	public UIBarMgr mpBar;
	public Renderer mpRenderer;

	public Image mi_HeroIcon;
	public Image mi_HeroFrame;
	public Image mi_HeroGrade;
	public Image mi_HeroSeed;
	public Image mi_TargetType;

	public CharObj charObj;

	public GameObject finalEff;

	/// <summary>
	/// Set only by Down after all final-skill checks pass and time is frozen; Exit, Enter and Up
	/// act on the gesture only while it is set, and Up clears it.
	/// </summary>
	bool isDown = false;
	/// <summary>
	/// Set by Exit when the pointer leaves during a held press; Up reads it together with
	/// finalTargeting to decide between cancelling and casting.
	/// </summary>
	private bool bExit = false;

	// Use this for initialization
	void Start ()
	{
		// Replaces any Button assigned in the inspector with the one on this GameObject.
		btn = gameObject.GetComponent<Button>();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Fires the skill right away; Up's commit path and the Click coroutine both end here.
	/// beforeSpeedBattle runs before the IsPlaying check, so it still runs when the battle is not
	/// playing.
	/// </summary>
	public void OnClick()
	{
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
		{
			BattleMgr.s_Instance.tutorialArrow.SetActive (false);
			BattleMgr.s_Instance.tutorialFrame.HideText();
		}

		bExit = false;
		BattleMgr.s_Instance.beforeSpeedBattle();
		if (!BattleMgr.s_Instance.IsPlaying())
			return;

		CharObj obj = null;
		if (BattleMgr.s_Instance.bAllyAttack)
		{
			obj = BattleMgr.s_Instance.m_HeroCharList[iIdx];
		}
		else
		{
			obj = BattleMgr.s_Instance.m_EnemyCharList[iIdx];
		}

		// The character is passed both as the caller and as the argument of StartUserSkill.
		if (skillType == eSkillType.ACTIVE || skillType == eSkillType.FINAL)
		{
			obj.StartUserSkill(obj, skillType);
		}
		else
		{
			// Types not listed in the switch keep this default and are sent as a plain attack.
			AnimState state = AnimState.attack;
			switch (skillType)
			{
				case eSkillType.AUTO1:
					state = AnimState.skill_auto1;
					break;
				case eSkillType.AUTO2:
					state = AnimState.skill_auto2;
					break;
				case eSkillType.AUTO3:
					state = AnimState.skill_auto3;
					break;
				case eSkillType.ATTACK:
					state = AnimState.attack;
					break;
			}

			// The first AttackOrder argument is false only for a plain attack; AUTO1 to AUTO3 pass
			// true.
			if (state == AnimState.attack)
				obj.AttackOrder(false, state, true);
			else
				obj.AttackOrder(true, state, true);
		}
	}

	/// <summary>
	/// Press handler for the final skill. It does nothing in Arena stages, and it shows the skill
	/// description whether or not the skill can be cast.
	/// </summary>
	public void Down()
	{
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
			return;

		CharObj obj = null;
		if (BattleMgr.s_Instance.bAllyAttack)
		{
			obj = BattleMgr.s_Instance.m_HeroCharList[iIdx];
		}
		else
		{
			obj = BattleMgr.s_Instance.m_EnemyCharList[iIdx];
		}

		// 드래곤 필살 스킬 UI안보이기용
		if(BattleMgr.IsDragonBattle() && obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType != 5 && obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType != 9)
		{
			// A grade above zero gates every description popup in this class, so a grade-0
			// character never shows one.
			if (obj.baseObj.m_iGrade > 0)
			{
				// Passing false gives the description an unbounded timer, so it stays until Up
				// hides it.
				BattleMgr.s_Instance.skillDescInfo.ShowInfo (obj.baseObj.GetSkill (eSkillType.FINAL), false);
			}
			return;
		}

		// 튜토리얼 피 40 이상에서 여신 궁극기 사용 불가 (데이터 없음)
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && obj.m_iVnum == 14011 && obj.bTutoSkill)
		{
			if (obj.baseObj.m_iGrade > 0)
			{
				BattleMgr.s_Instance.skillDescInfo.ShowInfo (obj.baseObj.GetSkill (eSkillType.FINAL), false);
			}
			return;
		}

		// 대상이 되는 캐릭터가 살아 있고
		// MP가 풀이고
		// 이동을 하지 않고
		// 궁극기를 사용 하지 않는 상황
		if (!obj.IsDeadHp() && obj.IsMaxMana() && !obj.IsRun() && !(obj.IsOnCC) && BattleMgr.s_Instance.IsPlaying() && BattleMgr.s_Instance.m_iFinalSkillTime <= 0f && BattleMgr.s_Instance.m_bAbyssFinalSkill == false)
		{
			// Beyond the conditions listed above, the check also needs IsOnCC false, the battle
			// playing, m_iFinalSkillTime at or below zero and m_bAbyssFinalSkill off; Up repeats
			// the same test on release.
			isDown = true;

			// Up's tutorial distance check reads finalChar.targetPos, Exit only marks the gesture
			// while finalChar is set, and every cancel path clears it.
			BattleMgr.s_Instance.finalChar = obj;

			// Dims the screen to 0.7 alpha; the cancel paths reset the alpha to 1 and hide the
			// image.
			BattleMgr.s_Instance.finalBgImage.color = new Color(0f, 0f, 0f, 0.7f);
			BattleMgr.s_Instance.finalBgImage.gameObject.SetActive(true);

			obj.anim.PlayNow(EnumNames.GetName(AnimState.skill_final), 0f);

			// Freezes scaled time. SkillDescInfo counts in real time but only hides itself at
			// timeScale 1 or 0.2, so the popup stays up while the battle is frozen.
			Time.timeScale = 0;

			// These lists are replaced below, so heroList ends up as the caster's own side and
			// enemyList as the other side.
			var heroList = new System.Collections.Generic.List<CharObj> ();
			var enemyList = new System.Collections.Generic.List<CharObj>();

			if (obj.IsPlayer ()) {
				heroList = BattleMgr.s_Instance.arrPlayerList;
				enemyList = BattleMgr.s_Instance.arrMonsterList;
			} else {
				heroList = BattleMgr.s_Instance.arrMonsterList;
				enemyList = BattleMgr.s_Instance.arrPlayerList;
			}

			for (int i = 0; i < heroList.Count; i++) {
				if (heroList [i] == null)
					continue;

				// Only the caster gets true as the third FinalAnimation argument; Up undoes all of
				// these calls with FinalAnimation(1f, false, false).
				if (heroList [i] == obj) {
					heroList [i].FinalAnimation (0f, true, true);
				} else {
					heroList [i].FinalAnimation (0f, true, false);
				}
			}

			for (int i = 0; i < enemyList.Count; i++) {
				if (enemyList [i] == null)
					continue;

				enemyList [i].FinalAnimation (0f, true, false);
			}

			// 드래곤 원투펀치 궁극기일 때 적 아군 전체 연출 끔
			if (BattleMgr.IsDragonBattle()) {
				// In a dragon battle, enemy slot 0 also gets the same call as the rest of the
				// other side.
				BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation (0f, true, false);
			}

			if (obj.baseObj.m_iGrade > 0)
			{
				// True sets a 1.5-second real-time timer, but the popup only closes once timeScale
				// is back at 1 or 0.2.
				BattleMgr.s_Instance.skillDescInfo.ShowInfo (obj.baseObj.GetSkill (eSkillType.FINAL), true);
			}
		} 
		else if (obj.baseObj.m_iGrade > 0)
		{
			BattleMgr.s_Instance.skillDescInfo.ShowInfo (obj.baseObj.GetSkill (eSkillType.FINAL), false);
		}
	}
	/// <summary>
	/// Release handler. It repeats Down's dragon and tutorial early exits so that a press Down
	/// rejected is also rejected here, then either cancels the frozen state or casts through
	/// OnClick.
	/// </summary>
	public void Up()
	{
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
			return;

		CharObj obj = null;
		if (BattleMgr.s_Instance.bAllyAttack)
		{
			obj = BattleMgr.s_Instance.m_HeroCharList[iIdx];
		}
		else
		{
			obj = BattleMgr.s_Instance.m_EnemyCharList[iIdx];
		}

		// 드래곤 필살 스킬 UI안보이기용
		if(BattleMgr.IsDragonBattle() && obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType != 5 && obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType != 9)
		{
			// Matches Down's dragon rule: for target types other than 5 and 9 the press only
			// showed the description, so the release only hides it.
			BattleMgr.s_Instance.skillDescInfo.HideInfo ();
			return;
		}

		// 튜토리얼 피 40 이상에서 여신 궁극기 사용 불가 (데이터 없음)
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && obj.m_iVnum == 14011 && obj.bTutoSkill)
		{
			BattleMgr.s_Instance.skillDescInfo.HideInfo ();
			return;
		}

		// 궁꾹기 튜토리얼 처리. 증거리로 버튼 옮기면 취소 처리.
		if (isDown && EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && obj.bTutoSkill)
		{
			// For the two listed Vnum values, sPos becomes the ground position (y = 0) of the
			// first living character with the paired Vnum; otherwise it stays Vector3.zero and the
			// distance below is measured from the origin.
			var sPos = Vector3.zero;

			// 맹샤
			if (obj.m_iVnum == 14021) {
				for (int i = 0; i < BattleMgr.s_Instance.m_EnemyCharList.Length; i++) {
					if (BattleMgr.s_Instance.m_EnemyCharList [i] == null || BattleMgr.s_Instance.m_EnemyCharList [i].IsDead ())
						continue;
					
					if (BattleMgr.s_Instance.m_EnemyCharList [i].m_iVnum == 15016) {
						sPos = new Vector3 (BattleMgr.s_Instance.m_EnemyCharList [i].transform.position.x, 0f, BattleMgr.s_Instance.m_EnemyCharList [i].transform.position.z);
						break;
					}
				}
			}
			// besher godness
			else if (obj.m_iVnum == 15020) {
				for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; i++) {
					if (BattleMgr.s_Instance.m_HeroCharList [i] == null || BattleMgr.s_Instance.m_HeroCharList [i].IsDeadHp ())
						continue;
					
					if (BattleMgr.s_Instance.m_HeroCharList [i].m_iVnum == 14001) {
						sPos = new Vector3 (BattleMgr.s_Instance.m_HeroCharList [i].transform.position.x, 0f, BattleMgr.s_Instance.m_HeroCharList [i].transform.position.z);
						break;
					}
				}
			}

			// Cancels when the chosen target is more than 1.7 units from sPos. For example,
			// targetPos (3,0,0) against sPos (1,0,0) gives a distance of 2 and cancels, while
			// (2,0,0) gives 1 and goes on to the normal release.
			if (Vector3.Distance(BattleMgr.s_Instance.finalChar.targetPos,sPos) > 1.7f) {
				BattleMgr.s_Instance.finalChar = null;
				BattleMgr.s_Instance.finalBgImage.color = new Color(0f, 0f, 0f, 1f);
				BattleMgr.s_Instance.finalBgImage.gameObject.SetActive(false);

				// These three Vnum values go back to stand_active while guardUpBuff is set; all
				// other characters go back to stand.
				if (obj.m_iVnum == 12005 || obj.m_iVnum == 13010 || obj.m_iVnum == 15006)
				{
					if (obj.guardUpBuff)
					{
						obj.anim.PlayNow (EnumNames.GetName (AnimState.stand_active), 0f);
					}
					else
					{
						obj.anim.PlayNow (EnumNames.GetName (AnimState.stand), 0f);
					}
				}
				else
				{
					obj.anim.PlayNow (EnumNames.GetName (AnimState.stand), 0f);
				}

				// Undoes Down's FinalAnimation(0f, true, ...) calls on both sides.
				for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
				{
					if (BattleMgr.s_Instance.arrPlayerList[i] == null)
						continue;

					BattleMgr.s_Instance.arrPlayerList[i].FinalAnimation(1f, false, false);
				}

				for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
				{
					if (BattleMgr.s_Instance.arrMonsterList[i] == null)
						continue;

					BattleMgr.s_Instance.arrMonsterList[i].FinalAnimation(1f, false, false);
				}

				BattleMgr.s_Instance.finalTargeting = false;
				isDown = false;
				BattleMgr.s_Instance.skillDescInfo.HideInfo ();
				// Cancel paths call beforeSpeedBattle directly, and the commit path reaches it
				// through OnClick.
				BattleMgr.s_Instance.beforeSpeedBattle();

				return;
			}
		}

		if (isDown)
		{
			//----------------
			// 몇몇 궁꾹기 효과에 필요. gameObject.Down()을 보세용
			// 궁꾹기에 대상지정이 필요할 경우 관련되어 필수 적으로 수정될 사항들이 존재함. 알맞게 수정하지 않을 경우 버그가 발생 할 수 있음.
			//----------------
			isDown = false;

			// Exit sets finalTargeting true and Enter sets it false. Down, Exit, Enter, Up
			// therefore cancels here, while Down, Exit, Up keeps finalTargeting true and falls
			// through to cast.
			if (bExit && !BattleMgr.s_Instance.finalTargeting)
			{
				BattleMgr.s_Instance.finalChar = null;

				BattleMgr.s_Instance.finalBgImage.color = new Color (0f, 0f, 0f, 1f);
				BattleMgr.s_Instance.finalBgImage.gameObject.SetActive(false);

				if(obj.m_iVnum == 12005 || obj.m_iVnum == 13010 || obj.m_iVnum == 15006)
				{
					if(obj.guardUpBuff)
					{
						obj.anim.PlayNow(EnumNames.GetName(AnimState.stand_active), 0f);
					}
					else
					{
						obj.anim.PlayNow(EnumNames.GetName(AnimState.stand), 0f);
					}
				}
				else
				{
					obj.anim.PlayNow(EnumNames.GetName(AnimState.stand), 0f);
				}

				for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
				{
					if (BattleMgr.s_Instance.arrPlayerList[i] == null)
						continue;

					BattleMgr.s_Instance.arrPlayerList[i].FinalAnimation(1f, false, false);
				}

				for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
				{
					if (BattleMgr.s_Instance.arrMonsterList[i] == null)
						continue;

					BattleMgr.s_Instance.arrMonsterList[i].FinalAnimation(1f, false, false);
				}

				// 드래곤 원투펀치 궁극기일 때 적 아군 전체 연출 끔
				if (BattleMgr.IsDragonBattle()) {
					// Restores the extra dragon-battle call Down made on enemy slot 0.
					BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation (1f, false, false);
				}
				BattleMgr.s_Instance.skillDescInfo.HideInfo();
				BattleMgr.s_Instance.beforeSpeedBattle();
				// Cleared here and in OnClick, so the next press starts without a stale exit flag.
				bExit = false;

				return;
			}
		}
		else
		{
			// A release without a successful press only hides the description.
			BattleMgr.s_Instance.skillDescInfo.HideInfo ();
			return;
		}

		// 대상이 되는 캐릭터가 살아 있고
		// MP가 풀이고
		// 이동을 하지 않고
		// 궁극기를 사용 하지 않는 상황
		if (!obj.IsDeadHp() && obj.IsMaxMana() && !obj.IsRun() && !(obj.IsOnCC) && BattleMgr.s_Instance.IsPlaying()  && BattleMgr.s_Instance.m_iFinalSkillTime <= 0f && BattleMgr.s_Instance.m_bAbyssFinalSkill == false)
		{
			// The commit path runs when the recheck passes; any state change during the hold that
			// fails it leads to the cancel branch below.
			BattleMgr.s_Instance.finalChar = null;

			// When m_bSkillFinalEff is on, the dim background is reset and hidden; when it is off,
			// it stays visible at 0.82 alpha.
			if (BattleMgr.s_Instance.m_bSkillFinalEff) {
				BattleMgr.s_Instance.finalBgImage.color = new Color (0f, 0f, 0f, 1f);
				BattleMgr.s_Instance.finalBgImage.gameObject.SetActive (false);
			} else {
				BattleMgr.s_Instance.finalBgImage.color = new Color (0f, 0f, 0f, 0.82f);
			}

			BattleMgr.s_Instance.finalTargeting = false;

			// OnClick calls beforeSpeedBattle, resets bExit and starts the skill.
			OnClick ();
		}
		else
		{
			// Same restore as the cancel paths above: the description, finalChar, background and
			// finalTargeting are reset, then every character's FinalAnimation is undone.
			DBG.Log("SkillBtn Up Cancel");
			BattleMgr.s_Instance.skillDescInfo.HideInfo();
			BattleMgr.s_Instance.finalChar = null;
			BattleMgr.s_Instance.finalBgImage.color = new Color(0f, 0f, 0f, 1f);
			BattleMgr.s_Instance.finalBgImage.gameObject.SetActive(false);

			BattleMgr.s_Instance.finalTargeting = false;
			BattleMgr.s_Instance.beforeSpeedBattle();

			for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
			{
				if (BattleMgr.s_Instance.arrPlayerList[i] == null)
					continue;

				BattleMgr.s_Instance.arrPlayerList[i].FinalAnimation(1f, false, false);
			}

			for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
			{
				if (BattleMgr.s_Instance.arrMonsterList[i] == null)
					continue;

				BattleMgr.s_Instance.arrMonsterList[i].FinalAnimation(1f, false, false);
			}

			// 드래곤 원투펀치 궁극기일 때 적 아군 전체 연출 끔
			if (BattleMgr.IsDragonBattle()) {
				BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation (1f, false, false);
			}
		}
	}
	/// <summary>
	/// Marks that the pointer left the button during a held press; this matters only after Down has
	/// set finalChar.
	/// </summary>
	public void Exit()
	{
		if (!isDown)
			return;

		if (BattleMgr.s_Instance.finalChar != null)
		{
			bExit = true;
			BattleMgr.s_Instance.finalTargeting = true;
		}
	}

	/// <summary>
	/// Pointer came back: Up then sees bExit set with finalTargeting false and cancels.
	/// </summary>
	public void Enter()
	{
		if (!isDown)
			return;

		BattleMgr.s_Instance.finalTargeting = false;
	}

	/// <summary>
	/// Tap path, separate from the press gesture. Outside dragon battles it proceeds only in the
	/// tutorial for the three listed Vnum values.
	/// </summary>
	public void Click()
	{
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
			return;

		CharObj obj = null;
		if (BattleMgr.s_Instance.bAllyAttack)
		{
			obj = BattleMgr.s_Instance.m_HeroCharList[iIdx];
		}
		else
		{
			obj = BattleMgr.s_Instance.m_EnemyCharList[iIdx];
		}

		if (!BattleMgr.IsDragonBattle()) {
			if (EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial ||
				(obj.m_iVnum != 10004 && obj.m_iVnum != 12032 && obj.m_iVnum != 14011)) {
				return;
			}
		}

		// 튜토리얼 피 40 이상에서 여신 궁극기 사용 불가 (데이터 없음)
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial && obj.m_iVnum == 14011 && !obj.bTutoSkill)
			return;

		// 드래곤 필살 스킬 UI안보이기용
		if(BattleMgr.IsDragonBattle())
		{
			// The inverse of Down and Up's dragon rule: target types 5 and 9 use the press
			// gesture, and all others come through this tap.
			if(obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType == 5 || obj.baseObj.GetSkill(eSkillType.FINAL).m_iTargetType == 9)
			{
				return;
			}
		}

		// 대상이 되는 캐릭터가 살아 있고
		// MP가 풀이고
		// 이동을 하지 않고
		// 궁극기를 사용 하지 않는 상황
		if (!obj.IsDeadHp() && obj.IsMaxMana() && !obj.IsRun() && !(obj.IsOnCC) && BattleMgr.s_Instance.IsPlaying()  && BattleMgr.s_Instance.m_iFinalSkillTime <= 0f && BattleMgr.s_Instance.m_bAbyssFinalSkill == false)
		{
			// Casting is deferred to the coroutine so the freeze setup runs one frame before
			// OnClick.
			StartCoroutine (CoEndFinalSkill (obj));
		} 
	}

	// 한프레임 딜레이
	IEnumerator CoEndFinalSkill(CharObj obj)
	{
		// Same freeze and FinalAnimation setup as Down. yield return null resumes on the next
		// frame even at timeScale 0, and then OnClick fires the skill.
		Time.timeScale = 0;

		var heroList = new System.Collections.Generic.List<CharObj> ();
		var enemyList = new System.Collections.Generic.List<CharObj>();

		if (obj.IsPlayer ()) {
			heroList = BattleMgr.s_Instance.arrPlayerList;
			enemyList = BattleMgr.s_Instance.arrMonsterList;
		} else {
			heroList = BattleMgr.s_Instance.arrMonsterList;
			enemyList = BattleMgr.s_Instance.arrPlayerList;
		}

		for (int i = 0; i < heroList.Count; i++) {
			if (heroList [i] == null)
				continue;

			if (heroList [i] == obj) {
				heroList [i].FinalAnimation (0f, true, true);
			} else {
				heroList [i].FinalAnimation (0.0f, true, false);
			}
		}

		for (int i = 0; i < enemyList.Count; i++) {
			if (enemyList [i] == null)
				continue;

			enemyList [i].FinalAnimation (0.0f, true, false);
		}

		// 드래곤 원투펀치 궁극기일 때 적 아군 전체 연출 끔
		if (BattleMgr.IsDragonBattle()) {
			BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation (0.0f, true, false);
		}

		// Waits exactly one frame between the setup and the cast.
		yield return null;

		OnClick ();
	}
}
