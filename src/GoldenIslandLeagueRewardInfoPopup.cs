/*
 * Lists the weekly league rewards from either the solo table or the guild table, switched by two
 * buttons. Refresh chooses the dictionary by mb_Solo and sorts its keys. It then writes one line
 * per row: step, item name and count.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weekly golden island league rewards, solo or guild: one line per reward step with the
/// item and its count.
/// </summary>
public class GoldenIslandLeagueRewardInfoPopup : UIPopup
{
    public Text mt_RewardList;
    public GameObject soloBtnOn;
    public GameObject guildBtnOn;

    /// <summary>
    /// The field is not reset on Show, so the popup reopens on the last tab chosen.
    /// </summary>
    bool mb_Solo = true;

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    void Refresh()
    {
        soloBtnOn.SetActive(mb_Solo);
        guildBtnOn.SetActive(!mb_Solo);

        UnityDictionary<int, SteelIslandWeekRewardElement> dic = mb_Solo
            ? (UnityDictionary<int, SteelIslandWeekRewardElement>)EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekAloneRewardElementDic
            : EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekGuildRewardElementDic;

        // The keys are sorted so the lines follow key order rather than the dictionary's
        // enumeration order.
        List<int> keys = new List<int>(dic.Keys);
        keys.Sort();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < keys.Count; i++)
        {
            SteelIslandWeekRewardElement element = dic[keys[i]];
            // An item id missing from itemElementDic is shown as its number instead of a
            // translated name.
            string itemName = EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(element.itemID)
                ? Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[element.itemID].ItemNameID)
                : element.itemID.ToString();
            sb.AppendFormat("{0}. {1} x{2}", element.Step, itemName, element.itemCount);
            // No newline follows the last line; an empty table gives an empty text.
            if (i < keys.Count - 1)
                sb.Append('\n');
        }
        mt_RewardList.text = sb.ToString();
    }

    public void ClickSolo()
    {
        mb_Solo = true;
        Refresh();
    }

    public void ClickGuild()
    {
        mb_Solo = false;
        Refresh();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GoldenIslandLeagueRewardInfoPopup);
    }
}
