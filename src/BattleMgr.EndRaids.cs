/*
 * Reports the end of a battle to the game server and routes the result either to the reward UI or
 * to a scene change, through three coroutines for hunting island stages, boss raids and event boss
 * raids. Each one clears pending reward items, takes a clear star from GetClearStar, builds a
 * per-hero damage log from heroRecordList, sends an encrypted request and waits behind the loading
 * bar. On success it updates ticket or timer state on the EpicTales singleton. Known failure codes
 * end on a Lose reward screen, and any other code goes to NetworkMgr.ProcessError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Locus.NetMessage;


public partial class BattleMgr : MonoBehaviour
{
    /// <summary>
    /// Ends a hunting island stage. bGameOver is true for a loss or give-up, and m_GameState then
    /// tells a give-up apart from a defeat.
    /// </summary>
    public IEnumerator CoEndHuntingIsland(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        // The map and stage indices are captured before the request yields, and these copies are
        // what SetClearStageAttribute gets after the response.
        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;

        byte star = GetClearStar(bGameOver);

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();

        // The log has exactly one entry per m_heroVnum slot, and slots with no hero record get a
        // default SvrDamageLog. For example, 5 slots and 3 records send 3 filled entries followed
        // by 2 default ones.
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
                continue;
            }

            damage.HeroId = (short)heroRecordList[i].vnum;
            // Damage is sent as a magnitude, so a negative totDmg is reported as positive.
            damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
            damage.Heal = heroRecordList[i].HealAmount;

            dmgLog.Add(damage);
        }

        // Going by how the results are used, Result1 holds reward items, Result2 holds seconds
        // used for the daily timer and Result3 holds the blue island ticket count.
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, float, int>("sendEndHuntingIslandOPR",
            bGameOver, EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageIdx, star, dmgLog);

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            DBG.Log("End Treasure Cnt : " + response.Result1.Count);

            for (int i = 0; i < response.Result1.Count; ++i)
            {
                // 박스보상 문제가 있어서 유적탐험은 모두 바로 지급되도록 하였음.
                EpicTales.s_Instance.SetRewardItem(response.Result1[i], false);   
            }

            // Turns the server's relative seconds into a time on the realtimeSinceStartup clock.
            // For example, 120 returned at time 3000 stores 3120.
            EpicTales.s_Instance.m_fDailyInitTime = response.Result2 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.m_iBlueIslandTicket = response.Result3;

            // Stage clear attributes are only set when the server accepts the result, and they use
            // the indices captured before the request.
            SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, bGameOver, star, mapIdx, stageIdx);

            if (bGameOver)
            {
                // A give-up skips the reward screen. It goes back to the blue island when save
                // data is set, and otherwise changes to the scene for the current stage type.
                if (m_GameState == eGameState.eGIVEUP)
                {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    if (EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData)
                    {
                        EpicTales.s_Instance.GoToBlueIsland();
                    }
                    else
                    {
                        SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                    }
                }
                else
                {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
            else
            {
                rewardUIMgr.RewardInit(eRewardType.Perfect, star);
            }

        }
        else
        {
            // Each recognised failure code shows a Lose screen with 0 stars, and only unrecognised
            // codes reach ProcessError.
            if (response.ReturnCode == (short)ErrorCode.NotEnoughCount)
            {
                DBG.LogError(ErrorCode.NotEnoughCount + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (short)ErrorCode.NoStageInfo)
            {
                DBG.LogError(ErrorCode.NoStageInfo + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (short)ErrorCode.IsDifferentStageType)
            {
                DBG.LogError(ErrorCode.NoStageInfo + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (short)ErrorCode.RequestPackage)
            {
                DBG.LogError(ErrorCode.NoStageInfo + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (short)ErrorCode.IslandBossBattleTimeout)
            {
                DBG.LogError(ErrorCode.NoStageInfo + " : " + response.ReturnCode);
                // On timeout the ticket count is zeroed and timeExpire is set before RewardInit,
                // so the reward UI already sees the flag when it initialises.
                EpicTales.s_Instance.m_iBlueIslandTicket = 0;
                rewardUIMgr.timeExpire = true;
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Ends a boss raid attempt identified by tryBossRaidNo. The server's ticket count and two long
    /// values from the response drive the boss raid reward screen.
    /// </summary>
    public IEnumerator CoEndBossRaid(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;

        byte star = GetClearStar(bGameOver);

        // Waits one frame before the hero records are read.
        yield return null;

        // dmgList carries each record's signed totDmg with one entry per record and no padding,
        // unlike dmgLog, which is padded to the slot count and uses absolute values.
        List<float> dmgList = new List<float>();

        for (int i = 0; i < heroRecordList.Count; i++)
        {
            dmgList.Add(heroRecordList[i].totDmg);
        }
        
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
                continue;
            }

            damage.HeroId = (short)heroRecordList[i].vnum;          
            damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
            damage.Heal = heroRecordList[i].HealAmount;

            dmgLog.Add(damage);
        }

        // Result1 becomes the red island ticket count, and Result2 and Result3 are passed
        // unchanged to BossRaidRewardInit.
        var response = NetworkMgr.GameServer.SendOPREncrypted<byte, long, long>("sendEndBossRaidOPR", EpicTales.s_Instance.tryBossRaidNo, dmgList, dmgLog);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.m_iRedIslandTicket = response.Result1;

            if (bGameOver)
            {
                // A give-up here always changes to the stage type's scene and has no save-data
                // branch, unlike the hunting island path.
                if (m_GameState == eGameState.eGIVEUP)
                {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else
                {
                    rewardUIMgr.BossRaidRewardInit(bGameOver, response.Result2, response.Result3);
                }
            }
            else
            {
                rewardUIMgr.BossRaidRewardInit(bGameOver, response.Result2, response.Result3);
            }
           
        }
       
        else if (response.ReturnCode == (short)ErrorCode.NotEnoughCount)
        {
            // Every recognised failure in this method zeroes m_iRedIslandTicket before the Lose
            // screen is shown.
            DBG.Log(ErrorCode.NotEnoughCount + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (short)LeagueSystem.IslandErrorCode.NoStageInfo)
        {
            DBG.Log(ErrorCode.NoStageInfo + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (short)LeagueSystem.IslandErrorCode.AlreadyTimeoutBoss)
        {
            DBG.Log(LeagueSystem.IslandErrorCode.AlreadyTimeoutBoss + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            // The timeout-style codes also set timeExpire so the Lose screen knows time ran out.
            rewardUIMgr.timeExpire = true;
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (short)LeagueSystem.IslandErrorCode.AlreadyFinishedBoss)
        {
            DBG.Log(LeagueSystem.IslandErrorCode.AlreadyFinishedBoss + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            rewardUIMgr.timeExpire = true;
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (short)ErrorCode.AlreadyCompleteBossRaidStage)
        {
            DBG.Log(LeagueSystem.IslandErrorCode.AlreadyFinishedBoss + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            // This code is also passed to HuntingIslandErrorCheck, and no other failure branch
            // here does that.
            EpicTales.s_Instance.HuntingIslandErrorCheck(response.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (short)LeagueSystem.IslandErrorCode.IslandBossBattleTimeout)
        {
            DBG.Log(LeagueSystem.IslandErrorCode.IslandBossBattleTimeout + " : " + response.ReturnCode);
            EpicTales.s_Instance.m_iRedIslandTicket = 0;
            rewardUIMgr.timeExpire = true;
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else
        {
            // Unrecognised codes leave the ticket count untouched and are handled by the shared
            // network error handler.
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Ends an event boss raid, and the server is sent how much boss HP this battle removed instead
    /// of a damage list.
    /// </summary>
    public IEnumerator CoEndEventBossRaid(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        yield return null;
        // Reads the boss from the first entry of m_EnemyCharList as a DragonObj.
        DragonObj dragon = m_EnemyCharList[0] as DragonObj;
        // decHp is the dragon's bossHp minus m_CurrentRaidBossHp. For example, 10000 and 7500
        // report 2500.
        long decHp = dragon.bossHp - EpicTales.s_Instance.m_CurrentRaidBossHp;
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();

        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
                continue;
            }

            damage.HeroId = (short)heroRecordList[i].vnum;
            damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
            damage.Heal = heroRecordList[i].HealAmount;

            dmgLog.Add(damage);
        }

		// The give-up state is sent to the server apart from bGameOver, so the server can tell a
		// give-up from a defeat.
		bool giveUp = (m_GameState == eGameState.eGIVEUP);
		// All three results go to EventBossRaidRewardInit together with bGameOver.
		var response = NetworkMgr.GameServer.SendOPREncrypted<long, long, int>("sendEndEventBossRaidBattle", EpicTales.s_Instance.stageInfo.eventBossRaidNo, decHp, dmgLog, giveUp);
		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded)
		{
			if (bGameOver)
			{
				if (m_GameState == eGameState.eGIVEUP)
				{
					EpicTales.s_Instance.splashScreen.ShowSplash(false);
					SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
				}
				else
				{
					rewardUIMgr.EventBossRaidRewardInit(bGameOver, response.Result1, response.Result2, response.Result3);
				}
			}
			else
			{
				rewardUIMgr.EventBossRaidRewardInit(bGameOver, response.Result1, response.Result2, response.Result3);
			}
		}
		else
		{
			// Failures in this method change no ticket counts. Both timeout and finished-raid
			// codes mark the time as expired and show the Lose screen.
			if (response.ReturnCode == (short)ErrorCode.AlreadyTimeoutBoss)
			{
				DBG.Log("Time out boss");
				rewardUIMgr.timeExpire = true;
				rewardUIMgr.RewardInit(eRewardType.Lose, 0);
			}
			else if (response.ReturnCode == (short)ErrorCode.AlreadyFinishedBossRaid)
			{
                DBG.Log("Already Timeout battle");
                rewardUIMgr.timeExpire = true;
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
			else
			{
				// Any other code is left to ProcessError and logged.
				NetworkMgr.Instance.ProcessError(response);
				DBG.Log(response.ReturnCode);
			}
		}
	}
}
