/*
 * Sums every reward found in the mine by item id and shows one slot for each distinct id with its
 * total count. It reads the parallel lists mlst_ItemVnum and mlst_ItemCount of the shared
 * ProductionMine at the same index.
 */
using System.Collections.Generic;

public class MineAllOpenPopup: UnityEngine.MonoBehaviour
{
    public ItemKindSetting[] m_ItemKindSetting;
    public UnityEngine.UI.Text[] mt_ItemCount;

    public void SettingPopup()
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11);

        // Repeated ids add their counts; for example, the entries (7,2), (7,3) and (9,1) become
        // 7→5 and 9→1, which fills two slots.
        var m_Items = new Dictionary<int, int>();
        for (var i = 0; i < EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum.Count; ++i)
        {
            var iItemVnum = (int)EpicTales.s_Instance.m_ProductionMine.mlst_ItemVnum[i];
            if (m_Items.ContainsKey(iItemVnum) == false)
            {
                m_Items.Add(iItemVnum, (int)EpicTales.s_Instance.m_ProductionMine.mlst_ItemCount[i]);
            }
            else
            {
                m_Items[iItemVnum] += EpicTales.s_Instance.m_ProductionMine.mlst_ItemCount[i];
            }
        }

        // Every slot is hidden first so that a slot left over from an earlier call with more items
        // does not stay visible.
        for (var i = 0; i < m_ItemKindSetting.Length; ++i)
        {
            m_ItemKindSetting[i].gameObject.SetActive(false);
        }
        // Slot i shows the i-th key, so the number of distinct ids must not exceed the lengths of
        // m_ItemKindSetting and mt_ItemCount.
        var itemKeys = new List<int>(m_Items.Keys);
        for (var i = 0; i < itemKeys.Count; ++i)
        {
            m_ItemKindSetting[i].gameObject.SetActive(true);         
            m_ItemKindSetting[i].SetItem(itemKeys[i], 1);
            mt_ItemCount[i].text = string.Format("x{0}",m_Items[itemKeys[i]]);            
        }
        
    }

    public void ClickHide()
    {
        gameObject.SetActive(false);
    }   
}
