/*
 * Main fusion menu screen. SettingMenu instantiates the effect prefab on first call, fills crystal
 * counts from the item inventory and attribute point counts, clears the escape-key block, and ends
 * tutorial 39 if it is active. SettingMenu is also the callback that every FusionMenuEff coroutine
 * ends with. Click handlers open the soul stone, extraction and exchange popups. The Eff methods
 * play a sound and forward to the effect object, which exists only after SettingMenu has run once.
 * Enabling or disabling the menu toggles the effect object and the looping sound.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Locus.NetMessage;

public class FusionMenuManager : UIMenu
{
	public GameObject 	mg_FusionMenuEffPrefab;

	public GameObject 	mg_TestBtn;

	public Text[]		mt_CrystalCount;
	public Text[]		mt_AttributeCount;

	private bool 			mb_SendTest;

	private FusionMenuEff 	m_FusionMenuEff;

	public FusionMenuManager()
	{}

	public void Start()
	{
		// The test button is hidden at start, so ClickTest is reachable only if something enables
		// it again.
		mg_TestBtn.SetActive(false);
	}

	public void OnDisable()
	{
		// The effect object is instantiated without a parent, so it must be toggled along with the
		// menu.
		if(m_FusionMenuEff != null)
		{
			m_FusionMenuEff.gameObject.SetActive(false);
		}

		EpicTales.s_Instance.m_audioBoxMgr.StopUILoopSound();
	}

	public void OnEnable()
	{
		if(m_FusionMenuEff != null)
		{
			m_FusionMenuEff.gameObject.SetActive(true);
		}

		EpicTales.s_Instance.m_audioBoxMgr.PlayUILoopSound(0); // 무한 신성한 동굴 사운드
	}

	public void ClickPointAdd()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.FusionSoulStoneInvenPopup, false);
		UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SettingPopup();
	}


	public void SettingMenu()
	{
		// Clears the escape block that the popups set before their requests.
		if(GoodsCanvas.s_Instance != null)
		{
			GoodsCanvas.s_Instance.bNotClickEscape = false;
		}


		if(m_FusionMenuEff == null)
		{
			GameObject oEff = (GameObject)Instantiate(mg_FusionMenuEffPrefab, Vector3.zero, Quaternion.identity);
			m_FusionMenuEff = oEff.GetComponent<FusionMenuEff>();
		}

		// Crystal slot i reads fusionElementDic[i]. A crystal missing from the inventory counts as
		// zero.
		for(int i = 0; i < mt_CrystalCount.Length; i++)
		{
			int Crystalvnum = EpicTales.s_Instance.m_protoDataMgr.fusionElementDic[i].UpgradeNeedCrystalVnum;

					int CrystalCount = 0;

					if(EpicTales.s_Instance.itemInven.ContainsKey(Crystalvnum))
					{
						CrystalCount = EpicTales.s_Instance.itemInven[Crystalvnum].Count;
					}
					else
					{
						CrystalCount = 0;
					}

					mt_CrystalCount[i].text = CrystalCount.ToString();
		}

		// The loop is bounded by the point list, so mt_AttributeCount needs at least as many
		// entries.
		for(int i = 0; i < EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint.Count; i++)
		{
			mt_AttributeCount[i].text = EpicTales.s_Instance.m_ProductionFusion.mlst_AttributePoint[i].ToString();
		}

		if(EpicTales.IsTutorial(39))
		{
			EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(39));

		}
	}

	public void ClickExtraction(int index)
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.FusionExtractionPopup, false);
		// Shifted by one: button 0 opens extraction for element 1.
		UIManager.s_Instance.m_FusionExtractionPopup.SettingPopup(index + 1);
	}

	public void ClickUpgrade(int index)
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.FusionExchangePopup, false);
		// The exchange popup receives the unshifted index.
		UIManager.s_Instance.m_FusionExchangePopup.SettingPopup(index);
	}
	
	public void ClickTest()
	{
		if(mb_SendTest) { return; }

		mb_SendTest = true;

		StartCoroutine("coSendAllAddTest");
	}

	private IEnumerator coSendAllAddTest()
	{
		// On success, the reply replaces the production state. Five items are then added locally:
		// vnums 63001 to 63005, with 10 of each.
		var res = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionFusion>("sendProductionFusionAddTest");
        yield return res.WaitUntilDoneWithLoadingBar();
		if(res.IsSucceeded)
		{
			EpicTales.s_Instance.SetProductionInfo(res.Result);

			for(int i = 1; i <= 5; i++)
			{
				SvrRewardItem sri = new SvrRewardItem();
				sri.Vnum = 63000 + i;
				sri.Cnt = 10;

				EpicTales.s_Instance.AddRewardItemToInven(sri);
			}

			SettingMenu();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(res);
			DBG.Log(res.ReturnCode);
		}
		// Reached on both paths, so a failed test request also unlocks the button.
		mb_SendTest = false;
	}

	// 연금술사 스톤 교환 - 이펙트와 다시 셋팅
	public void ExchangeEff()
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(33); // 신성석 교환

		// m_FusionMenuEff is null until SettingMenu has run at least once.
		m_FusionMenuEff.ShowExchangeEff();
	}

	// 연금술사 속성추출 - 이펙트와 다시 셋팅
	public void ExtractionEff(int Index, List<SvrRewardItem> items)
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(32); // 속성 추출
		
		m_FusionMenuEff.ShowExtractionEff(Index, items);
	}

	// 연금술사 크리스탈 업그레이드 - 이펙트와 다시 셋팅
	public void UpgradeEff(int Index)
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(34); // 크리스탈 업그레이드

		m_FusionMenuEff.ShowUpgradeEff(Index);
	}

	public FusionMenuEff GetFusionMenuEff()
	{
		return m_FusionMenuEff;
	}
}
