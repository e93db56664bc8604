/*
 * Shows the abyss floor the player would fight next and hands that floor to the party selection.
 * Show works out the floor from the clear progress and the open-floor limit, stores it in mi_Floor
 * and fills the labels from that floor's StageElement. ClickReady reads mi_Floor, so Show has to
 * run before the Ready button is pressed. ClickReady also checks for a ticket before it selects
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The next abyss floor before the battle: floor number, stage name and description, the
/// enemies of its last round and its rewards. Ready selects the floor and opens the party
/// selection, whose start button runs the abyss battle.
/// </summary>
public class AbyssReadyMenu : UIMenu
{
    public Text mt_Floor;
    public Text mt_StageName;
    public Text mt_StageDesc;
    public Text mt_EnemyList;
    public Text mt_RewardGold;
    public AchievementRewardItem[] rewardItemList;

    /// <summary>
    /// Floor chosen by Show, never below 1. ClickReady turns it into the stage number.
    /// </summary>
    int mi_Floor;

    public override void Show()
    {
        base.Show();

        AbyssElement abyss = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[AbyssMenu.c_iAbyssMap];
        int maxFloor = Mathf.Min(abyss.stageElement.Count, EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss);
        // The floor is the one after the highest cleared, capped by the floors that exist and the
        // floors opened. For example, ClearStep 4 with 10 stages and 6 open gives floor 5, while
        // ClearStep 6 under the same limits gives 6 again, the last open floor. Max(1, ...) keeps
        // the clamp range valid when nothing is open.
        mi_Floor = Mathf.Clamp(abyss.ClearStep + 1, 1, Mathf.Max(1, maxFloor));

        StageElement se = abyss.GetStageElement(AbyssMenu.StageNumOfFloor(mi_Floor));
        mt_Floor.text = string.Format(Translation.GetStr(4179), mi_Floor);
        // With no stage for the floor, only the floor and a fallback name are set. The
        // description, enemies and rewards keep whatever they showed before.
        if (se == null)
        {
            mt_StageName.text = Translation.GetStr(10114);
            return;
        }

        mt_StageName.text = Translation.GetStr(se.StageNameID);
        mt_StageDesc.text = Translation.GetStr(se.StageDescID);
        mt_RewardGold.text = se.Reward.RewardGold.ToString("n0");

        // Enemy names of the last round, which is the floor's boss wave.
        List<string> names = new List<string>();
        // A floor without rounds leaves the enemy list empty.
        if (se.roundElement.Count > 0)
        {
            List<int> ids = se.roundElement[se.roundElement.Count - 1].EnemyIDList;
            for (int i = 0; i < ids.Count; i++)
            {
                // Zero ids are empty slots, and ids with no hero entry are skipped, so the list
                // can be shorter than the round.
                if (ids[i] != 0 && EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(ids[i]))
                    names.Add(Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[ids[i]].heroNameID));
            }
        }
        mt_EnemyList.text = string.Join(", ", names.ToArray());

        if (rewardItemList != null)
        {
            for (int i = 0; i < rewardItemList.Length; i++)
            {
                // Slots past the floor's reward items are hidden. Passing false draws every count.
                bool bShow = i < se.Reward.ItemIDList.Count;
                rewardItemList[i].gameObject.SetActive(bShow);
                if (bShow)
                    rewardItemList[i].SettingItem(se.Reward.ItemIDList[i], se.Reward.ItemCntList[i], false);
            }
        }
    }

    public void ClickReady()
    {
        if (EpicTales.s_Instance.m_iAbyssTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2343));
            return;
        }

        // The map and the stage are set before the popup opens, so the party selection's start
        // runs this floor.
        EpicTales.s_Instance.stageInfo.SetStageInfo(AbyssMenu.c_iAbyssMap, AbyssMenu.StageNumOfFloor(mi_Floor));
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.AbyssReadyMenu);
    }
}
