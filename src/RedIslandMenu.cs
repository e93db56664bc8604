/*
 * Golden island ranking menu. Show sets the race icon and text from the current solo race type and
 * hides the league layout. When connected, it fetches solo or guild rankings depending on
 * leagueLayout.ShowSoloRank. When offline, it shows the layout straight away at index 0. Each
 * fetch coroutine sends an encrypted request and waits behind a loading bar. It then turns the
 * first result into ranked entries and copies the scores, remaining challenges and league and
 * guild rank into shared state before showing and refreshing the layout. Failures go to
 * GoldenIslandErrorCheck.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using LeagueSystem;
using UnityEngine;
using UnityEngine.UI;

public class RedIslandMenu : UIMenu
{
	public Image soloRankRaceIcon;
	public LocalizedText soloRankRaceText;
	public GoldenIslandLeagueLayout leagueLayout;

	public override void Show()
	{
		base.Show();

		soloRankRaceIcon.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(
			EpicTales.s_Instance.m_goldenIslandSoloRaceType);
		soloRankRaceText.text = EpicTales.s_Instance.getRaceText(
			EpicTales.s_Instance.m_goldenIslandSoloRaceType);

		// Kept hidden until the server reply has filled the layout.
		leagueLayout.gameObject.SetActive(false);

		if (NetworkMgr.IsConnected())
		{
			if (leagueLayout.ShowSoloRank)
				StartCoroutine(CoGetRankAndNearList());
			else
				StartCoroutine(CoGetGuildRankAndNearList());
		}
		else
		{
			leagueLayout.gameObject.SetActive(true);
			leagueLayout.SetGoldenIslandIndex(0);
		}

		// Ends tutorial step 56 on EpicTales' coroutine runner. Because of that, it does not stop
		// if this menu is deactivated.
		if(EpicTales.IsTutorial(56))
			EpicTales.s_Instance.StartCoroutine(
				EpicTales.s_Instance.coEndTutorial(56));
	}

	public void IntoSoloRank()
	{

	}

	IEnumerator CoGetRankAndNearList()
	{
		// The type arguments give the types of Result1 to Result5: the rank list, the player's own
		// record, an int, a long and an int. The argument sent is 0.
		var response = NetworkMgr.GameServer.SendOPREncrypted<
			List<LeagueRankNow>,
			LeagueRankNow,
			int,
			long,
			int>
			("sendNearRankAndTopRankOPR", 0);

		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded)
		{
			List<GoldenIslandRankInfo> infoList = new List<GoldenIslandRankInfo>();
			for (int i = 0; i < response.Result1.Count; ++i)
			{
				var iter = response.Result1[i];

				// Rank is the list position plus one, which relies on the server returning entries
				// in rank order.
				GoldenIslandRankInfo info = new GoldenIslandRankInfo(i + 1);
				info.type = 0;
				info.name = iter.PlayerName;
				info.level = iter.LordLevel;
				info.score = iter.TopScore;
				info.iconNum = iter.LordIcon;
				infoList.Add(info);
			}

			EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result2.TodayScore;
			EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result2.TopScore;
			// Remaining challenges are 3 minus the number played, so a PlayCount of 1 leaves 2.
			EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result2.PlayCount;
			EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result3;
			leagueLayout.myGuildPoint = response.Result4;
			leagueLayout.myGuildRank = response.Result5;
			leagueLayout.thisWeekRank = infoList;
			// All data fields are assigned before this, so RefreshScroller runs against the new
			// list.
			leagueLayout.SetGoldenIslandIndex(0);
			leagueLayout.gameObject.SetActive(true);
			leagueLayout.RefreshScroller();
		}
		else EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
	}

	IEnumerator CoGetGuildRankAndNearList()
	{
		var response = NetworkMgr.GameServer.SendOPREncrypted<
			List<LeagueGuildRankNow>,
			LeagueRankNow,
			int,
			long,
			int>
			("sendNearRankAndTopGuildRankOPR", 0);

		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded)
		{
			List<GoldenIslandRankInfo> infoList = new List<GoldenIslandRankInfo>();
			for (int i = 0; i < response.Result1.Count; ++i)
			{
				var iter = response.Result1[i];

				// Guild entries leave level unset. Score comes from the guild's top score and the
				// icon from its guild mark.
				GoldenIslandRankInfo info = new GoldenIslandRankInfo(i + 1);
				info.type = 0;
				info.name = iter.GName;
				info.score = iter.GTopScore;
				info.iconNum = iter.GMark;
				infoList.Add(info);
			}

			EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result2.TodayScore;
			EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result2.TopScore;
			// The same derivation as the solo path: 3 minus PlayCount from the player's own
			// record.
			EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result2.PlayCount;
			EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result3;
			leagueLayout.myGuildPoint = response.Result4;
			leagueLayout.myGuildRank = response.Result5;
			leagueLayout.thisWeekRank = infoList;
			leagueLayout.SetGoldenIslandIndex(0);
			leagueLayout.gameObject.SetActive(true);
			leagueLayout.RefreshScroller();
		}
		else EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
	}

	public void ClickBeforeRanking()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.GoldenIslandBeforeRankingPopup, false);
	}
	
	public void ClickRewardInfoPopup()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.RedIslandRewardInfoPopup, false);
		UIManager.s_Instance.m_RedIslandRewardPopup.SettingPopup();
	}

	public void ShowHeroPlaceRaceInfoPopup()
	{
		if (UIManager.s_Instance.m_HeroPlaceRaceInfoPopup == null)
		{
			// The popup is created once from the bundled prefab and cached on UIManager. Later
			// calls skip loading and reuse the cached instance.
			GameObject originalPopup = BundleResources.Load<GameObject>("Prefabs/UI/Menu/HeroPlaceRaceInfoPopup");
			GameObject popup = (GameObject)GameObject.Instantiate(originalPopup, Vector3.zero, Quaternion.identity);
			UIManager.s_Instance.m_HeroPlaceRaceInfoPopup = popup.GetComponent<HeroPlaceRaceInfoPopup>();
		}

		UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.gameObject.SetActive(true);
		// Shows the popup for the current solo race type, passing false as the second setting.
		UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.SettingPopup(EpicTales.s_Instance.m_goldenIslandSoloRaceType, false);
	}

	public void SettingMenu()
	{

	}
}
