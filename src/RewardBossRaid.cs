/*
 * Shows the boss raid result. While the boss has hp left, it shows the damage layout with the
 * heroes' total damage, the boss hp as text and gauge, and the boss picture and name; otherwise it
 * shows only the clear layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBossRaid : MonoBehaviour {

    public GameObject clearBossLayout;
    public GameObject damageResultLayout;
    public Image dragonImage;
    public LocalizedText dragonName;
    public LocalizedText hpText;
    public Image hpGuage;
    public LocalizedText takenDamage;

    public Sprite[] abyssMonsterSpriteList;

    public void SetPoint(float hp, float maxHp)
    {
        if (hp > 0)
        {
            damageResultLayout.SetActive(true);
            clearBossLayout.SetActive(false);

            float heroDamage = 0f;
            for (int i = 0; i < BattleMgr.s_Instance.heroRecordList.Count; i++)
            {
                // Absolute values are summed over every record, friend heroes included, so
                // negative totDmg entries still add up.
                heroDamage += Mathf.Abs(BattleMgr.s_Instance.heroRecordList[i].totDmg);
            }

            takenDamage.text = heroDamage.ToString();
            hpText.text = string.Format("{0} / {1}", hp, maxHp);

            StageElement uiData = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            // The sprite index is the first shown enemy id modulo 4001, so 4003 gives index 2.
            dragonImage.sprite = abyssMonsterSpriteList[uiData.ShowEnemyList[0] % 4001];
            dragonName.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].RaidNameID);

            // With hp 300 of 1200 the gauge is a quarter full.
            hpGuage.fillAmount = hp / maxHp;
           
            
        }
        else
        {
            clearBossLayout.SetActive(true);
            damageResultLayout.SetActive(false);
        }


    }

    public void ClickCheckReward()
    {
        SceneManager.s_Instance.ChangeSceneAndGoToCheckRaidReward();
    }

    public void ClickGoBack()
    {
        EpicTales.s_Instance.GoToBlueIsland();
    }
}
