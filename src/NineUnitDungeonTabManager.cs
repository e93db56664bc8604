/*
 * Fills the dungeon tab for the current stage from the dungeon table: the tooltip, the reward
 * slots, the enemy icons and the required stone count. SettingInfo runs these steps in order. The
 * reward step and the enemy step each look up the same StageElement by map and stage index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NineUnitDungeonTabManager : MonoBehaviour
{
    public DungeonRewardItem[] itemList;
    public DungeonEnemyCell[] enemyList;
    public Text needShoseNumText;

    SubInfoTooltip toolTip;

    public void SettingInfo()
    {
        SetToolTip();
        SettingRewardItemList();
        SettingEnemyList();
        needShoseNumText.text = string.Format("X {0}", EpicTales.s_Instance.stageInfo.iReqStone);
    }

    void SetToolTip()
    {
        // Instantiates the tooltip prefab only on the first call and parents it here at unit
        // scale; later calls just reset it with InitTooltip.
        if (toolTip == null)
        {
            GameObject toolTipObj = EpicTales.s_Instance.ItemInfo;
            GameObject tempToolTipObj = Instantiate(toolTipObj, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = tempToolTipObj.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }

        toolTip.InitTooltip();
    }

    void SettingRewardItemList()
    {
        StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);

        for (int i = 0; i < itemList.Length; i++)
        {
            // Slots past the reward count are emptied; with 2 rewards and 4 slots, slots 2 and 3
            // are cleared. ItemCntList is read at the same index as ItemIDList.
            if (currentStageInfo.Reward.ItemIDList.Count <= i)
            {
                itemList[i].EmptyItem();
            }
            else
            {
                itemList[i].SettingItem(currentStageInfo.Reward.ItemIDList[i], currentStageInfo.Reward.ItemCntList[i]);
            }
        }
    }

    void SettingEnemyList()
    {
        StageElement currentStageInfo = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
        List<int> currentMonsterLevelList = currentStageInfo.ShowEnemyList;

        for (int i = 0; i < enemyList.Length; i++)
        {
            // Slots past the end of the list, or with a vNum missing from the hero table, only
            // hide the icon; the frame keeps its previous state.
            if (currentMonsterLevelList.Count <= i)
            {
                enemyList[i].iconImage.gameObject.SetActive(false);
            }
            else
            {
                if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(currentMonsterLevelList[i]))
                {
                    enemyList[i].SettingTabImage(currentMonsterLevelList[i]);
                }
                else
                {
                    enemyList[i].iconImage.gameObject.SetActive(false);
                }
            }
        }
    }
}
