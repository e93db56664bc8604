/*
 * Validates and launches a battle for the stage selected in the game's shared state. StartBattle
 * runs a series of client-side checks, and any failing check shows a popup and stops. If all pass,
 * it finds the matching StageElement and map index, then hands off to CheckNineUnitChooseKind.
 * That method either opens a party-choice popup or calls AdmissionBattle. When connected,
 * AdmissionBattle starts one coroutine per stage type; each packs the party, sends an encrypted
 * start request, and waits for the reply. On success it copies the returned stats and counters
 * into the EpicTales singleton and changes scene. AdmissionBattle and the coroutines read
 * m_SelectStageElement and mapNumber, so StartBattle must first fill them in for the current
 * stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Locus.NetMessage;

public class BattleStartButton : MonoBehaviour 
{
	/// <summary>
	/// When true, StartBattle skips its client-side stone-cost check; the server can still reject
	/// the start with NotEnoughBlackStone.
	/// </summary>
	public bool passBStone;
	/// <summary>
	/// Set by StartBattle from stageInfo.iMapIdx and sent by most start requests. CoStartDungeon
	/// branches on it to pick a sync method, and CoStartAdventure uses it to pick a tracking event.
	/// The EventBossRaid case leaves it unchanged.
	/// </summary>
	private int mapNumber;
	/// <summary>
	/// Stage element chosen by StartBattle. The coroutines read its StageType and StageNum for the
	/// request, and several increment its TotalCnt after a successful start, so the change is
	/// visible to anything else holding the same element.
	/// </summary>
	public StageElement m_SelectStageElement;
	/// <summary>
	/// Number of boosts requested for a VolcanoIsland start. A value above zero needs at least one
	/// boost item. It is copied to m_iRankEventBoostUse and sent in sendStartRankEventOPR.
	/// </summary>
	public int rankEventBoostNum;

	/// <summary>
	/// Checks run in a fixed order: shutdown window, party size, stage lookup, attempt and clear
	/// limits, stone cost, soul stone inventory room, then type-specific tickets. Each failure
	/// shows a popup and returns before CheckNineUnitChooseKind, so no request is sent.
	/// </summary>
	public void StartBattle()
	{
        // Runs only when connected and a shutdown time has been set (above zero). Offline play and
        // an unset shutdown time skip the block.
        if(NetworkMgr.IsConnected() && NetworkMgr.Instance.m_fShutDownTime > 0)
        {
            // Seconds left before shutdown. Example: m_fShutDownTime 1000 and realtimeSinceStartup
            // 850 give 150, which is at most 180, so the start is refused. A time already passed
            // gives a negative value and is refused too.
            float left = NetworkMgr.Instance.m_fShutDownTime - TimeManager.realtimeSinceStartup;

            if (left <= 180)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10256));
                return;
            }
        }

		StageInfo stageInfo = EpicTales.s_Instance.stageInfo;

		// A zero in m_heroVnum marks an empty party slot, so this counts the filled slots.
		int partyCnt = 0;
		for(int i=0;i<EpicTales.s_Instance.m_heroVnum.Length;i++)
		{
			if(EpicTales.s_Instance.m_heroVnum[i] != 0)
			{
				partyCnt++;
			}
		}

		// Example: settingMinCharNum 3 with two filled slots shows the notice with 3 formatted
		// into the text and returns.
		if(partyCnt < UIManager.s_Instance.m_NineUnitSelectPopup.settingMinCharNum)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(4294),UIManager.s_Instance.m_NineUnitSelectPopup.settingMinCharNum));
			return;
		}

		// Each case picks the element table for the stage type, looks up iMapIdx, and scans
		// linearly for the element whose StageNum equals iStageNum. The scan does not break, so
		// with duplicates the last match wins. With no match, m_SelectStageElement keeps its
		// previous value. A missing iMapIdx key makes the Dictionary indexer throw. Stage types
		// without a case, such as Arena, leave both fields as they were.
		switch(stageInfo.stageType)
		{
			case eStageType.Adventure:
				for(int i=0;i<EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[stageInfo.iMapIdx].stageElement.Count;i++)
				{
					if(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
					{
						m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[stageInfo.iMapIdx].stageElement[i];
					}
				}

				mapNumber = stageInfo.iMapIdx;
				break;

			case eStageType.Dungeon:
				for(int i=0;i<EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[stageInfo.iMapIdx].stageElement.Count;i++)
				{
					if(EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
					{
						m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[stageInfo.iMapIdx].stageElement[i];
					}
				}

				mapNumber = stageInfo.iMapIdx;
				break;

			case eStageType.HeroStory:
				for(int i=0;i<EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[stageInfo.iMapIdx].stageElement.Count;i++)
				{
					if(EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
					{
						m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[stageInfo.iMapIdx].stageElement[i];
					}
				}

				mapNumber = stageInfo.iMapIdx;
				break;

			case eStageType.Abyss:
				for(int i=0;i<EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[stageInfo.iMapIdx].stageElement.Count;i++)
				{
					if(EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
					{
						m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[stageInfo.iMapIdx].stageElement[i];
					}
				}

				mapNumber = stageInfo.iMapIdx;
				break;

			// The golden island table holds a single element per map, so it is taken directly with
			// no StageNum search.
			case eStageType.GoldenIslands:
				m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[stageInfo.iMapIdx].stageElement;
				mapNumber = stageInfo.iMapIdx;

				break;

			case eStageType.HuntingIsland:
				for(int i=0;i<EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[stageInfo.iMapIdx].stageElement.Count;i++)
				{
					if(EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
					{
						m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[stageInfo.iMapIdx].stageElement[i];
					}
				}
				
				mapNumber = stageInfo.iMapIdx;
				break;

            case eStageType.BossRaid:
                for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[stageInfo.iMapIdx].stageElement.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
                    {
                        m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[stageInfo.iMapIdx].stageElement[i];
                    }
                }

                mapNumber = stageInfo.iMapIdx;
                break;

            // VolcanoIsland stages are looked up in rankEventElementDic, which pairs with the rank
            // event request sent by CoStartRankEvent.
            case eStageType.VolcanoIsland:
                for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[stageInfo.iMapIdx].stageElement.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
                    {
                        m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[stageInfo.iMapIdx].stageElement[i];
                    }
                }

                mapNumber = stageInfo.iMapIdx;

                break;
            case eStageType.TreasureHunting:

                for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[stageInfo.iMapIdx].stageElement.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
                    {
                        m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[stageInfo.iMapIdx].stageElement[i];
                    }
                }

                mapNumber = stageInfo.iMapIdx;
                break;
            case eStageType.PointExchange:

                for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[stageInfo.iMapIdx].stageElement.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[stageInfo.iMapIdx].stageElement[i].StageNum == stageInfo.iStageNum)
                    {
                        m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[stageInfo.iMapIdx].stageElement[i];
                    }
                }

                mapNumber = stageInfo.iMapIdx;
                break;
            // Always searches the first entry of eventBossRaidList, whatever iMapIdx is. mapNumber
            // is not assigned here because CoStartEventBossRaid sends stageInfo.eventBossRaidNo
            // instead.
            case eStageType.EventBossRaid:

                for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].stageElement.Count; i++)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].stageElement[i].StageNum == stageInfo.iStageNum)
                    {
                        m_SelectStageElement = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].stageElement[i];
                    }
                }
                break;
		}

        // Two Adventure-only limits follow. BattleType 1 is refused once ChallengeCount reaches
        // RepeatCnt: with RepeatCnt 3 and ChallengeCount 3 the notice shows. BattleType 2 or
        // higher is refused once ClearStar is exactly 3.
        if (m_SelectStageElement.StageType == eStageType.Adventure && m_SelectStageElement.BattleType == 1 && m_SelectStageElement.ChallengeCount >= m_SelectStageElement.RepeatCnt)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));
            return;
        }
        else if (m_SelectStageElement.StageType == eStageType.Adventure && m_SelectStageElement.BattleType >= 2 && m_SelectStageElement.ClearStar == 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4298));
            return;
        }
        // Compares the current stone count with the element's Reward.ReqStone, and only when
        // online and passBStone is false. Example: 4 stones against ReqStone 6 opens the Shoes
        // popup.
        if (NetworkMgr.IsConnected() && passBStone == false && EpicTales.s_Instance.m_iBlackStone < m_SelectStageElement.Reward.ReqStone)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
			return;
		}

		// Only these six stage types check soul stone inventory room. A count of 197 or more
		// blocks the start; the server reports the same condition as
		// AdenturaRankHighSoulSsoneInven.
		if (stageInfo.stageType == eStageType.Adventure 
			|| stageInfo.stageType == eStageType.Dungeon 
			|| stageInfo.stageType == eStageType.HuntingIsland
            || stageInfo.stageType == eStageType.VolcanoIsland
            || stageInfo.stageType == eStageType.TreasureHunting
            || stageInfo.stageType == eStageType.PointExchange)
		{
			if(EpicTales.s_Instance.soulStoneInven.Count >= 197)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
				return;
			}
		}
        if (stageInfo.stageType == eStageType.VolcanoIsland)
        {
            // A boost is requested but the rank info shows no boost items left, so the start is
            // refused before anything is stored.
            if (rankEventBoostNum > 0 && UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.boostItemCnt <= 0)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4395));
                return;
            }

            // The stage index and boost count are written to EpicTales before the request is sent,
            // so they are set even if the server later rejects the start.
            EpicTales.s_Instance.m_iRankEventStageIdx = UIManager.s_Instance.m_VolcanoIslandMenu.currentStageIdx;
            EpicTales.s_Instance.m_iRankEventBoostUse = rankEventBoostNum;
        }
        if(stageInfo.stageType == eStageType.BossRaid)
        {
            // BossRaid needs a positive m_iRedIslandTicket. Zero or a negative value shows the
            // notice.
            if(EpicTales.s_Instance.m_iRedIslandTicket <= 0)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
                return;
            }
        }

        // Every client-side check passed; the party-composition prompts are evaluated next.
        CheckNineUnitChooseKind();
	}

    /// <summary>
    /// Both checks are stored in locals before being combined, so both always run and kindList can
    /// hold FriendShip and PartyGuide together. Any failure opens the choose popup with that list
    /// instead of starting the battle. Only when both pass does AdmissionBattle run directly.
    /// </summary>
    void CheckNineUnitChooseKind()
    {
        List<NineUnitChooseKind_E> kindList = new List<NineUnitChooseKind_E>();
        bool isFriendPass = CheckFriendShip(kindList);
        bool isPartyPass = CheckJoinParty(kindList);

        if (!isFriendPass || !isPartyPass)
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.ShowNineUnitChoosePopup(kindList);
        }
        else
        {
            AdmissionBattle();
        }
    }

    /// <summary>
    /// Returns false and adds PartyGuide when the party looks underfilled. That means an eligible
    /// hero not yet in the party could take a free slot, or, on GoldenIslands, a supporter alarm is
    /// showing. Otherwise it returns true and leaves kindList unchanged.
    /// </summary>
    bool CheckJoinParty(List<NineUnitChooseKind_E> kindList)
    {
        int selectedCount = 0;
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] != 0)
            {
                selectedCount++;
            }
        }

        // The hero scan runs only while fewer slots are filled than settingCharNum. A full party
        // skips straight to the GoldenIslands check.
        if (selectedCount < UIManager.s_Instance.m_NineUnitSelectPopup.settingCharNum)
        {
            for (int i = 0; i < EpicTales.s_Instance.adventureBaseObjList.Count; i++)
            {
                // Heroes with grade zero or below are never suggested.
                if (EpicTales.s_Instance.adventureBaseObjList[i].m_iGrade <= 0) continue;
                // On HeroStory stages, a hero below level 1 or with no HeroStory HP left is
                // skipped as unusable.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory
                    && (EpicTales.s_Instance.adventureBaseObjList[i].m_iHeroLevel < 1 || EpicTales.s_Instance.adventureBaseObjList[i].m_HeroStoryHp <= 0)) continue;
                
                // Heroes already in m_heroVnum are skipped by matching their m_iVnum against every
                // slot.
                bool isAleadyJoin = false;
                foreach (int vNum in EpicTales.s_Instance.m_heroVnum)
                {
                    if (vNum == EpicTales.s_Instance.adventureBaseObjList[i].m_iVnum)
                    {
                        isAleadyJoin = true;
                        break;
                    }
                }

                if (isAleadyJoin) continue;

                // A hero with Free position fits any slot. The free-slot count was already
                // confirmed above, so the guide is triggered immediately.
                if(EpicTales.s_Instance.adventureBaseObjList[i].m_eBattlePosition == eBattlePosition.Free)
                {
                    kindList.Add(NineUnitChooseKind_E.PartyGuide);
                    return false;
                }

                // Each empty slot j maps to a position value of (j % 3) + 1. Example: slots 0, 3
                // and 6 give 1, and slot 5 gives 3. The guide is triggered only when the hero's
                // position equals the value for some empty slot.
                for (int j = 0; j < EpicTales.s_Instance.m_heroVnum.Length; j++)
                {
                    if (EpicTales.s_Instance.m_heroVnum[j] != 0) continue;

                    eBattlePosition idxToEnumPos = (eBattlePosition)((j % 3) + 1);

                    if (EpicTales.s_Instance.adventureBaseObjList[i].m_eBattlePosition == idxToEnumPos)
                    {
                        kindList.Add(NineUnitChooseKind_E.PartyGuide);
                        return false;
                    }
                }
            }
        }

        // Runs whatever the party count is. The first supporter whose alarm image object is active
        // triggers PartyGuide.
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            for (int i = 0; i < UIManager.s_Instance.m_NineUnitSelectPopup.goldIslandInfo.supporterList.Length; i++)
            {
                if (UIManager.s_Instance.m_NineUnitSelectPopup.goldIslandInfo.supporterList[i].charAlramImage.gameObject.activeSelf)
                {
                    kindList.Add(NineUnitChooseKind_E.PartyGuide);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns false and adds FriendShip only on Adventure, TreasureHunting or PointExchange
    /// stages, when a friend is selected (selectIdx 0 or more) and m_iFriendShip is above 490.
    /// Example: 491 triggers the prompt and 490 does not.
    /// </summary>
    bool CheckFriendShip(List<NineUnitChooseKind_E> kindList)
    {
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            if(UIManager.s_Instance.m_NineUnitSelectPopup.fiveEnemyTabManager.adventureFriendManager.selectIdx >= 0)
            {
                if(EpicTales.s_Instance.m_iFriendShip > 490)
                {
                    kindList.Add(NineUnitChooseKind_E.FriendShip);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Starts the battle with no further party checks. It is public and can be called apart from
    /// StartBattle, but it still relies on m_SelectStageElement and mapNumber from the last
    /// StartBattle.
    /// </summary>
    public void AdmissionBattle()
    {
        StageInfo stageInfo = EpicTales.s_Instance.stageInfo;

        if (NetworkMgr.IsConnected())
        {
			// The first matching branch wins. Most branches test m_SelectStageElement.StageType,
			// while Arena, GoldenIslands, HuntingIsland, BossRaid and EventBossRaid test
			// stageInfo.stageType. A type matching no branch starts nothing.
			if(m_SelectStageElement.StageType == eStageType.Dungeon)
			{
				StartCoroutine(CoStartDungeon());
			}
			else if(m_SelectStageElement.StageType == eStageType.Adventure)
			{
				StartCoroutine(CoStartAdventure());
			}
            else if(m_SelectStageElement.StageType == eStageType.VolcanoIsland)
            {
                StartCoroutine(CoStartRankEvent());
            }
            else if(m_SelectStageElement.StageType == eStageType.TreasureHunting)
            {
                StartCoroutine(CoStartTreasureEvent());
            }
            else if (m_SelectStageElement.StageType == eStageType.PointExchange)
            {
                StartCoroutine(CoStartPointEvent());
            }
            else if (stageInfo.stageType == eStageType.Arena)
			{
				// Arena's remaining challenge count is checked only here, because StartBattle has
				// no Arena check. Zero or below shows the notice instead of sending the request.
				if(EpicTales.s_Instance.m_ArenaChallengeCount <= 0)
				{
					UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
					UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(429));
					return;
				}

				StartCoroutine(CoStartArena());
			}
			else if(m_SelectStageElement.StageType == eStageType.HeroStory)
			{
				StartCoroutine(CoStartHeroStory());
			}
			else if(m_SelectStageElement.StageType == eStageType.Abyss)
			{
				StartCoroutine(CoStartAbyss());
			}
			else if(stageInfo.stageType == eStageType.GoldenIslands)
			{
				StartCoroutine(CoStartGoldenIsland());
			}
			else if(stageInfo.stageType == eStageType.HuntingIsland)
			{
				StartCoroutine(CoStartHuntingIsland());
			}
            else if(stageInfo.stageType == eStageType.BossRaid)
            {
                StartCoroutine(CoStartBossRaid());
            }
            else if(stageInfo.stageType == eStageType.EventBossRaid)
            {
                StartCoroutine(CoStartEventBossRaid());
            }
        }
        else
        {
            // Offline path: battle hero info is set locally with no server round trip, and the
            // scene is chosen by stage type alone.
            EpicTales.s_Instance.SetBattleHeroInfo();
            EpicTales.s_Instance.splashScreen.ShowSplash(true);

            if (stageInfo.stageType == eStageType.Arena)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.Adventure)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.Dungeon)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.HeroStory)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.Abyss)
            {
                // Abyss is the only offline type sent to AbyssScene. Every type not listed above,
                // including BossRaid and EventBossRaid, falls through to BattleScene.
                SceneManager.s_Instance.ChangeScene("AbyssScene");
            }
            else if (stageInfo.stageType == eStageType.GoldenIslands)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.HuntingIsland)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else if (stageInfo.stageType == eStageType.VolcanoIsland)
            {
                SceneManager.s_Instance.ChangeScene("TestScene");
            }
            else
            {
                SceneManager.s_Instance.ChangeScene("BattleScene");
            }
        }
    }

    /// <summary>
    /// 랭킹이벤트 던전
    /// </summary>
    public IEnumerator CoStartRankEvent()
    {
        // Every slot is copied, empty ones as 0, so the list length always equals
        // m_heroVnum.Length. Each vnum is narrowed to short for the party message.
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        // The party takes the slot number currently selected in the unit select popup. The same
        // party object is later handed to SetBattleParty.
        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // The reply carries an int list (box count, stone count, boss flag), a float passed to the
        // stone sync, hero stats, monster stats keyed by int, and a float stored as m_fTokkoUp.
        // The request also carries the boost count and the menu's current stage index.
        var res = NetworkMgr.GameServer.SendOPREncrypted<List<int>, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, float>("sendStartRankEventOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum, rankEventBoostNum, UIManager.s_Instance.m_VolcanoIslandMenu.currentStageIdx);

        // The coroutine suspends here until the request finishes, with a loading bar shown during
        // the wait.
        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("wwlu0d");

            DBG.Log("Start Treasure Cnt : " + res.Result1[0]);
            // Index 0 of the int list is the box count; index 1 goes with Result2 to
            // SyncBlackStoneFromServer.
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1[0]);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result3;
            EpicTales.s_Instance.monsterStatDic = res.Result4;
            EpicTales.s_Instance.m_fTokkoUp = res.Result5;

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result1[1], res.Result2);

            // Any non-zero value in index 2 sets m_bRankEventBoss, and zero clears it.
            if(res.Result1[2] == 0)
            {
                EpicTales.s_Instance.m_bRankEventBoss = false;
            }
            else
            {
                EpicTales.s_Instance.m_bRankEventBoss = true;
            }

            // Runs after heroStatDic and monsterStatDic have been replaced. SetBattleParty
            // follows, and both complete before the scene change.
            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            // NotEnoughTime and NotEnoughCount show different notices. NotEnoughCount uses the
            // same text as the client-side boost item check in StartBattle.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup); UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughCount + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup); UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4395));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup); UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(430));
        }
        else if(res.ReturnCode == (int)ErrorCode.NotEnoughBlackStone)
        {
            DBG.Log(ErrorCode.NotEnoughBlackStone + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else
        {
            // Return codes not handled above go to the shared network error handler.
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

    /// <summary>
    /// 포인트 교환모드
    /// </summary>
    public IEnumerator CoStartPointEvent()
    {
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;
        
        // Has the same reply shape as the rank event request but sends no boost or stage index,
        // and ignores the trailing float and any third list entry.
        var res = NetworkMgr.GameServer.SendOPREncrypted<List<int>, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, float>("sendStartPointExchangeOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("wwlu0d");

            DBG.Log("Start Treasure Cnt : " + res.Result1[0]);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1[0]);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result3;
            EpicTales.s_Instance.monsterStatDic = res.Result4;
            EpicTales.s_Instance.m_fTokkoUp = res.Result5;

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result1[1], res.Result2);

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            // A successful start is counted on the client element, so later reads of TotalCnt
            // include this run without reloading data.
            m_SelectStageElement.TotalCnt++;

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(430));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughBlackStone)
        {
            DBG.Log(ErrorCode.NotEnoughBlackStone + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else if (res.ReturnCode == (int)ErrorCode.AdenturaRankHighSoulSsoneInven)
        {
            // Same popup as StartBattle's 197-item inventory check, here triggered by the server's
            // verdict.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
        }
        else if (res.ReturnCode == (int)ErrorCode.IsLowLevel)
        {
            DBG.Log(ErrorCode.IsLowLevel + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }


    /// <summary>
    /// 보물찾기 
    /// </summary>
    public IEnumerator CoStartTreasureEvent()
    {
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // Unlike the rank and point events, the reply puts the box count in a plain int. The
        // second int and the float go to the stone sync, and stats come last as Result4 and
        // Result5.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>("sendStartTreasureOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("wwlu0d");

            DBG.Log("Start Treasure Cnt : " + res.Result1);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result4;
            EpicTales.s_Instance.monsterStatDic = res.Result5;

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result2, res.Result3);

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            m_SelectStageElement.TotalCnt++;

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NoEvent)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4133));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(430));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4394));
        }
        else if (res.ReturnCode == (int)ErrorCode.TreasureHuntShoesCountZero)
        {
            // Any shortage reported by TreasureHuntShoesCountZero opens the Shoes popup, the same
            // one shown for too few stones.
            DBG.Log(ErrorCode.NotEnoughBlackStone + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else if (res.ReturnCode == (int)ErrorCode.AdenturaRankHighSoulSsoneInven)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
        }
        else if (res.ReturnCode == (int)ErrorCode.IsLowLevel)
        {
            DBG.Log(ErrorCode.IsLowLevel + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }
    /// <summary>
    /// 던전
    /// </summary>
    public IEnumerator CoStartDungeon()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // Dungeon starts also send m_IntervalWeek. Index 2 of the int list and the trailing float
        // go to a dungeon-specific sync.
        var res = NetworkMgr.GameServer.SendOPREncrypted<List<int>, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, float>("sendStartDungeonOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum, EpicTales.s_Instance.m_IntervalWeek);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            DBG.Log("Start Treasure Cnt : " + res.Result1[0]);
			EpicTales.s_Instance.SetTrackEvent("2ld05r");
			
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1[0]);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result3;
            EpicTales.s_Instance.monsterStatDic = res.Result4;

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result1[1], res.Result2);

            // mapNumber picks the sync. 2001 uses the gold sync, 2002 the giant sync, and every
            // other dungeon map the weekly sync.
            if(mapNumber == 2001)
            {
                EpicTales.s_Instance.SyncDungeonGoldFromServer(res.Result1[2], res.Result5);
            }
            else if (mapNumber == 2002)
            {
                EpicTales.s_Instance.SyncDungeonGiantFromServer(res.Result1[2], res.Result5);
            }
            else
            {
                EpicTales.s_Instance.SyncDungeonWeekFromServer(res.Result1[2], res.Result5);
            }
            
            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.SetNavigationStage();
            
            //퀘스트 달성
            EpicTales.s_Instance.AchievementUpdate(53, 1);

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            // Dungeon reuses the notice texts shown for NotEnoughTime and NotEnoughCount in
            // CoStartAbyss and CoStartBossRaid, not those of the event modes.
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6021));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughCount + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(430));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageEnter)
        {
            DBG.Log(ErrorCode.NoStageEnter + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6019));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughBlackStone)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else if (res.ReturnCode == (int)ErrorCode.IsLowLevel)
        {
            DBG.Log(ErrorCode.IsLowLevel + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }
    
    public IEnumerator CoStartAdventure()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // The leading false is an extra argument that the other start requests do not send. The
        // reply matches the treasure request: box count, an int and a float for the stone sync,
        // then hero and monster stats.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int, float, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>("sendStartAdventureOPR", false, m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
			// TotalCnt is still zero only on the first successful start of this element, because
			// it is incremented further down. Each check pairs a map with its first stage, whose
			// number is mapNumber * 100 + 1. Example: map 1003 with stage 100301 sends one
			// tracking event.
			if(m_SelectStageElement.TotalCnt == 0)
			{
				if(mapNumber == 1001 && m_SelectStageElement.StageNum == 100101)
				{
					EpicTales.s_Instance.SetTrackEvent("462mmq");
				}
				
				if(mapNumber == 1002 && m_SelectStageElement.StageNum == 100201)
				{
					EpicTales.s_Instance.SetTrackEvent("uv06cn");
				}
				
				if(mapNumber == 1003 && m_SelectStageElement.StageNum == 100301)
				{
					EpicTales.s_Instance.SetTrackEvent("3z1exh");
				}
				
				if(mapNumber == 1004 && m_SelectStageElement.StageNum == 100401)
				{
					EpicTales.s_Instance.SetTrackEvent("4qefv4");
				}
				
				if(mapNumber == 1005 && m_SelectStageElement.StageNum == 100501)
				{
					EpicTales.s_Instance.SetTrackEvent("va33uo");
				}
				
				if(mapNumber == 1006 && m_SelectStageElement.StageNum == 100601)
				{
					EpicTales.s_Instance.SetTrackEvent("uq413u");
				}
				
				if(mapNumber == 1007 && m_SelectStageElement.StageNum == 100701)
				{
					EpicTales.s_Instance.SetTrackEvent("tvvn41");
				}
				
				if(mapNumber == 1008 && m_SelectStageElement.StageNum == 100801)
				{
					EpicTales.s_Instance.SetTrackEvent("uu8scq");
				}
				
				if(mapNumber == 1009 && m_SelectStageElement.StageNum == 100901)
				{
					EpicTales.s_Instance.SetTrackEvent("la66h1");
				}
				
				if(mapNumber == 1010 && m_SelectStageElement.StageNum == 101001)
				{
					EpicTales.s_Instance.SetTrackEvent("2qjzdk");
				}
				
				if(mapNumber == 1011 && m_SelectStageElement.StageNum == 101101)
				{
					EpicTales.s_Instance.SetTrackEvent("m12fje");
				}
				
				if(mapNumber == 1012 && m_SelectStageElement.StageNum == 101201)
				{
					EpicTales.s_Instance.SetTrackEvent("j28lm4");
				}
				
				if(mapNumber == 1013 && m_SelectStageElement.StageNum == 101301)
				{
					EpicTales.s_Instance.SetTrackEvent("k8mio7");
				}
				
				if(mapNumber == 1014 && m_SelectStageElement.StageNum == 101401)
				{
					EpicTales.s_Instance.SetTrackEvent("72j93m");
				}
				
				if(mapNumber == 1015 && m_SelectStageElement.StageNum == 101501)
				{
					EpicTales.s_Instance.SetTrackEvent("k413px");
				}
			}
			
            // Records the clock value at battle start on EpicTales.
            EpicTales.s_Instance.testTime = TimeManager.realtimeSinceStartup;

            DBG.Log("Start Treasure Cnt : " + res.Result1);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1);
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result4;
            EpicTales.s_Instance.monsterStatDic = res.Result5;

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result2, res.Result3);

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            // Incremented after the first-start tracking check, so that tracking fires at most
            // once per element while TotalCnt is kept.
            m_SelectStageElement.TotalCnt++;
            EpicTales.s_Instance.SetNavigationStage();

            // If tutorial 0 is active, SetTutorial(0) is called before the scene change.
            if (EpicTales.IsTutorial(0))
            {
                EpicTales.SetTutorial(0);
            }

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageEnter)
        {
            DBG.Log(ErrorCode.NoStageEnter + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(424));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(425));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughBlackStone)
        {
            DBG.Log("Not enough BlackStone");
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else if (res.ReturnCode == (int)ErrorCode.AdenturaRankHighSoulSsoneInven)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
        }
        else if(res.ReturnCode == (int)ErrorCode.EliteCountNot)
        {
            // Mirrors StartBattle's client check for Adventure BattleType 1 and uses the same
            // notice text when the server refuses the repeat.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(164));
        }
        else if(res.ReturnCode == (int)ErrorCode.IsLowLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotMatchRepeatDungeonRule)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

    public IEnumerator CoStartArena()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        // Arena always uses its own stage type and slot 0, not the popup's selected slot or
        // m_SelectStageElement.
        party.StageType = (byte)eStageType.Arena;
        party.Slot = 0;
        party.HeroId = heroList;

        // Sends the chosen partner's ID and the player's current arena rank. The reply carries a
        // flag (unused here), hero stats, the partner's fresh arena record, the play count as a
        // byte, and a float time.
        var res = NetworkMgr.GameServer.SendOPREncrypted<bool, Dictionary<int, ProtoAbility>, ArenaSystem.Arena, byte, float>
            ("sendStartArenaBattleOPR", EpicTales.s_Instance.stageInfo.arenaPartnerID, EpicTales.s_Instance.m_MyArenaRank, party);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("nt84hz");

            // The rank from before this battle is saved so that it can be compared with the rank
            // after the battle.
            EpicTales.s_Instance.m_MyBeforeRank = EpicTales.s_Instance.m_MyArena.Rank;
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result2;
            ArenaSystem.Arena recvPartner = res.Result3;
            EpicTales.s_Instance.m_MyArena.PlayCount = res.Result4;

            // The remaining challenges are derived from the server play count against 5. Example:
            // PlayCount 2 leaves 3.
            EpicTales.s_Instance.m_ArenaChallengeCount = 5 - res.Result4;
            // Converts the relative value from the server into a point on TimeManager's clock.
            // Example: 120 returned at realtimeSinceStartup 1000 stores 1120.
            EpicTales.s_Instance.m_ArenaExtraTime = res.Result5 + TimeManager.realtimeSinceStartup;

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

			// Replaces the cached partner whose Id matches the returned record, skipping null or
			// empty entries (Id or Rank of 0). The loop stops at the first match, and nothing
			// changes if no entry matches.
			for(int i=0; i<EpicTales.s_Instance.m_ArenaPartner.Count; i++)
			{
				if(EpicTales.s_Instance.m_ArenaPartner[i] == null || EpicTales.s_Instance.m_ArenaPartner[i].Id == 0 || EpicTales.s_Instance.m_ArenaPartner[i].Rank == 0)	continue;
				
				if(EpicTales.s_Instance.m_ArenaPartner[i].Id == recvPartner.Id)
				{
					EpicTales.s_Instance.m_ArenaPartner[i] = recvPartner;
					break;
				}
			}

            EpicTales.s_Instance.SetNavigationStage();
			SceneManager.s_Instance.ChangeScene("TestScene");
		}
		else
        {
            // Every arena failure goes through ArenaErrorCheck. CannotArenaBattle also hides the
            // popup and refreshes the arena menu.
            EpicTales.s_Instance.ArenaErrorCheck(res.ReturnCode);

            if (res.ReturnCode == (int)ErrorCode.CannotArenaBattle)
            {
                UIManager.s_Instance.IsShowPopupHide();
                UIManager.s_Instance.m_ArenaMenu.RefreshArenaInfos();
            }
        }
	}

	public IEnumerator CoStartHeroStory()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        // Hero story uses slot 0 whatever slot is selected in the popup.
        party.Slot = 0;
        party.HeroId = heroList;

        // The last argument is iStageNum modulo 400100. Example: stage 400105 sends 5.
        var res = NetworkMgr.GameServer.SendOPREncrypted<Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, ArenaSystem.ArenaStory>("sendStartHeroStoryOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum, EpicTales.s_Instance.stageInfo.iStageNum % 400100);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
			EpicTales.s_Instance.SetTrackEvent("oguv2w");
			
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result1;
            EpicTales.s_Instance.monsterStatDic = res.Result2;
            // The third reply value is an ArenaSystem.ArenaStory and replaces m_ArenaHeroStory
            // before the scene change.
            EpicTales.s_Instance.m_ArenaHeroStory = res.Result3;

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.SetNavigationStage();
            //퀘스트 달성
            EpicTales.s_Instance.AchievementUpdate(55, 1);

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(430));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

	public IEnumerator CoStartAbyss()
	{
		List<short> heroList = new List<short>();
		
		for(int i=0;i<EpicTales.s_Instance.m_heroVnum.Length; i++)
		{
			heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
		}
		
		SvrParty party = new SvrParty();
		party.StageType = (byte)m_SelectStageElement.StageType;
		// Abyss also fixes the party slot at 0.
		party.Slot = 0;
		party.HeroId = heroList;
		
		// The reply begins with the abyss state passed to SetAbyssInfo with false. The stats
		// follow, and the trailing byte and float go to SyncAbyssFromServer.
		var res = NetworkMgr.GameServer.SendOPREncrypted<SvrAbyss, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, byte, float>("sendStartAbyssOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);
		
		yield return res.WaitUntilDoneWithLoadingBar();
		
		if (res.IsSucceeded)
		{
			EpicTales.s_Instance.SetTrackEvent("x8na30");
			
			EpicTales.s_Instance.splashScreen.ShowSplash(true);
			EpicTales.s_Instance.SetAbyssInfo(res.Result1, false);
			EpicTales.s_Instance.heroStatDic = res.Result2;
			EpicTales.s_Instance.monsterStatDic = res.Result3;
			EpicTales.s_Instance.SyncAbyssFromServer(res.Result4, res.Result5);
			
			EpicTales.s_Instance.SetServerToBattleHeroInfo();
			EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.SetNavigationStage();
            //퀘스트 달성
            EpicTales.s_Instance.AchievementUpdate(56, 1);

            // Quest step 28 advances with QuestUpdate(29, 1) on a successful abyss start; other
            // steps are left alone.
            if (EpicTales.s_Instance.m_iQuestStep == 28)
            {
                EpicTales.s_Instance.QuestUpdate(29, 1);
            }

            // Abyss battles load AbyssScene, not TestScene.
            SceneManager.s_Instance.ChangeScene("AbyssScene");
		}
		else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(372));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6021));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughCount + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

	public IEnumerator CoStartGoldenIsland()
	{
		List<short> heroList = new List<short>();
		
		for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
		{
			heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
		}
		
		SvrParty party = new SvrParty();
		party.StageType = (byte)m_SelectStageElement.StageType;
		party.Slot = 0;
		party.HeroId = heroList;

        // Mercenary vnums are sent as ints, unlike the short-typed party list, followed by a
        // constant 0.
        List<int> mercernaryVnumList = new List<int>();
        for (int i = 0; i < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; i++)
        {
            mercernaryVnumList.Add(EpicTales.s_Instance.m_mercernaryHeroVnum[i]);
        }

        var res = NetworkMgr.GameServer.SendOPREncrypted<Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, List<short>, int>(
            "sendStartGoldenIslandBattleOPR", m_SelectStageElement.StageType, party, mapNumber
            ,mercernaryVnumList, 0);
		
		yield return res.WaitUntilDoneWithLoadingBar();
		
		if(res.IsSucceeded)
		{
			EpicTales.s_Instance.SetTrackEvent("78ay6q");
			
			EpicTales.s_Instance.splashScreen.ShowSplash(true);
			EpicTales.s_Instance.heroStatDic = res.Result1;
			EpicTales.s_Instance.monsterStatDic = res.Result2;
			// Remaining golden island challenges are derived from the count returned against 3.
			// Example: Result4 1 leaves 2.
			EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - res.Result4;
			
			// Every vnum returned in Result3 is flagged as used on golden island. A vnum missing
			// from baseObjDic makes the Dictionary indexer throw.
			for(int i=0; i<res.Result3.Count; i++)
			{
				int vnum = res.Result3[i];
				EpicTales.s_Instance.baseObjDic[vnum].mb_useGoldenIsland = true; 
			}
			
			EpicTales.s_Instance.SetServerToBattleHeroInfo();

            // Party.HeroId is the same list as heroList. After SetServerToBattleHeroInfo has run,
            // every entry is zeroed, so SetBattleParty receives a party with all slots set to 0.
            for(int i = 0; i < party.HeroId.Count; i++)
            {
                party.HeroId[i] = 0;
            }

            EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.SetNavigationStage();
			SceneManager.s_Instance.ChangeScene("TestScene");
		}
		else
        {
            // Every golden island failure is handled by GoldenIslandErrorCheck, with no per-code
            // branches here.
            EpicTales.s_Instance.GoldenIslandErrorCheck(res.ReturnCode);
        }
	}

	public IEnumerator CoStartHuntingIsland()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // The reply gives a box count, then an int that replaces m_iBlueIslandTicket, then hero
        // and monster stats. There is no stone sync.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int, Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>("sendStartHuntingIslandOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
			EpicTales.s_Instance.SetTrackEvent("mt3zpi");
			
            DBG.Log("Start Treasure Cnt : " + res.Result1);
            EpicTales.s_Instance.stageInfo.SetBoxCnt(res.Result1);
            EpicTales.s_Instance.m_iBlueIslandTicket = res.Result2;
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result3;
            EpicTales.s_Instance.monsterStatDic = res.Result4;

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            SceneManager.s_Instance.ChangeScene("TestScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughCount + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
        }
        else if (res.ReturnCode == (int)ErrorCode.InvincibleDenied)
        {
            DBG.Log(ErrorCode.NotEnoughCount + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2347));

            UIManager.s_Instance.m_BlueIslandMenu.RefreshMenu();
            UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
        }
        else if(res.ReturnCode == (int)ErrorCode.CairnPointChallengeCount)
        {
            // CairnPointChallengeCount goes through HuntingIslandErrorCheck and also refreshes the
            // menu and closes the selection popup. Other failures only call
            // HuntingIslandErrorCheck, not ProcessError.
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
            UIManager.s_Instance.m_BlueIslandMenu.RefreshMenu();
            UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
        }
        else
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }
    }

	public IEnumerator CoStartBossRaid()
	{
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;
		
		// The boss raid reply holds only hero and monster stats, and the scene loaded is
		// AbyssScene.
		var res = NetworkMgr.GameServer.SendOPREncrypted<Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>>("sendStartBossRaidOPR", m_SelectStageElement.StageType, party, mapNumber, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();
		
		if(res.IsSucceeded)
		{
			EpicTales.s_Instance.splashScreen.ShowSplash(true);
			EpicTales.s_Instance.heroStatDic = res.Result1;
			EpicTales.s_Instance.monsterStatDic = res.Result2;
			
			EpicTales.s_Instance.SetServerToBattleHeroInfo();
			EpicTales.s_Instance.SetBattleParty(party);
            EpicTales.s_Instance.SetNavigationStage();
            SceneManager.s_Instance.ChangeScene("AbyssScene");
		}
		else if(res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(373));
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughTime)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6021));
        }
        else if(res.ReturnCode == (int)ErrorCode.CairnPointKiller)
        {
            // These codes go through HuntingIslandErrorCheck, not ProcessError.
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode); 
        }
        else if (res.ReturnCode == (int)ErrorCode.NoChairBattleResult)
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }
        else if (res.ReturnCode == (int)ErrorCode.InvincibleDenied)
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }
        else if (res.ReturnCode == (int)ErrorCode.NoAreaBattle)
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }
        else if (res.ReturnCode == (int)ErrorCode.EnemyCamp)
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
        }
        else if (res.ReturnCode == (int)ErrorCode.AlreadyOccupied)
        {
            // AlreadyOccupied also closes the selection popup, refreshes the blue island menu and
            // logs the boss's remaining seconds.
            EpicTales.s_Instance.HuntingIslandErrorCheck(res.ReturnCode);
            UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
            UIManager.s_Instance.m_BlueIslandMenu.RefreshMenu();
            DBG.Log("Boss Remain time : " + UIManager.s_Instance.m_BlueIslandMenu.BossRaidLeftSeconds);
        }
        else if (res.ReturnCode == (int)ErrorCode.NotEnoughCount)
        {
            DBG.Log(ErrorCode.NotEnoughTime + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

    public IEnumerator CoStartEventBossRaid()
    {
        List<short> heroList = new List<short>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        // Event boss raid checks stones against stageInfo.iReqStone here, not against the
        // element's Reward.ReqStone used in StartBattle. On a shortage the coroutine ends via
        // yield break with no request sent.
        if(EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.stageInfo.iReqStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
            yield break;
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)m_SelectStageElement.StageType;
        party.Slot = UIManager.s_Instance.m_NineUnitSelectPopup.currentSlotNum;
        party.HeroId = heroList;

        // Sends stageInfo.eventBossRaidNo in place of mapNumber. The reply carries stats, a long
        // list with boss HP values, and an int and a float for the stone sync.
        var res = NetworkMgr.GameServer.SendOPREncrypted<Dictionary<int, ProtoAbility>, Dictionary<int, List<ProtoAbility>>, List<long>, int, float>(
            "sendStartEventBossRaidBattle", m_SelectStageElement.StageType, party, EpicTales.s_Instance.stageInfo.eventBossRaidNo, m_SelectStageElement.StageNum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            EpicTales.s_Instance.SetTrackEvent("wwlu0d");
            EpicTales.s_Instance.splashScreen.ShowSplash(true);
            EpicTales.s_Instance.heroStatDic = res.Result1;
            EpicTales.s_Instance.monsterStatDic = res.Result2;

            EpicTales.s_Instance.SetServerToBattleHeroInfo();
            EpicTales.s_Instance.SetBattleParty(party);

            // Index 0 of the long list is the boss's current HP and index 1 its maximum, both kept
            // for the raid scene.
            EpicTales.s_Instance.m_CurrentRaidBossHp = res.Result3[0];
            EpicTales.s_Instance.m_MaxRaidBossHP = res.Result3[1];

            EpicTales.s_Instance.SyncBlackStoneFromServer(res.Result4, res.Result5);

            EpicTales.s_Instance.SetNavigationStage();
            SceneManager.s_Instance.ChangeScene("AbyssScene");
        }
        else if (res.ReturnCode == (int)ErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + res.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(373));
        }
        else if (res.ReturnCode == (int)ErrorCode.EventBossRaidNotStarted)
        {
            // Each event-raid state code shows its own notice text, from not started through
            // ended.
            DBG.Log(string.Empty);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2418));
        }
        else if (res.ReturnCode == (int)ErrorCode.NoEventBossRaidTerm)
        {
            DBG.Log(string.Empty);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2411));
        }
        else if (res.ReturnCode == (int)ErrorCode.EventBossRaidTimeOver)
        {
            DBG.Log(string.Empty);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2412));
        }
        else if (res.ReturnCode == (int)ErrorCode.EventBossRaidDie)
        {
            DBG.Log(string.Empty);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2413));
        }
        else if (res.ReturnCode == (int)ErrorCode.EventBossRaidEnd)
        {
            DBG.Log(string.Empty);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2414));
        }
        else if(res.ReturnCode == (int)ErrorCode.NotEnoughBlackStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }
}
