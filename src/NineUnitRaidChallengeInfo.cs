/*
 * Fills the raid challenge panel from the global stage info, the proto data tables and the island
 * menu's boss state. It shows the boss name, image, race icon and HP bar, plus the reward item.
 * SettingInfo reads whatever stage and boss are current at call time, so those must be set before
 * it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NineUnitRaidChallengeInfo : MonoBehaviour
{
    public Text bossName;
    public Image bossImage;
    public Image bossProgress;
    public Text bossDamageText;
    public Image bossRaceIcon;
    public Text itemName;
    public DungeonRewardItem itemIcon; 

    public Sprite[] raidSpriteList;

    public void SettingInfo()
    {
        SettingBossInfo();
        SettingReward();
    }

    void SettingReward()
    {
        // The reward is found by map index and then by stage number, while the boss lookup below
        // uses the stage index instead.
        int itemId = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].rewardDic[EpicTales.s_Instance.stageInfo.iStageNum].itemID;
        int count = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].rewardDic[EpicTales.s_Instance.stageInfo.iStageNum].itemCount;

        itemName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemId].ItemNameID);
        itemIcon.SettingItem(itemId, count, true);
    }

    void SettingBossInfo()
    {
        bossName.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);
        // The array needs a sprite at iMapIdx - 8001, so map index 8001 uses the first entry and
        // 8002 the second.
        bossImage.sprite = raidSpriteList[EpicTales.s_Instance.stageInfo.iMapIdx - 8001];

        // The boss shown is the first entry of the stage's ShowEnemyList, so that list must not be
        // empty.
        int bossId = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList[0];
        bossRaceIcon.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[bossId].heroRace);

        LeagueSystem.IslandBoss boss = UIManager.s_Instance.m_BlueIslandMenu.bossInfo;
        // The percentage is rounded up: 1 HP out of 1000 gives 0.1, which shows as 1%.
        bossDamageText.text = string.Format("{0} / {1} ({2}%)", boss.bossHP, boss.bossFullHP, Mathf.CeilToInt((float)boss.bossHP / boss.bossFullHP * 100));
        // The bar uses the unrounded ratio, for example 250 / 1000 gives a fill of 0.25.
        bossProgress.fillAmount = (float)boss.bossHP / boss.bossFullHP;
    }
}
