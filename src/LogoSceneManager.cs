/*
 * Runs the logo and login scene as a step machine over LogoSceneProcessStep_E. m_NowProcessStep
 * holds the current step, and Process lays out the panels for it. For the data steps, Process also
 * moves the progress bar and starts a coroutine that fetches one batch of player data from the
 * game server. The coroutines store what they get on EpicTales.s_Instance, and most then call
 * NextProcess, which advances the enum and calls Process again; a failed request goes to
 * NetworkMgr.ProcessError and the step stays where it is. When NextProcess reaches Max, it starts
 * the chat connection, shows the join screen, and then plays the story prefab or loads MainScene.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class LogoSceneManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so code that reaches the manager through this field
	/// finds null once the scene object is destroyed.
	/// </summary>
	public static LogoSceneManager s_Instance;

	public UIProgressBar m_UIProgressBar;

	public GameObject mi_LogoBase;

	public GameObject mi_LoginBG;

	/// <summary>
	/// Indexed by the integer value of LogoSceneProcessStep_E, both in Process and in
	/// GetNowProcessObj, so the order of the array has to follow the order of the enum.
	/// </summary>
	public GameObject[] mg_ProcessObj;

	public Image mi_LoadingImage;

	public LocalizedText mt_JoinText;

	/// <summary>
	/// Changed only by Start, ReServerList, ReLogin and NextProcess, and each of them calls Process
	/// right after the change.
	/// </summary>
	private LogoSceneProcessStep_E m_NowProcessStep;

	[Header("StoryLine")]
	public GameObject mg_GameStoryPrefab;

	[Header("Check_UI")]
	public GameObject mg_CheckUI;

	public LocalizedText mt_CheckStateText;

	private void Awake()
	{
		s_Instance = this;
	}

	private void Start()
	{
		// The loading image and join text stay hidden until NextProcess reaches Max and turns them
		// on.
		mi_LoadingImage.gameObject.SetActive(false);
		mt_JoinText.gameObject.SetActive(false);
		m_NowProcessStep = LogoSceneProcessStep_E.Logo;
		Process();
	}

	private void Update()
	{
		// The first matching case wins: the warning popup, then nothing while the spinner or
		// splash is visible, then the banner, server list, create-user popup and change-model
		// popup, and last of all the quit popup.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (EpicTales.s_Instance != null && EpicTales.s_Instance.warningPopup.gameObject.activeSelf)
			{
				EpicTales.s_Instance.warningPopup.InputEscape();
			}
			else
			{
				// Returning here makes Escape do nothing while the network spinner or the splash
				// screen is showing.
				if (EpicTales.s_Instance != null && (EpicTales.s_Instance.mg_NetWorkCircleLoading.activeSelf || EpicTales.s_Instance.splashScreen.gameObject.activeSelf))
				{
					return;
				}
				if (EpicTales.s_Instance.isBannerOpen)
				{
					EpicTales.s_Instance.m_BannerPopupMgr.OnHide();
				}
				else if (ServerSelectManager.sInstance != null && ServerSelectManager.sInstance.m_ServerList.gameObject.activeSelf)
				{
					ServerSelectManager.sInstance.CloseServerList();
				}
				else if (ServerSelectManager.sInstance != null && ServerSelectManager.sInstance.mg_CreateUserPopup.activeSelf)
				{
					ServerSelectManager.sInstance.ClickReServerList();
				}
				else if (ServerSelectManager.sInstance != null && ServerSelectManager.sInstance.m_ChangeModelPopup.gameObject.activeSelf)
				{
					ServerSelectManager.sInstance.m_ChangeModelPopup.HidePopup();
				}
				else if (EpicTales.s_Instance.gameQuitPopup != null)
				{
					// Each Escape press flips the quit popup, so one press opens it and the next
					// press closes it.
					if (EpicTales.s_Instance.gameQuitPopup.activeSelf)
					{
						EpicTales.s_Instance.gameQuitPopup.SetActive(false);
					}
					else
					{
						EpicTales.s_Instance.gameQuitPopup.SetActive(true);
					}
				}
			}
		}
	}

	private void OnDestroy()
	{
		s_Instance = null;
	}

	private void Process()
	{
		// Logo, ClientData and ServerSelect only arrange panels, and any step without its own
		// case, such as Login, takes the default branch. Each data step sets the bar to a fixed
		// fraction and starts its request. The fractions rise in step order, from 0.2 at
		// SoulStoneInfo to 0.95 at ConsumeInfo.
		switch (m_NowProcessStep)
		{
		case LogoSceneProcessStep_E.Logo:
			mg_CheckUI.SetActive(false);
			mi_LogoBase.SetActive(true);
			mi_LoginBG.SetActive(false);
			break;
		case LogoSceneProcessStep_E.ClientData:
			mg_CheckUI.SetActive(true);
			m_UIProgressBar.gameObject.SetActive(false);
			mi_LogoBase.SetActive(false);
			mi_LoginBG.SetActive(true);
			break;
		case LogoSceneProcessStep_E.ServerSelect:
			mg_CheckUI.SetActive(false);
			m_UIProgressBar.gameObject.SetActive(true);
			break;
		case LogoSceneProcessStep_E.SoulStoneInfo:
			SettingLoading(0.2f);
			StartCoroutine(CoSoulStoneInfo());
			break;
		case LogoSceneProcessStep_E.AdventureInfo:
			SettingLoading(0.3f);
			StartCoroutine(CoAdventureStage());
			break;
		case LogoSceneProcessStep_E.DungeonInfo:
			SettingLoading(0.35f);
			StartCoroutine(CoDungeonStage());
			break;
		case LogoSceneProcessStep_E.AchievementInfo:
			SettingLoading(0.4f);
			StartCoroutine(CoAchievementInfo());
			break;
		case LogoSceneProcessStep_E.QuestInfo:
			SettingLoading(0.45f);
			StartCoroutine(CoQuestInfo());
			break;
		case LogoSceneProcessStep_E.CoinExchangeInfo:
			SettingLoading(0.5f);
			StartCoroutine(CoCoinExchangeInfo());
			break;
		case LogoSceneProcessStep_E.HeroStoryInfo:
			SettingLoading(0.6f);
			StartCoroutine(CoHeroStoryInfo());
			break;
		case LogoSceneProcessStep_E.AbyssInfo:
			SettingLoading(0.65f);
			StartCoroutine(CoAbyssInfo());
			break;
		case LogoSceneProcessStep_E.ProductionInfo:
			SettingLoading(0.7f);
			StartCoroutine(CoProductionInfo());
			break;
		case LogoSceneProcessStep_E.ProductionFusionInfo:
			SettingLoading(0.75f);
			StartCoroutine(CoProductionFusionInfo());
			break;
		case LogoSceneProcessStep_E.GuildInfo:
			SettingLoading(0.8f);
			// The guild step uses GuildMgr's coroutine with getMyGuildBasicOPRDelegate as the
			// callback, and that callback is what advances the chain.
			StartCoroutine(GuildMgr.s_Instance.getMyGuildBasicInfoOPR(getMyGuildBasicOPRDelegate));
			break;
		case LogoSceneProcessStep_E.ArenaInfo:
			SettingLoading(0.85f);
			StartCoroutine(CoGetArenaInfo());
			break;
		case LogoSceneProcessStep_E.GoldenIslandInfo:
			SettingLoading(0.9f);
			StartCoroutine(CoGoldenIslandInfo());
			break;
		case LogoSceneProcessStep_E.ConsumeInfo:
			SettingLoading(0.95f);
			StartCoroutine(CoConsumeInfo());
			break;
		default:
			mg_CheckUI.SetActive(true);
			mi_LogoBase.SetActive(false);
			mi_LoginBG.SetActive(true);
			break;
		}
		// Runs after every branch of the switch. For a step whose integer value is k, only
		// mg_ProcessObj[k] stays active. If k is not below the array length, every entry is
		// hidden.
		for (int i = 0; i < mg_ProcessObj.Length; i++)
		{
			if (m_NowProcessStep == (LogoSceneProcessStep_E)i)
			{
				mg_ProcessObj[i].SetActive(true);
			}
			else
			{
				mg_ProcessObj[i].SetActive(false);
			}
		}
	}

	public void ReServerList()
	{
		// Going back to server selection hides the check UI and shows the progress bar again
		// through the ServerSelect case.
		m_NowProcessStep = LogoSceneProcessStep_E.ServerSelect;
		Process();
	}

	public void ReLogin()
	{
		// Login has no case of its own, so Process takes the default branch: check UI shown, logo
		// hidden, login background shown.
		m_NowProcessStep = LogoSceneProcessStep_E.Login;
		Process();
	}

	private void getMyGuildBasicOPRDelegate(sbyte returnCode, int myGuildId, string myGuildName, long myGuildMasterId)
	{
		// returnCode is not read, so the guild fields are stored and the chain advances whatever
		// the code is.
		EpicTales.s_Instance.myGuildId = myGuildId;
		EpicTales.s_Instance.myGuildName = myGuildName;
		EpicTales.s_Instance.myGuildMasterId = myGuildMasterId;
		NextProcess();
		DBG.Log("My Guild Id = " + myGuildId + "My Guild Name = " + myGuildName + "My Guild Master Id = " + myGuildMasterId);
	}

	public void NextProcess()
	{
		// Moves to the next declared enum value. Reaching Max ends the chain, and Process is never
		// called for Max.
		m_NowProcessStep++;
		if (m_NowProcessStep != LogoSceneProcessStep_E.Max)
		{
			Process();
			return;
		}
		// Reuses the chat connection held by RootSingleTone if there is one; otherwise it creates
		// a "chatConn" GameObject with a ChatConnObj and registers it. Initialize runs in both
		// cases.
		if (RootSingleTone.s_Instance != null)
		{
			ChatConnObj chatConnObj = RootSingleTone.s_Instance.GetChatConnObj();
			if (chatConnObj == null)
			{
				GameObject gameObject = new GameObject("chatConn");
				chatConnObj = gameObject.AddComponent<ChatConnObj>();
				RootSingleTone.s_Instance.SetChatConnObj(chatConnObj);
			}
			chatConnObj.Initialize();
		}
		SettingLoading(1f);
		mg_CheckUI.SetActive(false);
		EpicTales.s_Instance.mg_NetWorkCircleLoading.gameObject.SetActive(false);
		m_UIProgressBar.gameObject.SetActive(false);
		mi_LoadingImage.gameObject.SetActive(true);
		mt_JoinText.gameObject.SetActive(true);
		// The flag is cleared before the story starts, so later passes through here skip the story
		// and go straight to the splash and MainScene.
		if (RootSingleTone.s_Instance.bFirstStory)
		{
			RootSingleTone.s_Instance.bFirstStory = false;
			GameStory();
		}
		else
		{
			EpicTales.s_Instance.splashScreen.ShowFirstSplash();
			SceneManager.s_Instance.ChangeScene("MainScene");
		}
	}

	private void GameStory()
	{
		// SetParent keeps the world transform, so after parenting the offsets are zeroed to
		// stretch the story over its parent rect and the scale is reset to one.
		GameObject obj = (GameObject)Object.Instantiate(mg_GameStoryPrefab, Vector3.zero, Quaternion.identity);
		obj.transform.SetParent(base.transform);
		RectTransform component = obj.GetComponent<RectTransform>();
		component.offsetMax = Vector2.zero;
		component.offsetMin = Vector2.zero;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<GameStory>().SettingStart();
	}

	public void SettingStateText(string msg)
	{
		mt_CheckStateText.text = msg;
	}

	/// <summary>
	/// Every call overwrites CntValue as well as Value, and CntValue defaults to an empty string
	/// when only a fraction is passed.
	/// </summary>
	public void SettingLoading(float value, string cntValue = "")
	{
		m_UIProgressBar.CntValue = cntValue;
		m_UIProgressBar.Value = value;
	}

	public GameObject GetNowProcessObj()
	{
		// Uses the same step-to-index mapping as Process, so it only works while the step's
		// integer value is below mg_ProcessObj.Length.
		return mg_ProcessObj[(int)m_NowProcessStep];
	}

	public IEnumerator CoAdventureStage()
	{
		// The request coroutines follow this pattern: send an encrypted request, wait with the
		// loading bar, then on success store each item and advance. On failure they pass the
		// response to ProcessError and log the return code, which leaves the step unchanged so no
		// further step starts.
		Response<List<DicAdventure>> response = NetworkMgr.GameServer.SendOPREncrypted<List<DicAdventure>>("sendAdventureInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result.Count; i++)
			{
				EpicTales.s_Instance.SetAdventrueInfo(response.Result[i]);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoDungeonStage()
	{
		Response<List<SvrDungeon>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrDungeon>>("sendDungeonInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result.Count; i++)
			{
				// Every dungeon entry is stored with the second argument true, the same way
				// CoAbyssInfo stores abyss entries.
				EpicTales.s_Instance.SetDungeonInfo(response.Result[i], true);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoSoulStoneInfo()
	{
		Response<List<SvrSoulStone>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrSoulStone>>("sendSoulStoneInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			EpicTales.s_Instance.SetSoulStoneInfo(response.Result);
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoCoinExchangeInfo()
	{
		Response<List<SvrCoinExchange>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrCoinExchange>>("sendCoinExchangeInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			// The dictionary is emptied before refilling, so entries from an earlier load cannot
			// outlive a fresh server list.
			EpicTales.s_Instance.coinExchangeDic.Clear();
			for (int i = 0; i < response.Result.Count; i++)
			{
				EpicTales.s_Instance.SetCoinExchangeInfo(response.Result[i]);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoHeroStoryInfo()
	{
		// Two-part reply: the hero stories in Result1 are stored one by one, and the arena story
		// partner list in Result2 is assigned as a whole.
		Response<List<SvrHeroStory>, List<ArenaSystem.ArenaStoryDTO>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrHeroStory>, List<ArenaSystem.ArenaStoryDTO>>("sendHeroStoryInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result1.Count; i++)
			{
				EpicTales.s_Instance.SetHeroStoryInfo(response.Result1[i]);
			}
			EpicTales.s_Instance.m_ArenaStoryPartner = response.Result2;
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoAbyssInfo()
	{
		Response<List<SvrAbyss>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrAbyss>>("sendAbyssInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result.Count; i++)
			{
				EpicTales.s_Instance.SetAbyssInfo(response.Result[i], true);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoProductionInfo()
	{
		// Five-part reply: the first four results go to SetProductionInfo overloads, one per
		// building type, and each training entry in Result5 is stored separately.
		Response<SvrProductionTown, SvrProductionMine, SvrProductionMagicSociety, SvrProductionPort, List<SvrProductionTraining>> response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionTown, SvrProductionMine, SvrProductionMagicSociety, SvrProductionPort, List<SvrProductionTraining>>("sendProductionInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			EpicTales.s_Instance.SetProductionInfo(response.Result1);
			EpicTales.s_Instance.SetProductionInfo(response.Result2);
			EpicTales.s_Instance.SetProductionInfo(response.Result3);
			EpicTales.s_Instance.SetProductionInfo(response.Result4);
			for (int i = 0; i < response.Result5.Count; i++)
			{
				EpicTales.s_Instance.SetProductionTrainingInfo(response.Result5[i]);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoProductionFusionInfo()
	{
		Response<SvrProductionFusion> response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionFusion>("sendProductionFusionInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			EpicTales.s_Instance.SetProductionInfo(response.Result);
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoAchievementInfo()
	{
		Response<List<SvrAchievement>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrAchievement>>("sendAchievementInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result.Count; i++)
			{
				EpicTales.s_Instance.SetAchievementInfo(response.Result[i]);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoQuestInfo()
	{
		Response<List<SvrQuest>> response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrQuest>>("sendQuestInfoOPR");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			for (int i = 0; i < response.Result.Count; i++)
			{
				EpicTales.s_Instance.SetQuestInfo(response.Result[i]);
			}
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoGetArenaInfo()
	{
		// Only the arena data in Result2 is stored; the bool in Result1 is not read here.
		Response<bool, ArenaSystem.Arena> response = NetworkMgr.GameServer.SendOPREncrypted<bool, ArenaSystem.Arena>("sendMyArenaInfo");
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			EpicTales.s_Instance.SetMyArenaInfo(response.Result2);
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}

	public IEnumerator CoConsumeInfo()
	{
		// Shows the network spinner around the purchase refresh. That refresh runs as a coroutine
		// started on NetworkMgr, and this coroutine waits for it to finish. There is no failure
		// branch here: the bar is set to one, one frame passes, and then the chain advances.
		if (EpicTales.s_Instance != null)
		{
			EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
		}
		yield return NetworkMgr.Instance.StartCoroutine(NetworkMgr.Instance.CoIAPRefresh(true));
		if (EpicTales.s_Instance != null)
		{
			EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
		}
		SettingLoading(1f);
		yield return null;
		NextProcess();
	}

	public IEnumerator CoGoldenIslandInfo()
	{
		if (EpicTales.s_Instance != null)
		{
			EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
		}
		// Sends 0 as the request argument. The three results (league rank, then two ints) go to
		// SetMyGoldenIslandInfo together before advancing.
		Response<LeagueSystem.LeagueRankNow, int, int> response = NetworkMgr.GameServer.SendOPREncrypted<LeagueSystem.LeagueRankNow, int, int>("sendGetCurrentMyInfo", 0);
		yield return response.WaitUntilDoneWithLoadingBar();
		if (response.IsSucceeded)
		{
			EpicTales.s_Instance.SetMyGoldenIslandInfo(response.Result1, response.Result2, response.Result3);
			NextProcess();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}
}
