/*
 * Drives the result screen of a card compose. OnEnable hides both backgrounds until ShowBg turns
 * them on. SetFinishTarget fills the result slot, shows either bigSuccess or success, and finds
 * the "dm_character" child. Update then polls that child every frame; once it is active, the
 * victory coroutine starts once. The coroutine plays the victory animation on the hero, and on a
 * second hero for three character sets, waits for its length and then returns the heroes to the
 * stand pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationCardComposeEffect : MonoBehaviour
{
	public HeroSlotInfo finishHeroSlot;
	public HeroSlotInfo leftHeroSlot;
	public HeroSlotInfo rightHeroSlot;

	public GameObject bg;
	public GameObject touchBg;

	public GameObject bigSuccess;
	public GameObject success;

	/// <summary>
	/// Set only by the three-argument SetFinishTarget. While it is null, Update does nothing, so
	/// the count-only overload never starts the victory animation.
	/// </summary>
	GameObject mg_HeroPos;
	/// <summary>
	/// Set before the coroutine starts, so Update cannot start it twice. Nothing here clears it, so
	/// the victory plays at most once per instance.
	/// </summary>
	bool mb_Victory = false;

	void OnEnable()
	{
		bg.SetActive(false);
		touchBg.SetActive(false);
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (mb_Victory)
			return;

		if (mg_HeroPos == null)
			return;

		if (mg_HeroPos.activeSelf)
		{
			mb_Victory = true;
			StartCoroutine("HeroComposeVictory");
		}
	}

	System.Collections.IEnumerator HeroComposeVictory()
	{
		GameObject HeroPos = mg_HeroPos.transform.FindChild("Hero_Position").gameObject;

		Transform tHero = HeroPos.transform.GetChild(0);
		float fVictoryAniTime = 0f;
		CharObj m_CharObj = tHero.GetComponent<CharObj>();
		RuntimeAnimAdder m_runAnimObj = tHero.GetComponent<RuntimeAnimAdder>();

		fVictoryAniTime = m_runAnimObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true); ;

		RuntimeAnimAdder m_runAnimEmilyObj = m_runAnimObj;

		//에밀리 있으면 추가해준다
		if (m_CharObj.m_iVnum == (int)DM_CHAR_SET.OSWALD_ER_SE_TUTO
			|| m_CharObj.m_iVnum == (int)DM_CHAR_SET.ODEN_ER_SE
			|| m_CharObj.m_iVnum == (int)DM_CHAR_SET.HALLOWEEN)
		{
			// These sets keep a second character as child 1 of Hero_Position. Its victory length
			// replaces the first hero's, so the wait follows the second animation.
			Transform tEmilyHero = HeroPos.transform.GetChild(1);
			CharObj m_EmilyCharObj = tEmilyHero.GetComponent<CharObj>();
			m_runAnimEmilyObj = tEmilyHero.GetComponent<RuntimeAnimAdder>();

			fVictoryAniTime = m_runAnimEmilyObj.Play(EnumNames.GetName(AnimState.victory), 0.05f, true);
		}


		yield return new WaitForSeconds(fVictoryAniTime);

		//다시 서기.
		if (HeroPos.activeSelf && m_runAnimObj != null)
		{
			// The stand pose is restored only while Hero_Position is still active after the wait.
			m_runAnimObj.PlayNow(EnumNames.GetName(AnimState.stand_pose));

			if (m_CharObj.m_iVnum == (int)DM_CHAR_SET.OSWALD_ER_SE_TUTO
				|| m_CharObj.m_iVnum == (int)DM_CHAR_SET.ODEN_ER_SE
				|| m_CharObj.m_iVnum == (int)DM_CHAR_SET.HALLOWEEN)
			{
				m_runAnimEmilyObj.PlayNow(EnumNames.GetName(AnimState.stand_pose));
			}
		}
	}

	public void SetFinishTarget(int vnum, int grade, bool bSuccess)
	{
		mg_HeroPos = transform.FindChild("dm_character").gameObject;

		if (bSuccess)
		{
			bigSuccess.SetActive(true);
			success.SetActive(false);
		}
		else
		{
			bigSuccess.SetActive(false);
			success.SetActive(true);
		}

		finishHeroSlot.SettingHero(EpicTales.s_Instance.baseObjDic[vnum], grade);
	}

	//카드 없을때
	public void SetFinishTarget(int vnum, int count)
	{
		// Passes vnum and count straight to the slot without a baseObjDic lookup, and leaves
		// mg_HeroPos unset.
		finishHeroSlot.SettingHero(vnum, count);
	}

	public void SetLeftTarget(int vnum)
	{
		leftHeroSlot.SettingHero(EpicTales.s_Instance.baseObjDic[vnum]);
	}

	public void SetRightTarget(int vnum)
	{
		rightHeroSlot.SettingHero(EpicTales.s_Instance.baseObjDic[vnum]);
	}

	public void ShowBg()
	{
		bg.SetActive(true);
		touchBg.SetActive(true);
	}

	public void SoundPlay()
	{
		if (EpicTales.s_Instance != null)
		{
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(10);
		}
	}
}
