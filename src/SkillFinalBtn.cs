/*
 * Toggles the final-skill effect setting (m_bSkillFinalEff). The static bSkillFinalEff holds the
 * chosen value and is saved as 0 or 1 under "SkillFinal". While a final skill is running
 * (m_iFinalSkillTime above zero), a click changes only this value and the saved preference, and
 * Update copies it into BattleMgr once the timer ends. The button is hidden in tutorial stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillFinalBtn : MonoBehaviour {

	public Image skillFinalBtn;
	public Sprite skillFinalOnImg;
	public Sprite skillFinalOffImg;
	public GameObject lightImg;
	public BattleHelpInfo descObj;
	public Text descText;

	/// <summary>
	/// Static, so the choice is shared by every instance; Start reloads it from BattleMgr.
	/// </summary>
	private static bool bSkillFinalEff = true;

	void Start()
	{
		if(EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
		{
			gameObject.SetActive (false);
		}

		bSkillFinalEff = BattleMgr.s_Instance.m_bSkillFinalEff;

		if(bSkillFinalEff == true)
		{
			skillFinalBtn.sprite = skillFinalOnImg;
			lightImg.SetActive (true);
		}
		else
		{
			skillFinalBtn.sprite = skillFinalOffImg;
			lightImg.SetActive (false);
		}
	}

	void Update()
	{
		// Copies the deferred choice into BattleMgr only when no final skill is in progress.
		if(BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
		{
			if(BattleMgr.s_Instance.m_bSkillFinalEff != bSkillFinalEff)
			{
				BattleMgr.s_Instance.m_bSkillFinalEff = bSkillFinalEff;
			}
		}
			
		// Just after the sync above the two values match, so this refresh runs only while a final
		// skill is still in progress.
		if(BattleMgr.s_Instance.m_bSkillFinalEff != bSkillFinalEff)
		{
			if(bSkillFinalEff == true)
			{
				skillFinalBtn.sprite = skillFinalOnImg;
				lightImg.SetActive (true);
			}
			else
			{
				skillFinalBtn.sprite = skillFinalOffImg;
				lightImg.SetActive (false);
			}
		}
	}

	public void OnClick()
	{
		if(BattleMgr.s_Instance.IsGameOver()) return;

		// During a final skill, BattleMgr is left unchanged and no description is shown.
		if(BattleMgr.s_Instance.m_iFinalSkillTime > 0f) 
		{
			if (bSkillFinalEff) {
				bSkillFinalEff = false;

				skillFinalBtn.sprite = skillFinalOffImg;
				lightImg.SetActive(false);
			} 
			else 
			{
				bSkillFinalEff = true;

				skillFinalBtn.sprite = skillFinalOnImg;
				lightImg.SetActive(true);
			}

			PlayerPrefsMgr.SaveValue("SkillFinal", System.Convert.ToInt32(bSkillFinalEff));
		}
		else
		{
			if(bSkillFinalEff == true)
			{
				bSkillFinalEff = false;
				BattleMgr.s_Instance.m_bSkillFinalEff = bSkillFinalEff;

				skillFinalBtn.sprite = skillFinalOffImg;
				lightImg.SetActive(false);

				// The description text is shown only when the change applies immediately.
				ShowDesc(false);
			}
			else
			{
				bSkillFinalEff = true;
				BattleMgr.s_Instance.m_bSkillFinalEff = bSkillFinalEff;

				skillFinalBtn.sprite = skillFinalOnImg;
				lightImg.SetActive(true);

				ShowDesc(true);
			}

			PlayerPrefsMgr.SaveValue("SkillFinal", System.Convert.ToInt32(bSkillFinalEff));
		}
	}

	private void ShowDesc(bool bOn)
	{
		if(descObj == null) return;

		if(bOn)
		{
			descText.text = Translation.GetStr(444);
		}
		else
		{
			descText.text = Translation.GetStr(445);
		}

		descObj.ShowHelpInfo(1f);
	}
}
