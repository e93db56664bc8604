/*
 * Drives one training school slot through three looks: locked and waiting to be bought with gems,
 * open and empty, or open with a hero in training or finished. OnVisible binds a TrainingSlotInfo,
 * syncs it with the trainingProductionDic entry for its slotNum and sets up the fixed parts.
 * Update then syncs the same entry every frame and refreshes the countdown, gauge and buttons from
 * CurrentState. When a slot reaches Done with fxTriggerOn set, a coroutine plays staggered stat
 * text effects. The button handlers pass the slot number or hero to the training school popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingSlotCell : MonoBehaviour
{
	public GameObject notBuy;
	public GameObject activate;

	public GameObject injectHeroIcon;
	public GameObject heroIconObj;
	public Image heroIcon;
	public Image gradeFrame;
	public Image battleTypeIcon;
	public Image starGradeIcon;
	public UIImageFont lvFont;
	public Text gradeText;
	public Image raceImage;
	public Image rankImage;

	public LocalizedText slotOpenBtnLabel;
	public LocalizedText SelectTrainBtnLabel;
	public LocalizedText trainedValueLabel;

    public GameObject slotOpenBtn;
    public GameObject trainingDoneBtn;
    public GameObject startTrainingBtn;
    public GameObject nowCompleteBtn;

	public LocalizedText nowCompleteLabel;
	public UIImageFont requireLordLv;
	public Image trainingGuage;
	public LocalizedText remainTimeLabel;

	public GameObject[] gradeGroup;
	public GameObject levelUpEff;
	public Image backImage;
	public Sprite enableBG;
	public Sprite disableBG;

	/// <summary>
	/// Bound by OnVisible; while it is null, Update does nothing.
	/// </summary>
	TrainingSlotInfo visibleInfo;
	/// <summary>
	/// Key into EpicTales.trainingProductionDic, copied from the bound info in OnVisible.
	/// </summary>
	int slotNum;

	/// <summary>
	/// Effect prefab loaded on the first effect run and cached for later runs.
	/// </summary>
	GameObject mg_AbilityTextEffPrefab;

	void Start()
	{
	}
	void Update ()
	{
		if (visibleInfo != null)
		{
			// The production entry is read again every frame, so changes made to it elsewhere
			// reach this cell.
			visibleInfo.SetProductInfo(EpicTales.s_Instance.trainingProductionDic[slotNum]);

			if (visibleInfo.isOpen)
			{
				switch (visibleInfo.CurrentState)
				{
					case TrainingSlotInfo.SlotState.Empty:
					{
						remainTimeLabel.text = Translation.GetStr(2120);
						// Byte channel values are divided by 255 because Color takes floats from 0
						// to 1; OnVisible uses the same tone for its empty-slot text.
						remainTimeLabel.color = new Color(255f / 255f, 241f / 255f, 186f / 255f);
						break;
					}
					case TrainingSlotInfo.SlotState.Done:
					{
						// The check means Status is reset to 0 in both the shared entry and the
						// bound info only on the first Done frame.
						if (EpicTales.s_Instance.trainingProductionDic[slotNum].Status != 0)
						{
							EpicTales.s_Instance.trainingProductionDic[slotNum].Status = 0;
							visibleInfo.status = 0;
	
						}

						RefreshTextUi();

						// StartFx clears fxTriggerOn, so the effect starts once per trigger even
						// though Update runs every frame.
						if (visibleInfo.fxTriggerOn == true)
						{
                            StartFx();
						}

                        break;
					}
					case TrainingSlotInfo.SlotState.Training:
					{
                        // A Training state with isTraining false is treated as finished: status
                        // goes to 0 in both places, and OnVisible rebuilds the whole cell.
                        if (visibleInfo.isTraining)
                        {
                            nowCompleteLabel.text = visibleInfo.NowCompleteFee.ToString();
                            RefreshTextUi();
                        }
                        else
                        {
							//TrainingDone
							EpicTales.s_Instance.trainingProductionDic[slotNum].Status = 0;
                            visibleInfo.status = 0;
							OnVisible(visibleInfo);
                        }
                        break;
					}
				}
			}
		}
	}




	void StartFx()
	{
		// Cleared before the coroutine starts so the next Update does not start it again.
		visibleInfo.fxTriggerOn = false;
		StartCoroutine("CoStatEff");
	}

	/// <summary>
	/// Spawns six text effects at the cell's center. The first shows the completed value with a UI
	/// sound and a level-up effect on the hero icon. After 0.5 s it shows HitPoint, then
	/// AttackDamage, AbilityPower, Armor and Resistance at 0.2 s gaps, so the last one starts about
	/// 0.5 + 4 × 0.2 = 1.3 s in.
	/// </summary>
	IEnumerator CoStatEff()
	{
		if (mg_AbilityTextEffPrefab == null)
			mg_AbilityTextEffPrefab = BundleResources.Load<GameObject>("Prefabs/UI/UIEff/TrainingTextEff");


		GameObject sobj = null;

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;

        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(1, -1, false);
		sobj.GetComponent<AbilityTextEff>().StartEff(visibleInfo.fxCompleteVal, true);
        UIManager.s_Instance.ShowLevelUp02Eff(heroIcon.transform.position);
		yield return new WaitForSeconds(0.50f);

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;
		sobj.GetComponent<AbilityTextEff>().StartEff(eAbilityType.HitPoint);
		yield return new WaitForSeconds(0.20f);

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;
		sobj.GetComponent<AbilityTextEff>().StartEff(eAbilityType.AttackDamage);
		yield return new WaitForSeconds(0.20f);

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;
		sobj.GetComponent<AbilityTextEff>().StartEff(eAbilityType.AbilityPower);
		yield return new WaitForSeconds(0.20f);

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;
		sobj.GetComponent<AbilityTextEff>().StartEff(eAbilityType.Armor);
		yield return new WaitForSeconds(0.20f);

		sobj = GameObject.Instantiate(mg_AbilityTextEffPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		sobj.transform.SetParent(transform);
		sobj.transform.localPosition = Vector3.zero;
		sobj.transform.localScale = Vector3.zero;
		sobj.GetComponent<AbilityTextEff>().StartEff(eAbilityType.Resistance);
	}




	public void OnVisible(TrainingSlotInfo info)
    {
        // slotNum is set first because the lookup below uses it.
        slotNum = info.slotNum;

        visibleInfo = info;
		// When the entry's HeroID differs from the bound hero, the info is refreshed from the
		// entry before anything is drawn.
		if (visibleInfo.HeroVnum != EpicTales.s_Instance.trainingProductionDic[slotNum].HeroID)
		{
			visibleInfo.SetProductInfo(EpicTales.s_Instance.trainingProductionDic[slotNum]);
		}

        // Resets the lock visuals (activate and notBuy off, enabled background) before either
        // branch turns on its own parts.
        ReleaseLock();

		if (visibleInfo.isOpen == false)                                                 // 사용하지 않는 슬롯이면
		{
			// 교육 Slot 오픈이 가능한 상태
			SetReadyToOpen();
		}
		else
		{
			// 사용하는 교육 슬롯
			SetActivateSlot();

			// No hero, or status 2, shows the empty look: hero placeholder and start button on,
			// gauge and instant-complete button off, a "0/0" value and the empty text. The early
			// return skips all hero fields.
			if (visibleInfo.HeroVnum <= 0 || visibleInfo.status == 2)
			{
				injectHeroIcon.SetActive(true);
				heroIconObj.SetActive(false);
				nowCompleteBtn.SetActive(false);
				trainedValueLabel.text = string.Format("0/0", 0, 0);
				trainingGuage.gameObject.SetActive(false);

				startTrainingBtn.SetActive(true);

				remainTimeLabel.text = Translation.GetStr(2120);
				remainTimeLabel.color = new Color(255f / 255f, 241f / 255f, 186f / 255f);
				return;
			}
			else
			{
				startTrainingBtn.SetActive(false);
				injectHeroIcon.SetActive(false);
				heroIconObj.SetActive(true);
				trainingGuage.gameObject.SetActive(true);
			}

			// 교육중인 장수가 배치된 슬롯    또는 교육은 끝났지만 교육완료를 안누른 경우 & 교육이 완료된 경우
			BaseObj heroObj = EpicTales.s_Instance.baseObjDic[visibleInfo.HeroVnum];
			heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(heroObj.heroElement.heroIcon);

			gradeFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(heroObj.m_iUpgrade);
			battleTypeIcon.sprite = EpicTales.s_Instance.getHeroClassIcon(heroObj.heroElement.heroClass);

			lvFont.SetText(heroObj.m_iHeroLevel.ToString());

			starGradeIcon.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(heroObj.m_iGrade);
			gradeText.text = heroObj.m_iGrade.ToString();

			nowCompleteLabel.text = visibleInfo.NowCompleteFee.ToString();

			rankImage.sprite = EpicTales.s_Instance.getHeroRankIcon(heroObj.m_eHeroRank);
			raceImage.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(heroObj.m_eHeroRace);

			RefreshTextUi();

			// 그레이드 할 수 있는 레벨전까지 그레이드 표시 비표기~
			if (heroObj.m_iGrade == 0)
			{
				// Null entries in gradeGroup are skipped in both loops.
				for (int i = 0; i < gradeGroup.Length; i++)
				{
					if (gradeGroup[i] != null)
					{
						gradeGroup[i].SetActive(false);
					}
				}
			}
			else
			{
				for (int i = 0; i < gradeGroup.Length; i++)
				{
					if (gradeGroup[i] != null)
					{
						gradeGroup[i].SetActive(true);
					}
				}
			}

			// This only writes a debug log; it does not change the display.
			if (heroObj.m_iTraining == heroObj.m_iMaxTrainingCount)
			{
				DBG.Log("Hey you not come in here : " + heroObj.m_iVnum);
			}

		}
	}

	void RefreshTextUi()
	{
		// Only Training and Done change anything here; any other state leaves the widgets as they
		// are.
		switch (visibleInfo.CurrentState)
		{
			case TrainingSlotInfo.SlotState.Training:
				
				trainingGuage.fillAmount = visibleInfo.currentCompleteTrainingPt / visibleInfo.destTrainingPoint;
				trainedValueLabel.text = string.Format("{0}/{1}", visibleInfo.currentCompleteTrainingPt, visibleInfo.destTrainingPoint);

				// The label shows remainTime minus TimeManager.realtimeSinceStartup, and the int
				// cast truncates toward zero: 500.7 minus 380.2 gives 120.5, shown as 120.
				float remainTime = visibleInfo.remainTime - TimeManager.realtimeSinceStartup;
				remainTimeLabel.text = EpicTales.s_Instance.RemainTimeToString2((int)remainTime);
				remainTimeLabel.color = new Color(0, 255f / 255f, 0);

				nowCompleteLabel.text = visibleInfo.NowCompleteFee.ToString();
				nowCompleteBtn.SetActive(true);
				trainingDoneBtn.SetActive(false);
				break;
			case TrainingSlotInfo.SlotState.Done:
				trainingGuage.fillAmount = 1f;
				trainedValueLabel.text = string.Format("{0}/{1}", visibleInfo.destTrainingPoint, visibleInfo.destTrainingPoint);

				remainTimeLabel.text = Translation.GetStr(2121);
				// Yellow (255, 222, 0 scaled to 0–1) marks a finished slot, against green while
				// training.
				remainTimeLabel.color = new Color(255f / 255f, 222f / 255f, 0);

				nowCompleteBtn.SetActive(false);
				trainingDoneBtn.SetActive(true);
				break;
		}
	}

	public void SlotSelect()
	{
		// Taps on a locked slot are ignored.
		if(visibleInfo.isOpen == false)
		{
			return;
		}

		if(UIManager.s_Instance.m_TrainingShcoolPopup != null)
		{
			UIManager.s_Instance.m_TrainingShcoolPopup.ShowDirectHeroQuestion(visibleInfo.HeroVnum);
		}
	}

	public void SelectHero()
	{
		if(UIManager.s_Instance.m_TrainingShcoolPopup != null)
		{
			// Choosing a hero is blocked while the done button is showing.
			if(trainingDoneBtn.activeSelf)
			{
				return;
			}
			// Status 0 or no hero opens hero selection for this slot; otherwise the popup asks
			// about the hero already in the slot.
			if (visibleInfo.status == 0 || visibleInfo.HeroVnum == 0)
			{
				UIManager.s_Instance.m_TrainingShcoolPopup.ShowHeroSelectPopup(visibleInfo.slotNum);
			}
			else
			{
				int nEmptySlot = visibleInfo.HeroVnum;
				UIManager.s_Instance.m_TrainingShcoolPopup.ShowDirectHeroQuestion(nEmptySlot);
			}
		}
	}

    void SetReadyToOpen()
    {
		notBuy.SetActive(true);
		backImage.sprite = disableBG;
        remainTimeLabel.text = Translation.GetStr(2122);
		slotOpenBtnLabel.text = visibleInfo.needSlotOpenGemFee.ToString();
    }

    void SetActivateSlot()
    {
		// Shows the active layer with the instant-complete button; OnVisible and RefreshTextUi
		// then swap buttons to match the state.
		activate.SetActive(true);
        slotOpenBtn.SetActive(false);
        trainingDoneBtn.SetActive(false);
        nowCompleteBtn.SetActive(true);
    }

    void ReleaseLock()
    {
		activate.SetActive(false);
        notBuy.SetActive(false);
		backImage.sprite = enableBG;
    }

    public void SlotOpen()
    {
        if (UIManager.s_Instance.m_TrainingShcoolPopup != null)
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.ShowUnlockQuestion(visibleInfo.slotNum);
        }
    }

    public void DoneTraining()
    {
        // Finishing is passed on only when the info's doneBtnActivate flag is set.
        if (UIManager.s_Instance.m_TrainingShcoolPopup != null && visibleInfo.doneBtnActivate)
		{
            UIManager.s_Instance.m_TrainingShcoolPopup.DoFinishTraining(visibleInfo.slotNum);
		}
    }

    public void ShowDetailInfo()
    {
        if(visibleInfo.isOpen == false)
        {
            return;
        }
        // Uses the same rule as SelectHero: status 0 or no hero goes to hero selection, anything
        // else to the training detail popup.
        if (visibleInfo.status == 0 || visibleInfo.HeroVnum == 0)
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.ShowHeroSelectPopup(visibleInfo.slotNum);
        }
        else
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.ShowTrainingDetailPopup(visibleInfo.slotNum);
        }
    }

    public void DoCompleteNow()
    {
        UIManager.s_Instance.m_TrainingShcoolPopup.DoCompleteNow(visibleInfo.slotNum);
    }
}
