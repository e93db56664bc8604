/*
 * Battle speed toggle. The static bDoubleSpeed holds 0 or 1 and is saved under "BattleSpeed".
 * While bLockBtn is set or the MaxFinalSkillMgr or TouchGageMgr overlay is active, a click changes
 * only this value and the saved preference; Update copies it into m_iSpeedBattle once both are
 * clear. Sprite and light follow the value: 0 shows speed_1Img with the light off, 1 shows
 * speed_1_5Img with the light on. The button is hidden in tutorial stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpBattleBtn : MonoBehaviour {

	public Image autoBtn;
	public Sprite speed_1Img;
	public Sprite speed_1_5Img;
	public GameObject lightImg;
	public BattleHelpInfo descObj;
	public Text descText;

	/// <summary>
	/// Static, so the value is shared by every instance; Start reloads it from BattleMgr.
	/// </summary>
	private static int bDoubleSpeed = 0;

	void Start()
	{
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial) {
			gameObject.SetActive (false);
		}

		bDoubleSpeed = BattleMgr.s_Instance.m_iSpeedBattle;

		switch(bDoubleSpeed)
		{
		case 0:
			autoBtn.sprite = speed_1Img;
			lightImg.SetActive (false);
			break;
		case 1:
			autoBtn.sprite = speed_1_5Img;
			lightImg.SetActive (true);
			break;
		}
	}

	void Update()
	{
		// Applies the deferred value only when the button is unlocked and no overlay is active.
		if (BattleMgr.s_Instance.bLockBtn == false && GetFinalactive () == false) {
			if(BattleMgr.s_Instance.m_iSpeedBattle != bDoubleSpeed)
			{
				BattleMgr.s_Instance.m_iSpeedBattle = bDoubleSpeed;
			}
		}

		if(BattleMgr.s_Instance.m_iSpeedBattle != bDoubleSpeed)
		{
			switch(bDoubleSpeed)
			{
			case 0:
				autoBtn.sprite = speed_1Img;
				lightImg.SetActive (false);
				break;
			case 1:
				autoBtn.sprite = speed_1_5Img;
				lightImg.SetActive (true);
				break;
			}
		}
	}

	public void OnClick()
	{
		if(BattleMgr.s_Instance.IsGameOver()) return;
		
		if(BattleMgr.s_Instance.bLockBtn == true || GetFinalactive() == true) 
		{
			bDoubleSpeed++;

			// Cycles between the two values: 0 becomes 1, and 1 becomes 2, which wraps to 0.
			if(bDoubleSpeed >= 2)
			{
				bDoubleSpeed = 0;
			}

			switch(bDoubleSpeed)
			{
			case 0:
				autoBtn.sprite = speed_1Img;
				lightImg.SetActive (false);
				break;
			case 1:
				autoBtn.sprite = speed_1_5Img;
				lightImg.SetActive (true);
				break;
			}

			// The locked path saves the choice but leaves m_iSpeedBattle for Update to apply
			// later.
			PlayerPrefsMgr.SaveValue("BattleSpeed", bDoubleSpeed);
		}
		else
		{
			bDoubleSpeed++;

			if(bDoubleSpeed >= 2)
			{
				bDoubleSpeed = 0;
			}
			
			BattleMgr.s_Instance.m_iSpeedBattle = bDoubleSpeed;

			switch(BattleMgr.s_Instance.m_iSpeedBattle)
			{
			case 0:
				autoBtn.sprite = speed_1Img;
				lightImg.SetActive (false);

				ShowDesc(false);
				break;
			case 1:
				autoBtn.sprite = speed_1_5Img;
				lightImg.SetActive (true);

				ShowDesc(true);
				break;
			}

			PlayerPrefsMgr.SaveValue("BattleSpeed", bDoubleSpeed);
		}
	}

	bool GetFinalactive()
	{
		// True when either singleton exists and its GameObject is active itself; activeSelf
		// ignores whether its parents are active.
		return ((MaxFinalSkillMgr.s_Instance != null && MaxFinalSkillMgr.s_Instance.gameObject.activeSelf == true) ||
			(TouchGageMgr.s_Instance !=null && TouchGageMgr.s_Instance.gameObject.activeSelf == true));
	}

	private void ShowDesc(bool bOn)
	{
		if(descObj == null) return;

		if(bOn)
		{
			descText.text = Translation.GetStr(446);
		}
		else
		{
			descText.text = Translation.GetStr(447);
		}

		descObj.ShowHelpInfo(1f);
	}

	private void ShowDesc2()
	{
		if(descObj == null) return;
		
		// Shows a fixed text instead of the on/off texts used by ShowDesc.
		descText.text = Translation.GetStr(6106);

		descObj.ShowHelpInfo(1f);
	}
}
