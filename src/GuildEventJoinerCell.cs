/*
 * Holds a player's name and lord icon id and shows them as one joiner cell, looking the icon up in
 * the hero element table.
 */
using UnityEngine;
using UnityEngine.UI;
using GuildSystem;

public class GuildEventJoinerCellInfo
{
    public string name;
    public int lordIcon;
}

public class GuildEventJoinerCell : MonoBehaviour
{
    public Image frame;
    public Image icon;
    public LocalizedText nameText;

    private GuildEventJoinerCellInfo myInfo;

    public void OnVisible(GuildEventJoinerCellInfo info)
    {
        myInfo = info;
        SettingCell();
    }

    /// <summary>
    /// Ids of 10000 or below become 11001 before the lookup, e.g. 0 becomes 11001; the change is
    /// written into the info object and so persists.
    /// </summary>
    void SettingCell()
    {
        nameText.text = myInfo.name;

        //HeroLordId 제약
        if(myInfo.lordIcon <= 10000)
        {
            myInfo.lordIcon = 11001;
        }
        icon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.lordIcon].heroIcon);
    }
}
