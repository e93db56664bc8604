/*
 * Shows a single mine reward. It picks a message from whichever prototype table holds the id, then
 * shows the icon and the count. When it closes, it either just hides or, once no mine slot still
 * has the id 0, first asks MinePopup to open the summary of all rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJson;

public class MineGetItemMiniPopup : MonoBehaviour
{
    public ItemKindSetting m_ItemKindSetting;
    public Text mt_Msg;
    public Text mt_ItemCount;

    public void SettingPopup(int Vnum, int Count)
    {
        // The tables are checked in the order item, hero, soul stone, and the first match wins; an
        // id found in none of them and not equal to -2 leaves the earlier mt_Msg text in place.
        if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(Vnum))
        {
            mt_Msg.text = Translation.GetStr(80);
        }
        else if(EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(Vnum))
        {
            mt_Msg.text = Translation.GetStr(78);
        }
        else if(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic.ContainsKey(Vnum))
        {
            mt_Msg.text = Translation.GetStr(79);
        }
        else if(Vnum == -2)
        {
            mt_Msg.text = Translation.GetStr(120);
        }

        mt_ItemCount.gameObject.SetActive(false);
        m_ItemKindSetting.SetItem(Vnum, 1);
        mt_ItemCount.gameObject.SetActive(true);
        mt_ItemCount.text = string.Format("x{0}", Count);
    }

    public void ClickHide()
    {    
        for(int i = 0; i < EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum.Count; ++i)
        {
            // A zero id marks a slot that has not been opened yet, so the popup simply hides and
            // the summary is skipped.
            if(EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum[i] == 0)
            {
                gameObject.SetActive(false);

                return;
            }
        }
        
        UIManager.s_Instance.m_MinePopup.ShowAllOpenPopup();
        gameObject.SetActive(false);
    }
}
