/*
 * Handles a result-screen button whose rewardEndType picks the destination. Awake turns the
 * notification marker of a Skill or Equip button on or off for the current stage type. OnClick
 * leaves the result screen for the main screen, a menu or the stage to play again, then always
 * hides the splash screen. Most menu destinations first reset m_SaveMenuInfo, while Skill and the
 * stage-based destinations keep it.
 */
using UnityEngine;

public class RewardEndBtn : MonoBehaviour
{
    /// <summary>
    /// Set per button, it selects both the Awake notification and the OnClick destination.
    /// </summary>
    public eRewardEndType rewardEndType;

    public GameObject notiObj;


    void Awake()
    {
        // Without a notiObj, Awake does nothing, and types other than Skill and Equip leave the
        // marker untouched.
        if (notiObj != null)
        {
            switch (rewardEndType)
            {
                case eRewardEndType.Skill:
                    notiObj.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroPartySkillNotify(EpicTales.s_Instance.stageInfo.stageType));
                    break;
                case eRewardEndType.Equip:
                    notiObj.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroPartyEquipNotify(EpicTales.s_Instance.stageInfo.stageType));
                    break;
            }
        }
    }

    public void OnClick()
    {
        switch (rewardEndType)
        {
            case eRewardEndType.Home:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToMain();
                break;

            case eRewardEndType.WorldMap:

                // Only Adventure stages have a world map to return to; any other stage type falls
                // through without navigating.
                switch (EpicTales.s_Instance.stageInfo.stageType)
                {
                    case eStageType.Adventure:
                        EpicTales.s_Instance.GoToAdventure();
                        break;
                }
                break;

            case eRewardEndType.Replay:
                // Replay returns to the entry screen of the stage type just played. HuntingIsland
                // and BossRaid both lead to GoToBlueIsland, and TreasureHunting and PointExchange
                // share GoToTreasureEvent.
                switch (EpicTales.s_Instance.stageInfo.stageType)
                {
                    case eStageType.Adventure:
                        // Replay passes true and NextStage passes false to the same
                        // GoToAdventureAndStage call.
                        EpicTales.s_Instance.GoToAdventureAndStage(true);
                        break;
                    case eStageType.Dungeon:
                        EpicTales.s_Instance.GoToDungeon();
                        break;
                    case eStageType.Arena:
                        EpicTales.s_Instance.GoToArena();
                        break;
                    case eStageType.HeroStory:
                        EpicTales.s_Instance.GoToHeroStory();
                        break;
                    case eStageType.Abyss:
                        EpicTales.s_Instance.GoToAbyss();
                        break;
                    case eStageType.GoldenIslands:
                        EpicTales.s_Instance.GoToRedIsland();
                        break;
                    case eStageType.HuntingIsland:
                        EpicTales.s_Instance.GoToBlueIsland();
                        break;
                    case eStageType.BossRaid:
                        EpicTales.s_Instance.GoToBlueIsland();
                        break;
                    case eStageType.VolcanoIsland:
                        EpicTales.s_Instance.GoToVolcanoIsland();
                        break;
                    case eStageType.TreasureHunting:
                    case eStageType.PointExchange:
                        EpicTales.s_Instance.GoToTreasureEvent();
                        break;
                    case eStageType.EventBossRaid:
                        EpicTales.s_Instance.GoToEventBossRaid();
                        break;
                }
                break;

            case eRewardEndType.NextStage:
                // As with WorldMap, only Adventure stages move on, and other types only hide the
                // splash below.
                switch (EpicTales.s_Instance.stageInfo.stageType)
                {
                    case eStageType.Adventure:
                        EpicTales.s_Instance.GoToAdventureAndStage(false);
                        break;
                }
                break;

            case eRewardEndType.HeroCheck:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToHeroCheck();
                break;

            case eRewardEndType.Shop:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToShop();
                break;

            case eRewardEndType.Package:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToPackage();
                break;

            case eRewardEndType.Summon:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();   // 뽑기 정보 초기화
                EpicTales.s_Instance.GoToSummon();
                break;

            case eRewardEndType.Equip:
                EpicTales.s_Instance.m_SaveMenuInfo.Init();   //에픽무기 소환 정보 초기화
                EpicTales.s_Instance.GoToEquip();
                break;

            case eRewardEndType.Skill:
                // Unlike the other menu buttons, Skill keeps m_SaveMenuInfo as it is.
                EpicTales.s_Instance.GoToSkill();
                break;

            case eRewardEndType.Training:                     //훈련 정보 초기화
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToTraining();
                break;

            case eRewardEndType.Unity:                     //연합
                EpicTales.s_Instance.m_SaveMenuInfo.Init();
                EpicTales.s_Instance.GoToUnity();
                break;
        }

        // Runs for every type, including the cases above that did not navigate.
        EpicTales.s_Instance.splashScreen.ShowSplash(false);
    }
}
