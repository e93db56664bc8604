/*
 * Lists the current event boss raid's repeat rewards in one text block: a line for each milestone
 * count, in ascending order, with each item shown as its translated name and count.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event boss missions: the repeat rewards paid for every number of bosses finished, one
/// line per milestone. The rewards arrive by mail.
/// </summary>
public class EventBossMissionPopup : UIPopup
{
    public Text mt_MissionList;

    public override void Show()
    {
        base.Show();

        EventBossRaidElement raid = EventBossMenu.GetRaid();
        // Without a raid the list is emptied, so text from an earlier opening does not linger.
        if (raid == null)
        {
            mt_MissionList.text = string.Empty;
            return;
        }

        List<int> keys = new List<int>(raid.repeatRewardElement.Keys);
        // Dictionary key order is not guaranteed, so the keys are sorted first; keys 10 and 5 give
        // the line for 5 first.
        keys.Sort();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < keys.Count; i++)
        {
            sb.AppendFormat("{0}:", keys[i]);
            List<EventBossRaidRewardData> list = raid.repeatRewardElement[keys[i]].eventBossRaidRewardDataList;
            for (int j = 0; j < list.Count; j++)
            {
                int id = list[j].itemID;
                // An item id missing from the item table is shown as the bare number.
                string name = EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(id)
                    ? Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[id].ItemNameID)
                    : id.ToString();
                sb.AppendFormat(" {0} x{1}", name, list[j].itemCount);
            }
            // The newline goes only between lines, so none is left at the end.
            if (i < keys.Count - 1)
                sb.Append('\n');
        }
        mt_MissionList.text = sb.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EventBossMissionRewardPopup);
    }
}
