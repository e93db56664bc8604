using Common;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class BattleMgr : MonoBehaviour {

	public void SetClearStageAttribute(eStageType stageType, bool bGameOver, byte star, int mapIdx, int stageIdx)
	{
		// -----------------------------------------------
		StageElement stageElement = null;

		switch( stageType )
		{
		case eStageType.Adventure:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
		case eStageType.Dungeon:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
		case eStageType.HeroStory:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
		case eStageType.Abyss:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
		case eStageType.HuntingIsland:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
		case eStageType.VolcanoIsland:
			stageElement	= EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
			break;
        case eStageType.TreasureHunting:
            stageElement = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            break;
        case eStageType.PointExchange:
            stageElement = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            break;
        }

        if(stageElement != null)
        {
			if( !bGameOver )
			{
				// -----------------------------------------------
				// 완전히 클리어 한 경우의 처리
				if( stageElement.ClearStar < star )
				{
                    //모험 업적
                    if (stageType == eStageType.Adventure)
                    {
                        if (stageElement.BattleType == 0)
                        {
                            EpicTales.s_Instance.AchievementUpdate(4, star - stageElement.ClearStar);
                            if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(6) && star >= 3)
                            {
                                //처음별이 아닐수 있으니 먼저 체크
                                stageElement.ClearStar = star;

                                int iTempClearTotalCnt = 0;
                                List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
                                keys.Sort();
                                bool bBreak = false;
                                for (int i = 0; i < keys.Count; i++)
                                {
                                    for (int j = 0; j < EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement.Count; j++)
                                    {
                                        if (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement[j].BattleType != 0)
                                            break;

                                        if (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement[j].ClearStar >= 3)
                                        {
                                            iTempClearTotalCnt++;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            break;
                                        }
                                    }
                                    if (bBreak)
                                        break;
                                }
                                int clearCnt = iTempClearTotalCnt - EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[6].iValue;
                                EpicTales.s_Instance.AchievementUpdate(6, clearCnt);
                            }
                        }
                        else if (stageElement.BattleType == 1)
                        {
                            EpicTales.s_Instance.AchievementUpdate(5, star - stageElement.ClearStar);
                            if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(7) && star >= 3)
                            {
                                //처음별이 아닐수 있으니 먼저 체크
                                stageElement.ClearStar = star;

                                int iTempClearTotalCnt = 0;
                                List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
                                keys.Sort();
                                bool bBreak = false;
                                for (int i = 0; i < keys.Count; i++)
                                {
                                    for (int j = 0; j < EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement.Count; j++)
                                    {
                                        if (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement[j].BattleType != 1)
                                            break;

                                        if (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement[j].ClearStar >= 3)
                                        {
                                            iTempClearTotalCnt++;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            break;
                                        }
                                    }
                                    if (bBreak)
                                        break;
                                }
                                int clearCnt = iTempClearTotalCnt - EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[7].iValue;
                                EpicTales.s_Instance.AchievementUpdate(7, clearCnt);
                            }
                        }
                    }
					stageElement.ClearStar = star;					
				}

                //완료 횟수 증가
                if (stageType == eStageType.Adventure)
                {
                    if (stageElement.BattleType == 0)
                    {
                        EpicTales.s_Instance.AchievementUpdate(51, 1);

                        if (EpicTales.s_Instance.m_iQuestStep < 1 && mapIdx == 1001 && stageIdx == 100103)
                            EpicTales.s_Instance.QuestUpdate(1, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 5 && mapIdx == 1001 && stageIdx == 100106)
                            EpicTales.s_Instance.QuestUpdate(5, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 7 && mapIdx == 1001 && stageIdx == 100109)
                            EpicTales.s_Instance.QuestUpdate(7, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 9 && mapIdx == 1001 && stageIdx == 100112)
                            EpicTales.s_Instance.QuestUpdate(9, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 15 && mapIdx == 1002 && stageIdx == 100203)
                            EpicTales.s_Instance.QuestUpdate(15, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 16 && mapIdx == 1002 && stageIdx == 100206)
                            EpicTales.s_Instance.QuestUpdate(16, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 17 && mapIdx == 1002 && stageIdx == 100212)
                            EpicTales.s_Instance.QuestUpdate(17, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 21 && mapIdx == 1003 && stageIdx == 100303)
                            EpicTales.s_Instance.QuestUpdate(21, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 23 && mapIdx == 1003 && stageIdx == 100306)
                            EpicTales.s_Instance.QuestUpdate(23, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 26 && mapIdx == 1003 && stageIdx == 100309)
                            EpicTales.s_Instance.QuestUpdate(26, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 28 && mapIdx == 1003 && stageIdx == 100312)
                            EpicTales.s_Instance.QuestUpdate(28, 1);
                    }
                    else if (stageElement.BattleType == 1)
                    {
                        EpicTales.s_Instance.AchievementUpdate(52, 1);

                        if (EpicTales.s_Instance.m_iQuestStep < 12 && mapIdx == 1101 && stageIdx == 110101)
                            EpicTales.s_Instance.QuestUpdate(12, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 13 && mapIdx == 1101 && stageIdx == 110106)
                            EpicTales.s_Instance.QuestUpdate(13, 1);
                        else if (EpicTales.s_Instance.m_iQuestStep < 19 && mapIdx == 1102 && stageIdx == 110206)
                            EpicTales.s_Instance.QuestUpdate(19, 1);
                    }
                }
                else if (stageType == eStageType.Dungeon)
                {
                    if (mapIdx == 2001)
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(9))
                        {
                            if (stageIdx == 200101 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 0)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                            if (stageIdx == 200102 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 1)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                            if (stageIdx == 200103 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 2)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                            if (stageIdx == 200104 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 3)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                            if (stageIdx == 200105 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 4)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                            if (stageIdx == 200106 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[9].iValue == 5)
                                EpicTales.s_Instance.AchievementUpdate(9, 1);
                        }
                    }
                    else if (mapIdx == 2002)
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(10))
                        {
                            if (stageIdx == 200201 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 0)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                            if (stageIdx == 200202 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 1)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                            if (stageIdx == 200203 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 2)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                            if (stageIdx == 200204 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 3)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                            if (stageIdx == 200205 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 4)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                            if (stageIdx == 200206 && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[10].iValue == 5)
                                EpicTales.s_Instance.AchievementUpdate(10, 1);
                        }
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey(11))
                        {
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "1" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 0)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "2" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 1)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "3" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 2)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "4" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 3)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "5" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 4)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                            if (stageIdx.ToString().Substring(stageIdx.ToString().Length - 1, 1) == "6" && EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[11].iValue == 5)
                                EpicTales.s_Instance.AchievementUpdate(11, 1);
                        }
                    }

                    EpicTales.s_Instance.AchievementUpdate(8, 1);
                }
             
                //퀘스트 체크
                if (stageType == eStageType.Adventure)
                {
                    //업적
                    if (stageElement.ClearCount == 0)
                    {
                        if (stageElement.BattleType == 0)
                        {
                            if (mapIdx == 1001 && stageIdx == 100112)
                            {
                                //01-12
                                EpicTales.s_Instance.SetTrackEvent("x63obx");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1002 && stageIdx == 100212)
                            {
                                //02-12
                                EpicTales.s_Instance.SetTrackEvent("k89pb1");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1003 && stageIdx == 100312)
                            {
                                //03-12
                                EpicTales.s_Instance.SetTrackEvent("r56x06");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1004 && stageIdx == 100412)
                            {
                                //04-12
                                EpicTales.s_Instance.SetTrackEvent("ty4nwj");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1005 && stageIdx == 100512)
                            {
                                //05-12
                                EpicTales.s_Instance.SetTrackEvent("lfro5k");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1006 && stageIdx == 100612)
                            {
                                //06-12
                                EpicTales.s_Instance.SetTrackEvent("2zkpv0");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1007 && stageIdx == 100712)
                            {
                                //07-12
                                EpicTales.s_Instance.SetTrackEvent("l25jqe");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1008 && stageIdx == 100812)
                            {
                                //08-12
                                EpicTales.s_Instance.SetTrackEvent("oa8ygd");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1009 && stageIdx == 100912)
                            {
                                //09-12
                                EpicTales.s_Instance.SetTrackEvent("xusygi");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1010 && stageIdx == 101012)
                            {
                                //10-12
                                EpicTales.s_Instance.SetTrackEvent("26xlop");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1011 && stageIdx == 101112)
                            {
                                //11-12
                                EpicTales.s_Instance.SetTrackEvent("lq89xh");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1012 && stageIdx == 101212)
                            {
                                //12-12
                                EpicTales.s_Instance.SetTrackEvent("4lqwqn");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1013 && stageIdx == 101312)
                            {
                                //13-12
                                EpicTales.s_Instance.SetTrackEvent("b0z9yh");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1014 && stageIdx == 101412)
                            {
                                //14-12
                                EpicTales.s_Instance.SetTrackEvent("rq13ck");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            if (mapIdx == 1015 && stageIdx == 101512)
                            {
                                //15-12
                                EpicTales.s_Instance.SetTrackEvent("ld2hja");
                                EpicTales.s_Instance.AchievementUpdate(2, 1);
                            }

                            //STAGE 3
                            if (mapIdx == 1001 && stageIdx == 100103)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage3;
                            //STAGE 4
                            if (mapIdx == 1001 && stageIdx == 100104)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage4;
                            //STAGE 5
                            if (mapIdx == 1001 && stageIdx == 100105)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage5;
                            //STAGE 6
                            if (mapIdx == 1001 && stageIdx == 100106)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage6;
                            //STAGE 9
                            if (mapIdx == 1001 && stageIdx == 100109)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage9;
                            //STAGE 11
                            if (mapIdx == 1001 && stageIdx == 100111)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage11;
                            //STAGE 12
                            if (mapIdx == 1001 && stageIdx == 100112)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage12;
                            //STAGE 1
                            if (mapIdx == 1002 && stageIdx == 100201)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act2Stage1;
                            //STAGE 3
                            if (mapIdx == 1002 && stageIdx == 100203)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act2Stage3;
                            //STAGE 12
                            if (mapIdx == 1002 && stageIdx == 100212)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act2Stage12;
                            //STAGE 6
                            if (mapIdx == 1003 && stageIdx == 100306)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act3Stage6;
                            //STAGE 9
                            if (mapIdx == 1003 && stageIdx == 100309)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act3Stage9;
                            //STAGE 12
                            if (mapIdx == 1003 && stageIdx == 100312)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act3Stage12;
                            //STAGE 3
                            if (mapIdx == 1004 && stageIdx == 100403)
                            {
                                if (EpicTales.s_Instance.m_contentOpenMgr.isBeadFusion)
                                    EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act4Stage3;
                            }
                            //STAGE 12
                            if (mapIdx == 1004 && stageIdx == 100412)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act4Stage12;
                            //STAGE 12
                            if (mapIdx == 1005 && stageIdx == 100512)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act5Stage12;
                            //STAGE 6
                            if (mapIdx == 1006 && stageIdx == 100606)
                            {
                                if (NetworkMgr.GetBuildType() == eBuildType.Live)
                                {
                                    if (EpicTales.s_Instance.m_contentOpenMgr.isRedIsland)
                                        EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act6Stage6;
                                }
                                else
                                    EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act6Stage6;
                            }

                            //STAGE 6
                            if (mapIdx == 1007 && stageIdx == 100706)
                            {
                                if (NetworkMgr.GetBuildType() == eBuildType.Live)
                                {
                                    if (EpicTales.s_Instance.m_contentOpenMgr.isBlueIsland)
                                        EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act7Stage6;
                                }
                                else
                                    EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act7Stage6;
                            }

                            //STAGE 12
                            if (mapIdx == 1007 && stageIdx == 100712)
                                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act7Stage12;
                            
                            //STAGE 12
                            if (mapIdx == 1011 && stageIdx == 101112)
                            {
                                if (NetworkMgr.GetBuildType() == eBuildType.Live)
                                {
                                    if (EpicTales.s_Instance.m_contentOpenMgr.isHeroAdventure)
                                        EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act11Stage12;
                                }
                                else
                                    EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act11Stage12;
                            }
                        }
                        else if (stageElement.BattleType == 1)
                        {
                            if (mapIdx == 1101 && stageIdx == 110106)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1102 && stageIdx == 110206)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1103 && stageIdx == 110306)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1104 && stageIdx == 110406)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1105 && stageIdx == 110506)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1106 && stageIdx == 110606)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1107 && stageIdx == 110706)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1108 && stageIdx == 110806)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1109 && stageIdx == 110906)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1110 && stageIdx == 111006)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1111 && stageIdx == 111106)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1112 && stageIdx == 111206)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1113 && stageIdx == 111306)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1114 && stageIdx == 111406)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);

                            if (mapIdx == 1115 && stageIdx == 111506)
                                EpicTales.s_Instance.AchievementUpdate(3, 1);
                        }
                    }
              
                    //히어로
                    if (stageElement.BattleType == 0)
                    {
                        //성지 선물 지급
                        if (EpicTales.s_Instance.myGuildId > 0)
                        {
                            EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                        }
                    }
                    //헌터
                    else if (stageElement.BattleType == 1)
                    {
                        //성지 선물 지급
                        if (EpicTales.s_Instance.myGuildId > 0)
                        {
                            EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 2);
                        }
                    }
                    //히어로 성장 던젼
                    else if (stageElement.BattleType >= 2)
                    {
                        //성지 선물 지급
                        if (EpicTales.s_Instance.myGuildId > 0)
                        {
                            EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 3);
                        }
                    }
                }
                else if (stageType == eStageType.Dungeon)
                {
                    //성지 선물 지급
                    if (EpicTales.s_Instance.myGuildId > 0)
                        EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                }
                else if (stageType == eStageType.Abyss)
                {
                    if (EpicTales.s_Instance.myGuildId > 0)
                    {
                        EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                    }
                }
                //HeroStory
                else if (stageType == eStageType.HeroStory)
                {
                    if (EpicTales.s_Instance.myGuildId > 0)
                    {
                        EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                    }
                }

                stageElement.ClearCount++;
            }
            else
            {
                //완료 횟수 증가
                if(stageType == eStageType.Adventure)
                {
                    if (stageElement.BattleType == 0)
                    {
                        EpicTales.s_Instance.AchievementUpdate(12, 1);
                    }
                    else if (stageElement.BattleType == 1)
                    {
                        EpicTales.s_Instance.AchievementUpdate(24, 1);
                    }
                }
            }
        }
	}

	public void SkillUITimer()
	{
		for( int i = 0 ; i < skillUIMgrList.Count ; ++i  )
		{
			SkillUIMgr skillUIMgr = null;
			skillUIMgr 	= skillUIMgrList[i];

			if( skillUIMgr.gameObject.activeSelf )
			{
				CharObj charObj = null;
				if( bAllyAttack)
				{
					charObj = m_HeroCharList[i];
				}
				else
				{
					charObj = m_EnemyCharList[i];
				}
				
				if( null == charObj )
					continue;


                if (null != skillUIMgr.skillBtn[1].hpBar)
                    skillUIMgr.skillBtn[1].hpBar.UpdateValue(charObj.Hp, charObj.MaxHp);

                // If unit's dead, no skills
                if ( charObj.IsDead() )
                {
                    for (int j = 0; j < 2; ++j)
                    {
                        skillUIMgr.skillBtn[j].text.text = string.Empty;
                        if (null != skillUIMgr.skillBtn[j].mpRenderer)
                            skillUIMgr.skillBtn[j].mpRenderer.materials[0].SetFloat("_MP", 0);

                        // deactivate button
                        if ((null != skillUIMgr.skillBtn[j].btn) &&
                            skillUIMgr.skillBtn[j].btn.interactable)
                            skillUIMgr.skillBtn[j].btn.interactable = false;

                        // deactivate the skill effect
                        if (EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial &&
                            null != skillUIMgr.skillBtn[j].finalEff)
                            skillUIMgr.skillBtn[j].finalEff.SetActive(false);
                    }
                }

                // Otherwise still call out final skills
                else
                {
                    for (int j = 1; j < 2; ++j)
                    {
                        if (null != skillUIMgr.skillBtn[j].mpRenderer)
                            skillUIMgr.skillBtn[j].mpRenderer.materials[0].SetFloat("_MP", charObj.ManaPoint / charObj.MaxManaPoint);


                        if (EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial || !charObj.bTutoSkill)
                        {
                            if (charObj.IsMaxMana()
                            && !charObj.IsRun()
                            && !charObj.IsOnCC
                            && IsPlaying()
                            && m_iFinalSkillTime <= 0
                            && !m_bAbyssFinalSkill)
                            {
                                skillUIMgr.skillBtn[j].finalEff.SetActive(true);
                            }
                            else
                            {
                                skillUIMgr.skillBtn[j].finalEff.SetActive(false);
                            }
                        }

                        skillUIMgr.skillBtn[j].text.text = string.Empty;
                    }
                }
            }
        }
    }


	public void StartFinalSkill( bool player, CharObj obj )
	{
		finalObj = obj;

		List<CharObj> arrFirstList	= new List<CharObj>();
		List<CharObj> arrLastList	= new List<CharObj>();

		if( player == true )
		{
			arrFirstList	= arrPlayerList;
			arrLastList		= arrMonsterList;
		}
		else
		{
			arrFirstList	= arrMonsterList;
			arrLastList		= arrPlayerList;
		}

		// 최종기에 지난거 재생
		// ---------------------------------------

		if( m_iFinalSkillTime > 0 )
		{
			for( int i = 0 ; i < arrFirstList.Count ; ++i )
			{
				if( false == CharObj.IsActiveChar( arrFirstList[i] ) )
					continue;

				if( arrFirstList[i] == obj )
				{
					if( player == false )
						arrFirstList[i].FinalAnimation( 1.00f, false, true, false );
					else
						arrFirstList[i].FinalAnimation( 1.00f, false, true, m_bSkillFinalEff );
				}
				else
				{
					arrFirstList[i].FinalAnimation( 0.00f, true, false, false );
				}
			}

			for( int i = 0 ; i < arrLastList.Count ; ++i )
			{
				if( null == arrLastList[i] )
					continue;

				arrLastList[i].FinalAnimation( 0.00f, true, false, false );
			}
		}
		else
		{
			for( int i = 0 ; i < arrFirstList.Count ; ++i )
			{
				if( false == CharObj.IsActiveChar( arrFirstList[i] ) )
					continue;

				if( arrFirstList[i] == obj )
				{
					if( player == false )
						arrFirstList[i].FinalAnimation( 1.00f, false, true, false );
					else
						arrFirstList[i].FinalAnimation( 1.00f, false, true, m_bSkillFinalEff );
				}
				else
				{
					if(!m_bAutoBattle)
					{
						if( arrFirstList[i].m_bHighlight )
							continue;

						arrFirstList[i].FinalAnimation( 0.00f, true, false, false );
					}
					else
					{
						arrFirstList[i].FinalAnimation( 0.00f, true, false, false );
					}
				}
			}

			for( int i = 0 ; i < arrLastList.Count ; ++i )
			{
				if( false == CharObj.IsActiveChar( arrLastList[i] ) )
					continue;

				if( !m_bAutoBattle )
				{
					if( arrLastList[i].m_bHighlight )
						continue;

					arrLastList[i].FinalAnimation( 0.00f, true, false, false );
				}
				else
				{
					arrLastList[i].FinalAnimation( 0.00f, true, false, false );
				}
			}
		}

		if( m_iFinalSkillTime == 0.00f )
		{
			if(bTest || bSimulation)
				m_iFinalSkillTime = 2.00f;
			else
				m_iFinalSkillTime = 1.00f;

			if( IsDragonBattle() )
			{
				// -----------------------------------------------
				StartCoroutine( CoAbyssEndFinalSkill() );
				// -----------------------------------------------
			}
			else
			{
				// -----------------------------------------------
				StartCoroutine( CoEndFinalSkill() );
				// -----------------------------------------------
			}
		}
		else
		{
			if(bTest || bSimulation)
				m_iFinalSkillTime = 2.00f;
			else
				m_iFinalSkillTime = 1.00f;
		}
		// -----------------------------------------------
		// UI 적용
		finalSkillName.text = Translation.GetStr( obj.baseObj.GetSkill( eSkillType.FINAL ).m_iSkillNameID );
		// -----------------------------------------------
	}

	public IEnumerator CoReady(bool firstRound = true)
	{
		bLockBtn	= true;

		while( m_GameState == eGameState.eREADY )
			yield return null;

		// used just for the first round
		if (firstRound)
		{
			for (int i = 0; i < arrPlayerList.Count; ++i)
				TokkoBuffCaster.DrawVFX(arrPlayerList[i]);
		}

		Time.timeScale *= c_STOPTIME_WHEN_READY;
		
		// -----------------------------------------------
		yield return new WaitForSeconds( 3.00f );
		// -----------------------------------------------

		while( true == this.pausePanel.activeSelf )
			yield return null;


        while (true == this.skipPanel.activeSelf)
            yield return null;
						


		beforeSpeedBattle();
		bLockBtn	= false;
	}
}
