/*
 * Drives an event boss raid's result panel and its encounter popup. Awake puts the win and lose
 * number widgets into lists in the order win, lose, matching the resultBg order, so ShowResult can
 * pick a set with one index. ShowResult switches between the win and lose objects, sets the
 * kill-count labels and background scale by raid type, and writes the numbers. showEncounterLabel
 * shows a label and, a second later, the popup; ClickCancle hides both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventBossRaidResult : MonoBehaviour 
{
	public GameObject win;
	public GameObject lose;

	public GameObject encounterLabel;
	public GameObject encounterPopup;
	
	public AutoMakeSpriteNumber winGainDmg;
	public AutoMakeSpriteNumber winTotDmg;
	public AutoMakeSpriteNumber winKillCount;
	public AutoMakeSpriteNumber loseGainDmg;
	public AutoMakeSpriteNumber loseTotDmg;
	public AutoMakeSpriteNumber loseKillCount;

	public GameObject[] ToTKillCOuntLabel;
	public RectTransform[] resultBg;				// 0 = win, 1 = lose
	
	/// <summary>
	/// Index 0 holds the win widget and 1 the lose widget, as filled in Awake.
	/// </summary>
	List<AutoMakeSpriteNumber> gainDmgs = new List<AutoMakeSpriteNumber>();
	List<AutoMakeSpriteNumber> totDmgs = new List<AutoMakeSpriteNumber>(); 
	List<AutoMakeSpriteNumber> killCounts = new List<AutoMakeSpriteNumber>();


	void Awake()
	{
		gainDmgs.Add(winGainDmg);
		gainDmgs.Add(loseGainDmg);

		totDmgs.Add(winTotDmg);
		totDmgs.Add(loseTotDmg);

		killCounts.Add(winKillCount);
		killCounts.Add(loseKillCount);
	}


	public void showEncounterLabel()
	{
		// The object is activated first because a coroutine can't start on an inactive GameObject.
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		StartCoroutine(showPopup());
	}

	private IEnumerator showPopup()
	{
		
		encounterLabel.SetActive(true);
		yield return new WaitForSeconds(1);
		encounterPopup.SetActive(true);

	}

	public void ShowResult(bool win, long gainDmg, long totDmg, int killCount)
	{
		int index = 0;

		if(!win)
		{
			index = 1;

			this.win.SetActive(false);
			lose.SetActive(true);
		}
		else
		{
			this.win.SetActive(true);
			lose.SetActive(false);
		}
		
		// Individual raids hide the kill-count labels and squash the background to 0.6 of its
		// height. Ranking raids show the labels at full scale. Any other type leaves the labels as
		// they are.
		Vector3 Result = new Vector3(1.0f, 1.0f, 1.0f);

		if(EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Individual)
		{
			for(int i = 0; i < ToTKillCOuntLabel.Length; i++)
			{
				ToTKillCOuntLabel[i].SetActive(false);
			}
			Result = new Vector3(1.0f, 0.6f, 1.0f);
		}
		else if(EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Ranking)
		{
			for(int i = 0; i < ToTKillCOuntLabel.Length; i++)
			{
				ToTKillCOuntLabel[i].SetActive(true);
			}
		}

		resultBg[index].transform.localScale = Result;

		// The lists are empty if ShowResult runs before Awake has, so Awake is called here to fill
		// them before indexing.
		if(gainDmgs.Count == 0)
		{
			Awake();
		}

		gainDmgs[index].SetSpriteLong(gainDmg,false);
		totDmgs[index].SetSpriteLong(totDmg,false);
		killCounts[index].SetSpriteNumber(killCount,false);
	}

	public void ClickGoRaidMenu()
	{
		SceneManager.s_Instance.ChangeSceneAndGoToEventBossRaid();

		EpicTales.s_Instance.splashScreen.ShowSplash(false);
	}

	 public void ClickCancle()
	{
		encounterPopup.SetActive(false);
		encounterLabel.SetActive(false);
	}


}
